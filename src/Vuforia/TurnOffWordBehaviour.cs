using UnityEngine;

namespace Vuforia
{
    public class TurnOffWordBehaviour : MonoBehaviour
    {
        /// <summary>
        /// When AR is enabled, the mesh renderer and the "Text" child of this
        /// game object are destroyed.
        /// </summary>
        void Awake()
        {
            if (QCARRuntimeUtilities.IsQCAREnabled())
            {
                var meshRender = GetComponent<MeshRenderer>();
                Destroy(meshRender);
                // FindChild looks only at direct children named "Text". If there is none, that
                // step is skipped.
                var textChild = transform.FindChild("Text");
                if (textChild != null)
                    Destroy(textChild.gameObject);
            }
        }
    }
}
