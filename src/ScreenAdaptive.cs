using UnityEngine;

/// <summary>
/// The UI root is 1920 units high and as wide as the screen's aspect gives, e.g. 1080 on a
/// 1080x1920 screen.
/// </summary>
public class ScreenAdaptive
{
	public static Vector2 GetRootSize()
	{
		return new Vector2(1920f * Screen.width / Screen.height, 1920f);
	}
}
