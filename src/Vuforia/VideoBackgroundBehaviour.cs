/*
 * Empty subclass of VideoBackgroundAbstractBehaviour that requires a Camera on its object.
 */
using UnityEngine;

namespace Vuforia
{
    [RequireComponent(typeof(Camera))]
    public class VideoBackgroundBehaviour : VideoBackgroundAbstractBehaviour
    {

    }
}
