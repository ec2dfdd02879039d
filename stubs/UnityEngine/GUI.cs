// Stand-in for the engine's immediate-mode GUI: buttons hit by the host's click, labels listed for the host.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>A plain fixed font: 8 units a character and 16 a line, with 6 units of padding on each side.</summary>
	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { }

		public Vector2 CalcSize(GUIContent content) { return new Vector2(content.text.Length * 8 + 12, 16 + 12); }
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
	}

	public static class GUI
	{
		private static readonly GUISkin s_skin = new GUISkin();

		/// <summary>Only reachable while OnGUI runs.</summary>
		public static GUISkin skin { get { return Engine.s_inGui ? s_skin : null; } }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Engine.s_guiTexts.Add(text);
			return Engine.s_guiClick.HasValue && position.Contains(Engine.s_guiClick.Value);
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { Engine.s_guiTexts.Add(text); }
	}
}
