/*
 * Home screen. It reads the "tutorial" record, wires the calendar, camera, shop and orientation
 * buttons, and shows the agreement panel while bit 0 of the record's value is clear. Bits in that
 * value mark steps: bit 0 is set when the agreement closes, bit 1 picks the calendar tutorial or
 * the main calendar, and bit 2 is set when the camera opens. _UpdateTutorialStatus saves each
 * change. Every button that leaves for calendar, camera or shop clears FirstLoad.IsFirstLoad,
 * which gates the iPhone orientation coroutine.
 */
using UnityEngine;
using System.Collections;

public class HomePageMain : ScreenBase {

	private Database.BaseInfo m_baseInfo;
	public GameObject UserAgreement;
	public GameObject Instruction;
	public UIButton BuyButton;
	public GameObject OrientationNotify;
	public GameObject CloseOrientation;
	public override void _Start()
	{
		base._Start ();
		Notification.StartService ();

		// init if only screen
		if (screensLoaded == 1) {
			DataBaseHandler.Instance().InIt();
		}

		// update ui
		m_baseInfo = DataBaseHandler.Instance ().GetBaseInfo ("tutorial");
		if (m_baseInfo == null) {
			Debug.LogError("HomePage init failed.");
		}

		// add handler
		UIEventListener.Get (GameObject.Find ("BtnCalendar")).onClick = _OnBtnCalendar;
		UIEventListener.Get (GameObject.Find ("BtnBunnyCam")).onClick = _OnBtnBunnyCam;
		UIEventListener.Get (CloseOrientation).onClick = HideOrientationNotify;
		// The shop button clears the first-load flag before it switches scenes.
		BuyButton.onClick.Add(new EventDelegate(()=>{
			FirstLoad.ApplicationLaunched();
			Application.LoadLevel("Mall_Main");
		}));
		Debug.Log (m_baseInfo.value);

		_CheckAgreement ();

		// log
		LogScreen("HomePage");
	}
	public void ClickBtn(){
		UserAgreement.SetActive(false);
	}

	private void _OnBtnCalendar(GameObject obj)
	{
		FirstLoad.ApplicationLaunched();
		if (m_baseInfo != null) {
			// Bit value 0 loads the tutorial scene and 1 loads the main calendar; a missing record
			// loads nothing.
			int calendarTutorialSeen = CommonFunc.BitInInt(m_baseInfo.value, 1);
			if(calendarTutorialSeen == 0) {
				Application.LoadLevel("Calendar_Tutorial");
			} else if(calendarTutorialSeen == 1) {
				Application.LoadLevel("Calendar_Main");
			}
		}
	}

	private void _CheckAgreement()
	{
		if (m_baseInfo != null) {
			int agreed = CommonFunc.BitInInt (m_baseInfo.value, 0);
			if (agreed == 0) {
				UserAgreement.SetActive(true);
			} else {
				// Runs only on iPhone and only while no leaving button has cleared IsFirstLoad.
				if(Application.platform == RuntimePlatform.IPhonePlayer && FirstLoad.IsFirstLoad)
					StartCoroutine(ShowOrientation());
			}
		}
	}

	public override void _Update()
	{
		base._Update ();

		// GetKey is true on every frame while the key is held, so the app quits on the first such
		// frame.
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.Quit ();
		}
	}

	public void CloseAgreement()
	{
		UserAgreement.SetActive (false);
		// Setting and saving bit 0 makes later starts skip the agreement.
		_UpdateTutorialStatus(0);
	}

	IEnumerator ShowOrientation()
	{
		yield return new WaitForSeconds(3);
	}

	public void HideOrientationNotify(GameObject o)
	{
		OrientationNotify.SetActive (false);
	}

	public void CloseInstruction(){
		Instruction.SetActive (false);
		if(Application.platform == RuntimePlatform.IPhonePlayer && FirstLoad.IsFirstLoad)
			StartCoroutine(ShowOrientation());
	}
	private void _OnBtnBunnyCam(GameObject obj)
	{
		FirstLoad.ApplicationLaunched();
		if (m_baseInfo != null) {
				// Bit 2 is saved before leaving; the Loading scene then reads the static next and
				// haveExplain values to pick the target scene and show its explanation panel.
				_UpdateTutorialStatus(2);
				Loading.haveExplain = true;
				Loading.next = Loading.Next.BunnyCam_Main;
				Application.LoadLevel("Loading");
		}
	}
	
	private void _OnBtnGame(GameObject obj)
	{
		Application.LoadLevel("Game_Tutorial");
		FirstLoad.ApplicationLaunched();
	}

	private void _UpdateTutorialStatus(int idx)
	{
		// With value 1, SetBitInInt only ORs in the bit, so other flags are kept; the whole value
		// and the existing desc are then written back under "tutorial".
		CommonFunc.SetBitInInt (ref m_baseInfo.value, idx, 1);
		DataBaseHandler.Instance ().UpdateBaseInfo ("tutorial", m_baseInfo.value, m_baseInfo.desc);
	}
}
