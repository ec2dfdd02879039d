/*
 * Empty concrete subclass of UserDefinedTargetBuildingAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetBuildingAbstractBehaviour
    {

    }
}
