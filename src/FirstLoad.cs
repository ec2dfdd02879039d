using UnityEngine;

/// <summary>
/// Survives scene loads; the static flag stays true until the user leaves the home page.
/// </summary>
public class FirstLoad : MonoBehaviour {

	public static bool IsFirstLoad = true;
	// Use this for initialization
	void Start () {
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static void ApplicationLaunched(){
		IsFirstLoad = false;
	}
}
