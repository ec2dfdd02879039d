/*
 * Empty concrete subclass of VideoTextureRendererAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class VideoTextureRenderer : VideoTextureRendererAbstractBehaviour
    {

    }
}
