/*
 * Empty concrete subclass of VirtualButtonAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour
    {

    }
}
