using UnityEngine;

/// <summary>
/// Base of every screen script: Start and Update hand on to _Start and _Update, which the screens
/// override.
/// </summary>
public class ScreenBase : MonoBehaviour
{
	/// <summary>
	/// Counts the screens started since the app began, so 1 means this is the first one.
	/// </summary>
	public static int screensLoaded = 0;

	void Start()
	{
		_Start();
	}

	void Update()
	{
		_Update();
	}

	public virtual void _Start()
	{
		screensLoaded++;
	}

	public virtual void _Update()
	{
	}

	// There is no analytics service here, so screens and events are logged as one line each.
	protected void LogScreen(string screenName)
	{
		Debug.Log("Screen: " + screenName);
	}

	protected void LogEvent(string category, string action, string label, int value)
	{
		Debug.Log("Event: " + category + " / " + action + " / " + label + " / " + value);
	}
}
