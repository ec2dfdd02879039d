/*
 * Empty concrete subclass of PropAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class PropBehaviour : PropAbstractBehaviour
    {

    }
}
