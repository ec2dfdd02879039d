using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Declares nothing of its own. It is the concrete type for QCARAbstractBehaviour.
    /// </summary>
    public class QCARBehaviour : QCARAbstractBehaviour
    {
        protected void Awake()
        {
            // Select the proper player implementation based on the platform:
            IUnityPlayer player = new NullUnityPlayer();
            // Android and iOS are checked first, so the play-mode player applies only on other
            // platforms. Anything else keeps the null player.
            if (Application.platform == RuntimePlatform.Android)
            {
                player = new AndroidUnityPlayer();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                player = new IOSUnityPlayer();
            }
            else if (QCARRuntimeUtilities.IsPlayMode())
            {
                player = new PlayModeUnityPlayer();
            }
            
            // The player is set before the factory starter is added. The starter's Awake then
            // installs the component factory singleton.
            SetUnityPlayerImplementation(player);

            // add the component factory starter behaviour to the same object as QCARBehaviour
            gameObject.AddComponent<ComponentFactoryStarterBehaviour>();
        }
    }
}
