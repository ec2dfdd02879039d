/*
 * Empty subclass of KeepAliveAbstractBehaviour that also requires a QCARBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
    [RequireComponent(typeof(QCARBehaviour))]
    public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
    {

    }
}
