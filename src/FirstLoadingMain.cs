/*
 * Startup screen. It initializes the database, reads the "tutorial" record and loads the agreement
 * scene while bit 0 of its value is clear, and the home scene otherwise. If the record is missing,
 * it logs an error and loads nothing.
 */
using UnityEngine;
using System.Collections;

public class FirstLoadingMain : ScreenBase {

	private Database.BaseInfo m_baseInfo;
	private AsyncOperation m_async;

	public override void _Start()
	{
		base._Start ();

		// init database database
		DataBaseHandler.Instance().InIt ();
		m_baseInfo = DataBaseHandler.Instance ().GetBaseInfo ("tutorial");
		if (m_baseInfo == null) {
			Debug.LogError("HomePage init failed.");
		}
		_CheckAgreement ();
	}
	
	private void _CheckAgreement()
	{
		if (m_baseInfo != null) {
			int agreed = CommonFunc.BitInInt (m_baseInfo.value, 0);
			if (agreed == 0) {
				StartCoroutine ("_LoadAgreement");
			} else {
				StartCoroutine ("_LoadLevel");
			}
		}
	}
	
	/// <summary>
	/// The scene loads asynchronously, and the coroutine only waits on the operation.
	/// </summary>
	private IEnumerator _LoadLevel()
	{
		m_async = Application.LoadLevelAsync ("HomePage_Main");
		yield return m_async;
	}

	private IEnumerator _LoadAgreement()
	{
		m_async = Application.LoadLevelAsync ("UserAgreement");
		yield return m_async;
	}
}
