/*
 * Scanner screen. Another screen calls set to record where to return and where to go, and this
 * screen hooks every object tagged "VuforiaTarget". The first target found logs an event, sets
 * scanOk and loads the next scene by its enum name, while the back button sets scanCancel and
 * loads the previous one. Pressing the touch switches the camera to continuous autofocus and
 * releasing returns it to normal focus; a press also hides the tips bar.
 */
using UnityEngine;

public class Scan : ScreenBase {

	/// <summary>
	/// Member names are loaded as scene names through ToString, so they must match the scenes.
	/// </summary>
	public enum Scene {
		HomePage_Main,
		BunnyCam_Main,
		Game_Main
	};
	
	public static bool scanOk = false;
	public static bool scanCancel = false;
	public static Scene prev;
	public static Scene next;
	public GameObject image;
	public GameObject tipsBar;
	public UISpriteAnimation anim;
	public GameObject GameText; //game
	public GameObject ScanText; //others
	private float m_timer;
	
	private GameObject[] m_imageTargets;

	/// <summary>
	/// Call this before loading the scan scene; it clears scanOk for the new scan.
	/// </summary>
	public static void set (Scene _prev, Scene _next)
	{
		prev = _prev;
		next = _next;
		scanOk = false;
	}

	public override void _Start()
	{
		base._Start ();
		UIEventListener.Get (GameObject.Find ("BtnBack")).onClick = _OnBack;

		// init target
		m_imageTargets = GameObject.FindGameObjectsWithTag ("VuforiaTarget");
		foreach (GameObject go in m_imageTargets) {
			// Plain assignment replaces any handler already set on the target rather than adding
			// to it.
			go.GetComponent<Vuforia.DefaultTrackableEventHandler>().OnFound = _OnTrackingFound;
		}
		
		// anim
		anim.framesPerSecond = 8;
		
		// focus
		Vuforia.CameraDevice.Instance.SetFocusMode (Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL);

		// log
		LogScreen ("ScanPage");
		// A game target shows the game prompt; every other target shows the generic scan prompt.
		if(next == Scene.Game_Main)
		{
			GameText.SetActive(true);
			ScanText.SetActive(false);
		}
		else
		{
			GameText.SetActive(false);
			ScanText.SetActive(true);
		}
	}

	public override void _Update()
	{
		base._Update ();
		
		if (tipsBar.activeSelf) {
			m_timer += Time.deltaTime;
		}

		if (Input.GetMouseButtonDown (0)) {
			if(tipsBar.activeSelf) {
				tipsBar.SetActive (false);
			}
			Vuforia.CameraDevice.Instance.SetFocusMode (Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		}

		if (Input.GetMouseButtonUp (0)) {
			Vuforia.CameraDevice.Instance.SetFocusMode (Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
		}
	}
	
	private void _OnTrackingFound(string name)
	{
		LogEvent ("Scan", "Scan", "Scan Ok", 1);
		Debug.Log ("Vuforia_Found: " + name);
		scanOk = true;
		Application.LoadLevel (next.ToString ());
	}
	
	private void _OnBack(GameObject obj)
	{
		LogEvent ("Scan", "ScanButton_Scan", "Tap Button", 3);
		scanCancel = true;
		Application.LoadLevel (prev.ToString ());
	}
}
