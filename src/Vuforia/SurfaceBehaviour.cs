/*
 * Empty concrete subclass of SurfaceAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class SurfaceBehaviour : SurfaceAbstractBehaviour
    {

    }
}
