/*
 * Empty concrete subclass of ReconstructionFromTargetAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class ReconstructionFromTargetBehaviour : ReconstructionFromTargetAbstractBehaviour
    {

    }
}
