// Stand-in for the native face tracker (RigidFaceTrackingBridge): there is no camera here, so the host puts a
// face pose in front of it, and the tracker reports that pose once the camera has been started.
using UnityEngine;

public static class RigidFaceTrackingBridge
{
	public class xmgTrackingParams
	{
		public int m_detect_without_eyes;
	}

	public class xmgRigidFaceData
	{
		public Vector3 m_position;
		public Vector3 m_euler;
	}

	public class xmgVideoCaptureOptions
	{
		public int resolution_mode;
		public int frontal;
		public int focus_mode;
		public int exposure_mode;
		public int while_balance_mode;
		public int textureId;
	}

	private static bool s_started;
	private static float[] s_face;

	/// <summary>Host side: the pose x, y, z, rx, ry, rz of the face before the camera, or null for none.</summary>
	public static void SetFace(float[] pose) { s_face = pose; }

	public static void StartCameraAndInitialize(int resolutionMode, bool frontal, double verticalFov, int rotation, bool mirror)
	{
		s_started = true;
		Debug.Log("FaceTracker: " + (frontal ? "front" : "back") + " camera started, mode " + resolutionMode + ", rotation " + rotation);
	}

	public static void Release()
	{
		s_started = false;
		Debug.Log("FaceTracker: released");
	}

	public static void SetNewDeviceOrientation(int rotation) { Debug.Log("FaceTracker: rotation " + rotation); }

	/// <summary>[code, x, y, z, rx, ry, rz]: code 1 with the pose of a face, 0 with none or before the camera starts.</summary>
	public static float[] SetGLTextureID_YUV(int textureId, int textureIdUV)
	{
		float[] result = new float[7];
		if (s_started && s_face != null)
		{
			result[0] = 1;
			s_face.CopyTo(result, 1);
		}
		return result;
	}
}
