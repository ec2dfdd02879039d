/*
 * Empty concrete subclass of SmartTerrainTrackerAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class SmartTerrainTrackerBehaviour : SmartTerrainTrackerAbstractBehaviour
    {

    }
}
