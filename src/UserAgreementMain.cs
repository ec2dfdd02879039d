/*
 * Agreement screen. It initializes the database, reads the "tutorial" record and goes straight to
 * the home scene when bit 0 is already set. Otherwise it waits for the UI to call CloseAgreement,
 * which sets and saves bit 0, and then LoadHomepage.
 */
using UnityEngine;

public class UserAgreementMain : ScreenBase {
		public GameObject AgreeMent;
		public GameObject Instruction;
		private Database.BaseInfo m_baseInfo;
		public override void _Start()
		{
			base._Start();
		DataBaseHandler.Instance().InIt();
		
		// update ui
		m_baseInfo = DataBaseHandler.Instance ().GetBaseInfo ("tutorial");

		_CheckAgreement ();
	}
	
	public void CloseAgreement()
	{
		AgreeMent.SetActive (false);
		_UpdateTutorialStatus(0);
	}

		public void LoadHomepage()
		{
			Main.Sys.LoadScreen("HomePage_Main");
		}

		private void _CheckAgreement()
		{
			Debug.LogWarning("12");
			if (m_baseInfo != null) {
				int agreed = CommonFunc.BitInInt (m_baseInfo.value, 0);

				if (agreed != 0) {
					LoadHomepage();
				}
			}
		}
	
	private void _UpdateTutorialStatus(int idx)
	{
		// ORs in bit idx without touching the other flags, then writes the whole value and the
		// existing desc back under "tutorial".
		CommonFunc.SetBitInInt (ref m_baseInfo.value, idx, 1);
		DataBaseHandler.Instance ().UpdateBaseInfo ("tutorial", m_baseInfo.value, m_baseInfo.desc);
	}
}
