/*
 * Empty concrete subclass of ObjectTargetAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
	public class ObjectTargetBehaviour : ObjectTargetAbstractBehaviour
	{

	}
}
