/*
 * A date picker panel. Show activates it, looks up its child labels and buttons on the first call
 * only, and stores the start date and a callback. Each plus or minus button steps the year, month
 * or day depending on its parent object's name, and then the title and the three number labels are
 * rebuilt. A forward step that passes the moment Show ran snaps back to that moment. Confirm hides
 * the panel and passes the chosen date to the callback.
 */
using UnityEngine;

public class DateSelecter : MonoBehaviour {

	// date
	private UILabel m_title;
	private System.DateTime m_dateTime;
	/// <summary>
	/// Upper bound for forward steps, captured when Show runs.
	/// </summary>
	private System.DateTime m_nowTime;
	/// <summary>
	/// Index 0 holds the year label, 1 the month and 2 the day; _GetObject fills them.
	/// </summary>
	private UILabel[] m_dateLabel = new UILabel[3];


	// data temp
	private OnCallback m_callback = null;
	
	public delegate void OnCallback(System.DateTime dateTime);

	private bool m_firstIn = true;


	public void Show(int year, int month, int day, OnCallback callback)
	{
		gameObject.SetActive (true);

		// Lookups and click handlers are set up only on the first Show, so later calls reuse them.
		if (m_firstIn) {
			_GetObject();
		}

		// temp data
		m_callback = callback;

		// date
		m_dateTime = new System.DateTime (year, month, day);
		
		// Captured once per Show, so the cap stays fixed while the panel is open.
		m_nowTime = System.DateTime.Now;

		// update ui
		_UpdateUI ();
	}

	private void _GetObject()
	{
		m_firstIn = false;

		// title
		m_title = transform.FindChild ("Background").FindChild ("Title").GetComponent<UILabel>();
		
		// btn
		UIEventListener.Get (GameObject.Find ("BtnConfirm")).onClick = _OnConfirm;
		
		// year
		GameObject year = transform.FindChild ("Background").FindChild ("Year").gameObject;
		m_dateLabel [0] = year.GetComponentInChildren<UILabel> ();

		// The same _OnPlus and _OnMinus handlers serve all three rows and tell them apart by the
		// button's parent name.
		UIEventListener.Get (year.transform.FindChild ("Plus").gameObject).onClick = _OnPlus;
		UIEventListener.Get (year.transform.FindChild ("Minus").gameObject).onClick = _OnMinus;

		// month
		GameObject month = transform.FindChild ("Background").FindChild ("Month").gameObject;
		m_dateLabel [1] = month.GetComponentInChildren<UILabel> ();

		UIEventListener.Get (month.transform.FindChild ("Plus").gameObject).onClick = _OnPlus;
		UIEventListener.Get (month.transform.FindChild ("Minus").gameObject).onClick = _OnMinus;

		// day
		GameObject day = transform.FindChild ("Background").FindChild ("Day").gameObject;
		m_dateLabel [2] = day.GetComponentInChildren<UILabel> ();		

		UIEventListener.Get (day.transform.FindChild ("Plus").gameObject).onClick = _OnPlus;
		UIEventListener.Get (day.transform.FindChild ("Minus").gameObject).onClick = _OnMinus;
	}

	private void _UpdateUI()
	{
		// Unit strings come from database content ids 100 to 102; the day unit has no trailing
		// space because it ends the title.
		string yearUnit = " " + DataBaseHandler.Instance().GetContent(100) + " ";
		string monthUnit = " " + DataBaseHandler.Instance().GetContent(101) + " ";
		string dayUnit = " " + DataBaseHandler.Instance().GetContent(102);

		m_dateLabel [0].text = m_dateTime.Year.ToString();
		m_dateLabel [1].text = m_dateTime.Month.ToString();
		m_dateLabel [2].text = m_dateTime.Day.ToString();
		m_title.text = m_dateTime.Year.ToString() + yearUnit + m_dateTime.Month.ToString() + monthUnit + m_dateTime.Day.ToString() + dayUnit;
	}

	private void _OnPlus(GameObject obj)
	{
		string name = obj.transform.parent.gameObject.name;
		if (name == "Year") {
			m_dateTime = m_dateTime.AddYears(1);
		} else if (name == "Month") {
			// AddMonths clamps the day to the length of the new month; for example Jan 31 plus one
			// month gives Feb 28 or 29.
			m_dateTime = m_dateTime.AddMonths(1);
		} else if (name == "Day") {
			m_dateTime = m_dateTime.AddDays(1);
		}

		// The comparison is in whole seconds. When the cap applies, the date also takes the
		// current time of day. Example: starting on today's date, Day plus gives tomorrow, which
		// is later than now, so m_dateTime becomes now.
		if (CommonFunc.DateTimeToInt(m_dateTime) > CommonFunc.DateTimeToInt(m_nowTime)) {
			m_dateTime = m_nowTime;
		}

		_UpdateUI ();
	}

	private void _OnMinus(GameObject obj)
	{
		// Unlike _OnPlus, no cap is applied after stepping back.
		string name = obj.transform.parent.gameObject.name;
		if (name == "Year") {
			m_dateTime = m_dateTime.AddYears(-1);
		} else if (name == "Month") {
			m_dateTime = m_dateTime.AddMonths(-1);
		} else if (name == "Day") {
			m_dateTime = m_dateTime.AddDays(-1);
		}

		_UpdateUI ();
	}

	private void _OnConfirm(GameObject obj)
	{
		// The panel is hidden before the callback runs, so the callback can reopen it with Show.
		gameObject.SetActive (false);

		m_callback (m_dateTime);
	}
}
