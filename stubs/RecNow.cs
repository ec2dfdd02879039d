// Stand-ins for the two screen-recorder SDKs: RecNow/RecNowInterface (iOS) and aipai.RecNow (Android).
// There is no screen to record here: they keep the recording state and print what they do.
using UnityEngine;

public static class RecNow
{
	public static void Initialize() { Debug.Log("RecNow: initialized"); }
}

public static class RecNowInterface
{
	private static bool s_recording;

	public static void startRecording()
	{
		s_recording = true;
		Debug.Log("RecNow: recording started");
	}

	public static void stopRecording()
	{
		Debug.Log(s_recording ? "RecNow: recording stopped" : "RecNow: not recording");
		s_recording = false;
	}

	public static void showControl(bool show) { Debug.Log("RecNow: control " + (show ? "shown" : "hidden")); }
	public static void showLibraryView() { Debug.Log("RecNow: library view shown"); }
}

namespace aipai
{
	public static class RecNow
	{
		private static bool s_recording;

		/// <summary>The recorder works on Android only.</summary>
		public static bool IsEnable() { return Application.platform == RuntimePlatform.Android; }

		/// <summary>0 when recording starts; 1 when it is already recording, -1 when the platform has no recorder.</summary>
		public static int StartRecord()
		{
			if (!IsEnable())
				return -1;
			if (s_recording)
				return 1;
			s_recording = true;
			Debug.Log("aipai.RecNow: recording started");
			return 0;
		}

		public static void StopRecord()
		{
			Debug.Log(s_recording ? "aipai.RecNow: recording stopped" : "aipai.RecNow: not recording");
			s_recording = false;
		}

		public static void HideToolbar() { Debug.Log("aipai.RecNow: toolbar hidden"); }
		public static void ShowVideoStore() { Debug.Log("aipai.RecNow: video store shown"); }
	}
}
