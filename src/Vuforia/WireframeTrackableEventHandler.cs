/*
 * Shows or hides a trackable's content as its tracking state changes. Start registers this handler
 * with the TrackableBehaviour on the same object. Each state callback then enables or disables
 * every Renderer, Collider and WireframeBehaviour at or below this object. DETECTED and TRACKED
 * count as found; any other status counts as lost.
 */
using UnityEngine;

namespace Vuforia
{
    public class WireframeTrackableEventHandler : MonoBehaviour,
                                                  ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES
 
        /// <summary>
        /// Set in Start. It stays null if the object has no TrackableBehaviour, and in that case no
        /// handler is registered.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
 
        #endregion // PRIVATE_MEMBER_VARIABLES
 
 
        #region UNITY_MONOBEHAVIOUR_METHODS
 
        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Unity's implicit bool check treats a missing or destroyed component as false.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }
 
        #endregion // UNITY_MONOBEHAVIOUR_METHODS
 
 
        #region PUBLIC_METHODS
 
        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Only these two states show the content. For example, a change from TRACKED to any
            // other state takes the lost path.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }
 
        #endregion // PUBLIC_METHODS
        
 
        #region PRIVATE_METHODS
       
        private void OnTrackingFound()
        {
            // Passing true includes components on inactive children, so they are already switched
            // when those children are activated.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            WireframeBehaviour[] wireframeBehaviourComponents = GetComponentsInChildren<WireframeBehaviour>(true);
            
           
            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            
            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }


            //Enable wireframe
	        foreach (WireframeBehaviour component in wireframeBehaviourComponents)
	        {
	            component.enabled = true;
	        }

	        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
	    }
	
	    
        /// <summary>
        /// Mirror of OnTrackingFound that disables each component. The component lists are fetched
        /// again on every call, so children added since the last call are covered.
        /// </summary>
        private void OnTrackingLost()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
 			WireframeBehaviour[] wireframeBehaviourComponents = GetComponentsInChildren<WireframeBehaviour>(true);
	         
            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }
            
            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

		
			//Disable wireframe
        	foreach (WireframeBehaviour component in wireframeBehaviourComponents)
       		{
            	component.enabled = false;
        	}

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        #endregion // PRIVATE_METHODS
    }
}
