/*
 * Uses reflection at Awake to run each FactorySetter-marked instance method declared on this
 * class. The method shown installs a VuforiaBehaviourComponentFactory as
 * BehaviourComponentFactory.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Vuforia
{
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
        #region UNITY_MONOBEHAVIOUR_METHODS

        /// <summary>
        /// Search on this object for all methods that have a FactorySetter
        /// attribute and invoke them
        /// </summary>
        private void Awake()
        {
            // DeclaredOnly limits the search to methods declared on the runtime type itself, so
            // inherited setters are not found. Non-public methods are listed before public ones.
            var methods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).ToList();
            methods.AddRange(GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly));
            foreach (var method in methods)
            {
                foreach (var attribute in method.GetCustomAttributes(true))
                {
                    if (attribute is FactorySetter)
                    {
                        // Each match is bound to this instance as a no-argument Action and
                        // invoked. A method carrying several FactorySetter attributes runs once
                        // per attribute.
                        var del = System.Delegate.CreateDelegate(typeof(System.Action), this, method) as System.Action;
                        if (del != null)
                        {
                            del();
                        }
                    }
                }
            }
        }

        #endregion //UNITY_MONOBEHAVIOUR_METHODS

        #region PRIVATE_METHODS

        /// <summary>
        /// Set an instance of the VuforiaBehaviourComponentFactory as the
        /// BehaviourComponentFactory singleton instance
        /// </summary>
        [FactorySetter]
        private void SetBehaviourComponentFactory()
        {
            Debug.Log("Setting BehaviourComponentFactory");
            BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
        }

        #endregion //PRIVATE_METHODS
    }
}
