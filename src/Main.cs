using UnityEngine;

/// <summary>
/// App-wide entry point for moving between screens.
/// </summary>
public class Main
{
	private static readonly Main s_sys = new Main();

	public static Main Sys { get { return s_sys; } }

	public void LoadScreen(string name)
	{
		Application.LoadLevel(name);
	}
}
