// Stand-in for the closed part of the AR SDK (Vuforia): the abstract behaviours, players, component factory,
// trackables and camera device. There is no camera here; the host sets a target's status.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface IUnityPlayer { }
	public class NullUnityPlayer : IUnityPlayer { }
	public class AndroidUnityPlayer : IUnityPlayer { }
	public class IOSUnityPlayer : IUnityPlayer { }
	public class PlayModeUnityPlayer : IUnityPlayer { }

	public static class QCARRuntimeUtilities
	{
		/// <summary>Running inside the editor.</summary>
		public static bool IsPlayMode()
		{
			return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
		}

		/// <summary>AR runs on the phones; the editor here has no webcam, so it is off there.</summary>
		public static bool IsQCAREnabled() { return !IsPlayMode(); }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class FactorySetter : Attribute { }

	public interface IBehaviourComponentFactory { }

	public class VuforiaBehaviourComponentFactory : IBehaviourComponentFactory { }

	public static class BehaviourComponentFactory
	{
		public static IBehaviourComponentFactory Instance { get; set; }
	}

	public class QCARAbstractBehaviour : MonoBehaviour
	{
		private IUnityPlayer m_player;

		public void SetUnityPlayerImplementation(IUnityPlayer implementation)
		{
			m_player = implementation;
			Debug.Log("QCAR: unity player " + implementation.GetType().Name);
		}
	}

	public class KeepAliveAbstractBehaviour : MonoBehaviour { }
	public class MarkerAbstractBehaviour : MonoBehaviour { }
	public class MultiTargetAbstractBehaviour : MonoBehaviour { }
	public class ObjectTargetAbstractBehaviour : MonoBehaviour { }
	public class PropAbstractBehaviour : MonoBehaviour { }
	public class ReconstructionAbstractBehaviour : MonoBehaviour { }
	public class ReconstructionFromTargetAbstractBehaviour : MonoBehaviour { }
	public class SmartTerrainTrackerAbstractBehaviour : MonoBehaviour { }
	public class SurfaceAbstractBehaviour : MonoBehaviour { }
	public class TextRecoAbstractBehaviour : MonoBehaviour { }
	public class TurnOffAbstractBehaviour : MonoBehaviour { }
	public class UserDefinedTargetBuildingAbstractBehaviour : MonoBehaviour { }
	public class VideoBackgroundAbstractBehaviour : MonoBehaviour { }
	public class VideoTextureRendererAbstractBehaviour : MonoBehaviour { }
	public class VirtualButtonAbstractBehaviour : MonoBehaviour { }
	public class WebCamAbstractBehaviour : MonoBehaviour { }
	public class WordAbstractBehaviour : MonoBehaviour { }
	public class WireframeBehaviour : MonoBehaviour { }

	public class MaskOutAbstractBehaviour : MonoBehaviour
	{
		public Material maskMaterial;
	}

	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND = -1, UNKNOWN = 0, UNDEFINED = 1, DETECTED = 2, TRACKED = 3, EXTENDED_TRACKED = 4 }

		private readonly List<ITrackableEventHandler> m_handlers = new List<ITrackableEventHandler>();
		private Status m_status = Status.UNKNOWN;

		[SerializeField]
		protected string mTrackableName = string.Empty;

		public string TrackableName { get { return mTrackableName; } }

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { m_handlers.Add(handler); }

		/// <summary>What the tracker reports for this target; every registered handler hears of it.</summary>
		public void OnTrackerUpdate(Status newStatus)
		{
			Status previous = m_status;
			m_status = newStatus;
			foreach (ITrackableEventHandler handler in m_handlers.ToArray())
				handler.OnTrackableStateChanged(previous, newStatus);
		}
	}

	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

		public static CameraDevice Instance { get; } = new CameraDevice();

		/// <summary>
		/// Every mode reports success in this stub, unlike Vuforia, which returns false for a mode
		/// the device doesn't support.
		/// </summary>
		public bool SetFocusMode(FocusMode mode)
		{
			Debug.Log("CameraDevice: focus " + mode);
			return true;
		}
	}
}
