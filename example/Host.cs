using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Runs the app on the engine stand-in: each command acts, then one frame runs (drag, touch and
	/// wait run several).
	/// </summary>
	public class Host
	{
		private readonly TextWriter m_out;

		public Host(TextWriter output, RuntimePlatform platform, string dataDir)
		{
			m_out = output;
			Engine.Reset();
			Engine.Out = output;
			Engine.Configure(platform, dataDir);
			Engine.SceneBuilder = Scenes.Build;
			RigidFaceTrackingBridge.SetFace(null);
			Scenes.RegisterAssets();
			Engine.LoadScene("FirstLoading");
		}

		public bool Quit { get; private set; }

		public void Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "tap":
					Engine.SendMessage(_Find(rest, true), "OnClick");
					break;
				case "type":
					_Find(words[1], true).GetComponent<UIInput>().value = rest.Substring(words[1].Length).Trim();
					break;
				case "drag":
					_Drag(_Float(words[1]));
					return;
				case "touch":
					_Touch(_Float(words[1]), _Float(words[2]));
					return;
				case "key":
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
					Engine.SetKey(key, true);
					_Frame();
					Engine.SetKey(key, false);
					return;
				case "wait":
					for (int i = Math.Max(1, (int)Math.Round(_Float(words[1]) * 30)); i > 0 && !Quit; i--)
						_Frame();
					return;
				case "face":
					RigidFaceTrackingBridge.SetFace(words[1] == "off" ? null : words.Skip(1).Select(_Float).ToArray());
					break;
				case "target":
					_Find(words[1], false).GetComponent<Vuforia.TrackableBehaviour>().OnTrackerUpdate(
						(Vuforia.TrackableBehaviour.Status)Enum.Parse(typeof(Vuforia.TrackableBehaviour.Status), words[2]));
					break;
				case "animstate":
					Engine.SetAnimatorState(_Find(words[1], false).GetComponent<Animator>(), words[2]);
					break;
				case "send":
					Engine.SendMessage(_Find(words[1], false), words[2], words.Length > 3 ? _Find(words[3], false).GetComponent<Collider>() : null);
					break;
				case "show":
					m_out.WriteLine(Describe(_Find(rest, false)));
					break;
				case "gui":
					m_out.WriteLine("gui: " + string.Join(" | ", Engine.GuiTexts));
					break;
				case "scene":
					m_out.WriteLine("scene: " + Engine.SceneName);
					break;
				case "quit":
					Quit = true;
					return;
				default:
					m_out.WriteLine("Unknown command: " + words[0]);
					return;
			}
			_Frame();
		}

		/// <summary>
		/// One line: active, text, sprite, texture size, widget size and position of the object.
		/// </summary>
		public static string Describe(GameObject go)
		{
			string line = go.name + " active=" + go.activeInHierarchy;
			UILabel label = go.GetComponent<UILabel>();
			if (label != null)
				line += " text=\"" + label.text + "\"";
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null)
				line += " sprite=" + sprite.spriteName;
			UITexture texture = go.GetComponent<UITexture>();
			if (texture != null)
				line += " texture=" + (texture.mainTexture == null ? "none" : texture.mainTexture.width + "x" + texture.mainTexture.height);
			UIWidget widget = go.GetComponent<UIWidget>();
			if (widget != null)
				line += " size=" + widget.width + "x" + widget.height;
			return line + " pos=" + go.transform.localPosition;
		}

		private void _Frame()
		{
			Engine.Frame();
			Quit |= Engine.QuitRequested;
		}

		/// <summary>
		/// The active object of that name, or else any object of it.
		/// </summary>
		private static GameObject _Find(string name, bool activeOnly)
		{
			GameObject found = Engine.LiveObjects().FirstOrDefault(go => _Named(go, name) && go.activeInHierarchy);
			if (found == null && !activeOnly)
				found = Engine.LiveObjects().FirstOrDefault(go => _Named(go, name));
			if (found == null)
				throw new ArgumentException("No " + (activeOnly ? "active " : string.Empty) + "object named " + name);
			return found;
		}

		/// <summary>
		/// NAME, or PARENT/NAME for one of several objects of the same name.
		/// </summary>
		private static bool _Named(GameObject go, string name)
		{
			int slash = name.LastIndexOf('/');
			if (slash < 0)
				return go.name == name;
			Transform parent = go.transform.parent;
			return go.name == name.Substring(slash + 1) && parent != null && _Named(parent.gameObject, name.Substring(0, slash));
		}

		/// <summary>
		/// Press at the centre, move dx pixels over 10 frames, release.
		/// </summary>
		private void _Drag(float dx)
		{
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			for (int i = 0; i <= 10; i++)
			{
				Engine.SetMouse(true, new Vector2(centre.x + dx * i / 10f, centre.y));
				_Frame();
			}
			Engine.SetMouse(false, new Vector2(centre.x + dx, centre.y));
			_Frame();
		}

		/// <summary>
		/// Press and release at a point given from the top left, as GUI rects are.
		/// </summary>
		private void _Touch(float x, float y)
		{
			Vector2 point = new Vector2(x, Screen.height - y);
			Engine.ClickGui(new Vector2(x, y));
			Engine.SetMouse(true, point);
			_Frame();
			Engine.SetMouse(false, point);
			_Frame();
		}

		private static float _Float(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
