/*
 * Empty concrete subclass of MarkerAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class MarkerBehaviour : MarkerAbstractBehaviour
    {

    }
}
