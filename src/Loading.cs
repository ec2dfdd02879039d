/*
 * Intermediate scene. It shows the explain object when the caller set haveExplain, then
 * asynchronously loads the scene named by the static next field.
 */
using UnityEngine;
using System.Collections;

public class Loading : ScreenBase {
	public enum Next{
		Calendar_Main	= 0,
		BunnyCam_Main	= 1,
		Game_Scan		= 2,
	}
	/// <summary>
	/// Callers set this before loading the Loading scene; ToString yields the member name, so
	/// member names must match scene names.
	/// </summary>
	public static Next next = Next.BunnyCam_Main;
	public static bool haveExplain = false;
	public GameObject explain;
	private AsyncOperation m_async;

	public override void _Start()
	{
		base._Start ();
		if(explain != null)
			explain.SetActive(haveExplain);

		// start loading sync
		StartCoroutine(_LoadLevel());
	}

	void OnDisable()
	{
		// Reset here so the explanation shows only when the next caller asks for it again.
		haveExplain = false;
	}

	private IEnumerator _LoadLevel()
	{
		m_async = Application.LoadLevelAsync (next.ToString());
		yield return m_async;
	}
}
