/*
 * Links a Vuforia target to a callback: Start looks up the TrackableBehaviour on the same object
 * and registers this handler with it, so state changes reach OnTrackableStateChanged only after
 * Start, and not at all when that component is missing; until a script assigns OnFound, changes
 * pass unreported.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Registers with the TrackableBehaviour on this object and reports a DETECTED or TRACKED target
    /// by its name through OnFound.
    /// </summary>
    public class DefaultTrackableEventHandler : MonoBehaviour,
                                                ITrackableEventHandler
    {
        public delegate void FoundHandler(string trackableName);

        public FoundHandler OnFound;

        private TrackableBehaviour mTrackableBehaviour;

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // The previous status is not checked, so a move from DETECTED to TRACKED reports the
            // same name a second time.
            if ((newStatus == TrackableBehaviour.Status.DETECTED ||
                 newStatus == TrackableBehaviour.Status.TRACKED) && OnFound != null)
            {
                OnFound(mTrackableBehaviour.TrackableName);
            }
        }
    }
}
