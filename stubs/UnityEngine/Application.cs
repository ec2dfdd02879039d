// Stand-in for the engine's Application, Time, Input, Screen, Debug, Resources, WWW and yield instructions.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }
	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
	public enum KeyCode { Escape = 27 }

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "app-data");
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLoad(name, operation);
			return operation;
		}

		/// <summary>Writes a real PNG of the screen's size; it is blank, as there is no renderer.</summary>
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
			// The file is written at once and superSize is ignored, while Unity writes the shot
			// after the frame is rendered and multiplies its resolution by superSize.
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
			Debug.Log("Screenshot saved: " + path);
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit()
		{
			// Only logs and sets a flag for the host to read; Unity ends the running player here.
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame counts as a fixed 1/30 second, unlike Unity, which reports the real duration
		/// of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public static class Input
	{
		internal static bool s_mouseHeld, s_mouseHeldBefore;
		internal static readonly System.Collections.Generic.HashSet<KeyCode> s_keys = new System.Collections.Generic.HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;

		/// <summary>
		/// Only the left button, 0, is known; buttons 1 and 2 always give false here, where Unity
		/// reports them.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseHeld && !s_mouseHeldBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_mouseHeld && s_mouseHeldBefore; }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine(message); }
		public static void LogWarning(object message) { Engine.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.Out.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		/// <summary>The assets that the host registered under this path, else null.</summary>
		public static Object Load(string path)
		{
			Object asset;
			return Engine.s_assets.TryGetValue(path, out asset) ? asset : null;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>file:// is read at once; http:// is fetched for real, and the request is waited for here.</summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private byte[] m_bytes;

		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					m_bytes = File.ReadAllBytes("/" + url.Substring("file://".Length).TrimStart('/'));
				}
				else
				{
					using (HttpResponseMessage response = s_client.GetAsync(url).GetAwaiter().GetResult())
					{
						if (response.IsSuccessStatusCode)
							m_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						else
							error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}

		public byte[] bytes { get { return m_bytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}

		public void Dispose() { m_bytes = null; }
	}
}
