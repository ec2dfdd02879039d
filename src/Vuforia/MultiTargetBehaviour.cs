/*
 * Empty concrete subclass of MultiTargetAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class MultiTargetBehaviour : MultiTargetAbstractBehaviour
    {

    }
}
