/*
 * Shows two calendar pages side by side and lets the user swipe between months, reusing the pages
 * as a ring. A page scrolled more than one screen width off one side jumps two widths to the other
 * side and advances two months. Positions are kept in screen-width units and converted to local x
 * by _ApplyScreenPos, which also updates the month and year labels for the centred page. When the
 * finger lifts, the page nearest the centre eases back to zero each frame, and Pause, called by
 * the date popup, stops all of this.
 */
using System;
using UnityEngine;

public class CalendarMain : ScreenBase {
	public GameObject btnTips = null;
	public GameObject btnAR = null;
	public CalendarObject[] calendarObjects = new CalendarObject[2];

	private Vector2 m_rootSize = Vector2.zero;
	private Vector3 m_lastPos = Vector3.zero;
	/// <summary>
	/// x is measured in screen widths per page: 0 is centred and 1 is one full width to the right.
	/// </summary>
	private Vector2[] m_unitScreenPos = new Vector2[] { Vector2.zero, Vector2.zero };
	private UILabel m_month = null;
	private UILabel m_year = null;
	private CalendarTodayTips m_todayTips = null;
	private bool m_dragging = false;
	private bool m_isPause = false;

	public override void _Start(){
		base._Start ();

		// The database is initialised only when this is the first screen loaded.
		if (ScreenBase.screensLoaded == 1) {
			DataBaseHandler.Instance ().InIt ();
		}

		GetComponent<CalendarPeriodInfo> ().Calc ();
		m_rootSize = ScreenAdaptive.GetRootSize ();
		m_month = transform.FindChild("TopBar").FindChild("Month").GetComponent<UILabel>();
		m_year = transform.FindChild("TopBar").FindChild("Year").GetComponent<UILabel>();
		m_todayTips = GameObject.Find("TodayTips").GetComponent<CalendarTodayTips>();

		UIEventListener.Get (btnTips).onClick = _OnTips;
		UIEventListener.Get (btnAR).onClick = _OnAR;
		UIEventListener.Get (transform.FindChild("TopBar").FindChild("BtnBack").gameObject).onClick = _OnBack;

		DateTime now = System.DateTime.Now;
		m_month.text = now.Month.ToString();
		m_year.text = now.Year.ToString();

		// Page 0 shows the current month at x 0 and page 1 the next month at x 1.
		calendarObjects[0].Set(now.Month, now.Year);
		DateTime month1 = now.AddMonths(1);
		calendarObjects[1].Set(month1.Month, month1.Year);

		for (int i = 0; i < calendarObjects.Length; ++i)
		{
			m_unitScreenPos[i].x = i;
			_ApplyScreenPos(i);
		}

		LogScreen ("Calendar_Main");
	}

	public override void _Update(){
		base._Update ();

		if (m_isPause)
			return;
		if (Input.GetMouseButton (0))
		{
			if (!m_dragging)
			{
				m_dragging = true;
				m_lastPos = Input.mousePosition;
			}
			else
			{
				// Finger movement in screen widths, so the calendars follow the finger.
				float distance = (Input.mousePosition.x - m_lastPos.x) / Screen.width;
				_Scroll(distance);
			}
			m_lastPos = Input.mousePosition;
		}
		else
		{
			m_dragging = false;
			int targetCalIdx = _NearestToZero();
			if (targetCalIdx != -1)
			{
				// Moves the whole strip by 6 times deltaTime of the nearest page's offset, an
				// ease-out; e.g. at 60 fps an offset of 0.3 shrinks by 0.03 this frame.
				float dist = -m_unitScreenPos[targetCalIdx].x * 6.0f * Time.deltaTime;
				_Scroll(dist);
			}
		}
	}

	public void NotifyUpdatePeriodData()
	{
		foreach(CalendarObject obj in calendarObjects)
		{
			obj.UpdatePeriodData();
		}
	}

	public void Pause(bool flag)
	{
		m_isPause = flag;
	}

	private void _Scroll(float distance)
	{
		for (int i = 0; i < m_unitScreenPos.Length; ++i)
		{
			m_unitScreenPos[i].x += distance;
			// Keeps each x near [-1, 1]; e.g. a page at -1.1 becomes 0.9 and shows two months
			// later, so it stays one month after the other page.
			if (m_unitScreenPos[i].x > 1.0f)
			{
				m_unitScreenPos[i].x -= 2.0f;
				calendarObjects[i].AdvanceByMonths(-2);
			}
			else if (m_unitScreenPos[i].x < -1.0f)
			{
				m_unitScreenPos[i].x += 2.0f;
				calendarObjects[i].AdvanceByMonths(2);
			}
			_ApplyScreenPos(i);
		}
	}

	private int _NearestToZero()
	{
		int idx = -1;
		float nearest = 10.0f;
		for (int i = 0; i < m_unitScreenPos.Length; ++i)
		{
			// Adding 0.5 and subtracting from 0.5 cancel out, so len is just the absolute offset
			// from centre.
			float norm_x = m_unitScreenPos[i].x + 0.5f;
			float len = Mathf.Abs(0.5f - norm_x);
			if (len < nearest)
			{
				nearest = len;
				idx = i;
			}
		}
		return idx;
	}

	private void _ApplyScreenPos(int idx)
	{
		Vector3 localPos = calendarObjects[idx].transform.localPosition;
		localPos.x = m_unitScreenPos[idx].x * m_rootSize.x;
		calendarObjects[idx].transform.localPosition = localPos;
		// Labels change only when a page is within 20 units of centre and its month differs from
		// the label.
		if (Mathf.Abs(localPos.x) < 20.0f)
		{
			if (int.Parse(m_month.text) != calendarObjects[idx].Month)
			{
				m_month.text = calendarObjects[idx].Month.ToString();
				m_year.text = calendarObjects[idx].Year.ToString();
			}
		}
	}

	private void _OnTips(GameObject obj)
	{
		m_todayTips.Show();
	}

	private void _OnAR(GameObject obj)
	{
		Database.BaseInfo baseInfo = DataBaseHandler.Instance().GetBaseInfo("tutorial");
		if (baseInfo != null)
		{
			// Bit 2 of the stored tutorial flags: the first tap sets it and opens the tutorial,
			// later taps go through the loading scene, and with no tutorial record neither scene
			// loads.
			int tutorial_bt2 = CommonFunc.BitInInt(baseInfo.value, 2);
			if (tutorial_bt2 == 0)
			{
				CommonFunc.SetBitInInt(ref baseInfo.value, 2, 1);
				DataBaseHandler.Instance().UpdateBaseInfo("tutorial", baseInfo.value, baseInfo.desc);
				Application.LoadLevel("BunnyCam_Tutorial");
			}
			else if (tutorial_bt2 == 1)
			{
                Loading.haveExplain = true;
                Loading.next = Loading.Next.BunnyCam_Main;
				Application.LoadLevel("Loading");
			}
		}
		LogEvent("FaceTracking", "Tap Button", "FaceTracking_from_Calendar", 20);
	}

	private void _OnBack(GameObject obj)
	{
		Application.LoadLevel("HomePage_Main");
	}
}
