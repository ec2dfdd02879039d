/*
 * Empty concrete subclass of ReconstructionAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class ReconstructionBehaviour : ReconstructionAbstractBehaviour
    {

    }
}
