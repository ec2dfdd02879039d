using UnityEngine;

namespace Vuforia
{
    public class TurnOffBehaviour : TurnOffAbstractBehaviour
    {
        /// <summary>
        /// When AR is enabled, the mesh renderer and mesh filter of this
        /// game object are destroyed.
        /// </summary>
        void Awake()
        {
            // The mesh components are removed only when AR runs. Otherwise they are kept.
            if (QCARRuntimeUtilities.IsQCAREnabled())
            {
                var meshRender = GetComponent<MeshRenderer>();
                Destroy(meshRender);
                var meshFilter = GetComponent<MeshFilter>();
                Destroy(meshFilter);
            }
        }
    }
}
