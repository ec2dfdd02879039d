/*
 * Edits one day's body record and its period begin/end marker in a popup, then writes them back
 * through DataBaseHandler. Show must run first: on the first call it binds widgets and handlers
 * through _GetObject, and on every call it pauses the calendar, checks whether the day falls
 * inside a stored period, copies the stored record into m_oldInfo and m_newInfo, and draws the UI
 * from m_newInfo. Button handlers change only m_newInfo and m_newStatus until confirm. _OnConfirm
 * clamps the inputs and saves the record, then compares old and new to decide which views to
 * refresh, running _UpdatePeriod and _UpdatePeriodAndDuration when the marker changed. Closing, or
 * a confirm that passes the period checks, unpauses the main calendar and hides the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CalendarDatePopup : ScreenBase
{
	public MessageBox messageBox = null;

	/// <summary>
	/// Invoked once after a successful confirm, so the opener can refresh its own view.
	/// </summary>
	public delegate void OnDataChanged();

	private CalendarPeriodInfo m_calendarPeriodInfo = null;
	private UILabel m_weight = null;
	private UILabel m_temperature = null;
	/// <summary>
	/// Index 0 is the begin button and index 1 the stop button, matching the status values 0 and 1
	/// that _ChangePhysiologyStatus receives.
	/// </summary>
	private UISprite[] m_physiologySprites = new UISprite[2];
	/// <summary>
	/// Five drop buttons; a flow rate of n shows the first n drops filled.
	/// </summary>
	private UISprite[] m_flowrateSprites = new UISprite[5];
	private UISprite[] m_moods = new UISprite[11];
	private int m_newStatus = 0;					// -1 = none, 0 = period, 1 = end
	/// <summary>
	/// Index of the mood sprite currently enlarged, or -1 when none is; _OnSelectMood uses it to
	/// shrink the previous pick.
	/// </summary>
	private int m_oldSelectMood = -1;
	/// <summary>
	/// Status loaded in _PrepareData and left untouched by the buttons, so confirm can tell which
	/// transition the user made.
	/// </summary>
	private int m_oldStatus = -1;
	/// <summary>
	/// True only when the day lies within some period's begin..end range; flow-rate taps are
	/// ignored otherwise.
	/// </summary>
	private bool m_inPeriod = false;
	/// <summary>
	/// Packs two sizes into one Rect: x and y hold the normal mood sprite width and height, width
	/// and height hold the enlarged size.
	/// </summary>
	private Rect m_moodSize;
	private bool m_firstIn = true;
	private DateTime m_dateTime;

	private CalendarChart m_chart = null;
	private CalendarMain m_main = null;
	private CalendarDatePopup.OnDataChanged m_callback = null;
	private float[] m_max = new float[] { 32.0f, 78.0f, 35.6f, 37.9f }; // 最小weight, 最大weight, 最小temperature, 最大temperature
	/// <summary>
	/// Snapshot of the stored record at open time, kept unchanged so confirm can detect edits made
	/// to m_newInfo.
	/// </summary>
	private Database.BodyInfo m_oldInfo = new Database.BodyInfo();
	private Database.BodyInfo m_newInfo = new Database.BodyInfo();

	public void Show(int year, int month, int day, OnDataChanged callback)
	{
		gameObject.SetActive(true);
		m_callback = callback;
		// The time of day is midnight; this same value is converted to the stored date key
		// wherever a lookup is needed.
		m_dateTime = new DateTime(year, month, day);
		// Widget lookups run once per popup instance; later calls reuse the cached references.
		if (m_firstIn)
			_GetObject();

		// While paused, CalendarMain._Update returns early, so drags inside the popup don't scroll
		// the calendar behind it.
		m_main.Pause(true);
		_CheckInPeriod();
		_PrepareData();
		_PrepareUI();
	}

	private void _GetObject()
	{
		m_firstIn = false;
		m_calendarPeriodInfo = GameObject.Find("MainPanel").GetComponent<CalendarPeriodInfo>();
		m_main = GameObject.Find("MainPanel").GetComponent<CalendarMain>();
		m_chart = GameObject.Find("ChartPanel").GetComponent<CalendarChart>();
		Transform background = this.transform.FindChild("Background");
		m_weight = background.FindChild("Input_Weight").GetComponentInChildren<UILabel>();
		m_temperature = background.FindChild("Input_Temperature").GetComponentInChildren<UILabel>();
		m_physiologySprites[0] = background.FindChild("BtnBegin").GetComponent<UISprite>();
		m_physiologySprites[1] = background.FindChild("BtnStop").GetComponent<UISprite>();

		EventDelegate.Add(m_weight.GetComponentInParent<UIInput>().onChange, _OnChangeInput);
		EventDelegate.Add(m_temperature.GetComponentInParent<UIInput>().onChange, _OnChangeInput);
		UIEventListener.Get(background.Find("BtnBegin").gameObject).onClick = _OnChangePhysiology;
		UIEventListener.Get(background.Find("BtnStop").gameObject).onClick = _OnChangePhysiology;
		UIEventListener.Get(background.Find("BtnClose").gameObject).onClick = _OnClose;
		UIEventListener.Get(background.Find("BtnConfirm").gameObject).onClick = _OnConfirm;
		UIEventListener.Get(background.Find("BtnChart").gameObject).onClick = _OnChart;
		for (int i = 0; i < m_flowrateSprites.Length; ++i)
		{
			// Flow and mood buttons are found scene-wide by name suffix (0..4 and 0..10); the
			// click handlers parse that suffix back into the index.
			m_flowrateSprites[i] = GameObject.Find("BtnFlowrate" + i.ToString()).GetComponent<UISprite>();
			UIEventListener.Get(m_flowrateSprites[i].gameObject).onClick = _OnChangeFlowrate;
		}
		for (int i = 0; i < m_moods.Length; ++i)
		{
			GameObject obj = GameObject.Find("BtnMood" + i.ToString());
			UIEventListener.Get(obj).onClick = _OnSelectMood;
			m_moods[i] = obj.GetComponent<UISprite>();
		}
		// Enlarged size is 10/8 of normal with integer division, e.g. a 40x40 sprite gives
		// Rect(40, 40, 50, 50).
		m_moodSize = new Rect(m_moods[0].width, m_moods[0].height, m_moods[0].width*10/8, m_moods[0].height*10/8);
	}

	private void _CheckInPeriod()
	{
		// Inclusive on both ends, so the begin and end days themselves count as in period.
		m_inPeriod = false;
		int today = CommonFunc.DateTimeToInt(m_dateTime);
		Dictionary<int, Database.PeriodInfo> periodMap = DataBaseHandler.Instance().PeriodInfoMap;
		foreach (KeyValuePair<int, Database.PeriodInfo> kvp in periodMap)
		{
			if (today >= kvp.Value.begin_date && today <= kvp.Value.end_date)
			{
				m_inPeriod = true;
				break;
			}
		}
	}

	private void _PrepareData()
	{
		// Reset on every open so values from a previous day don't carry over; with no stored
		// record both infos stay default objects.
		m_oldStatus = -1;
		m_oldInfo = new Database.BodyInfo();
		m_newInfo = new Database.BodyInfo();
		
		var val = DataBaseHandler.Instance().GetBodyInfo(CommonFunc.DateTimeToInt(m_dateTime));
		if (val != null)
		{
			// Two separate deep copies, so edits to m_newInfo reach neither m_oldInfo nor the
			// object returned by GetBodyInfo.
			m_oldInfo = CommonFunc.DeepCopy<Database.BodyInfo>(val);
			m_newInfo = CommonFunc.DeepCopy<Database.BodyInfo>(val);
		}

		// The code treats mood -1 as no selection; this seeds the toggle state used by
		// _OnSelectMood.
		m_oldSelectMood = m_newInfo.mood;

		int date = CommonFunc.DateTimeToInt(m_dateTime);
		Dictionary<int, Database.PeriodInfo> periodMap = DataBaseHandler.Instance().PeriodInfoMap;
		// Old status becomes 0 if some period begins on this day, 1 if one ends on it, else -1;
		// the scan stops at the first match, testing begin before end for each period.
		foreach (KeyValuePair<int, Database.PeriodInfo> kvp in periodMap)
		{
			if (kvp.Value.begin_date == date)
			{
				m_oldStatus = 0;
				break;
			}
			else if (kvp.Value.end_date == date)
			{
				m_oldStatus = 1;
				break;
			}
		}
		// New status starts equal to old, so confirming without touching the heart buttons leaves
		// physiologyUpdated false.
		m_newStatus = m_oldStatus;
	}

	private void _PrepareUI()
	{
		// A stored zero shows as an empty field, and _OnConfirm turns an empty field back into
		// zero.
		string str = (m_newInfo.weight == 0) ? string.Empty : m_newInfo.weight.ToString();
		m_weight.GetComponentInParent<UIInput>().value = str;
		m_weight.text = str;
		str = (m_newInfo.temperature == 0) ? string.Empty : m_newInfo.temperature.ToString();
		m_temperature.GetComponentInParent<UIInput>().value = str;
		m_temperature.text = str;
		_DrawFlowrate();
		// Both heart buttons are reset before the loaded status is highlighted, since the same
		// popup object is reused across days.
		_ChangePhysiologyStatus(0, false);
		_ChangePhysiologyStatus(1, false);
		if (m_newStatus != -1)
			_ChangePhysiologyStatus(m_newStatus, true);
		for (int i = 0; i < m_moods.Length; ++i)
		{
			m_moods[i].width = (int)m_moodSize.x;
			m_moods[i].height = (int)m_moodSize.y;
		}
		// Every mood has been shrunk to normal above, so at most the stored mood ends up enlarged.
		if (m_newInfo.mood != -1)
		{
			m_moods[m_newInfo.mood].width = (int)m_moodSize.width;
			m_moods[m_newInfo.mood].height = (int)m_moodSize.height;
		}
	}

	private void _DrawFlowrate()
	{
		foreach (var sprite in m_flowrateSprites)
		{
			sprite.spriteName = "A.8_Date_Popup_blue_drop_2";
			sprite.GetComponent<UIButton>().normalSprite = "A.8_Date_Popup_blue_drop_2";
		}
		// Drops 0..flowrate-1 are filled, e.g. flowrate 3 fills the first three of five.
		if (m_newInfo.flowrate != 0)
		{
			for (int i = 0; i < m_newInfo.flowrate; ++i)
			{
				string str = "A.8_Date_Popup_blue_drop_1";
				m_flowrateSprites[i].spriteName = str;
				m_flowrateSprites[i].GetComponent<UIButton>().normalSprite = str;
			}
		}
	}

	private void _OnChangeInput()
	{
	}

	private void _OnChangePhysiology(GameObject obj)
	{
		// BtnBegin flips between begin (0) and none (-1), and from end (1) it switches to begin;
		// clearing the begin also clears the flow rate.
		if (obj.name == "BtnBegin")
		{
			switch (m_newStatus)
			{
				case -1://無
					m_newStatus = 0;
					_ChangePhysiologyStatus(0, true);
					break;
				case 0://經期
					m_newStatus = -1;
					_ChangePhysiologyStatus(0, false);
					_ClearFlowrate();
					break;
				case 1://結束
					m_newStatus = 0;
					_ChangePhysiologyStatus(0, true);
					_ChangePhysiologyStatus(1, false);
					break;
				default:
					break;
			}
		}
		else if (obj.name == "BtnStop")
		{
			// BtnStop flips between end (1) and none, and from begin it switches to end; the flow
			// rate is cleared in every case.
			switch (m_newStatus)
			{
				case -1://無
					m_newStatus = 1;
					_ChangePhysiologyStatus(1, true);
					break;
				case 0://經期
					m_newStatus = 1;
					_ChangePhysiologyStatus(0, false);
					_ChangePhysiologyStatus(1, true);
					break;
				case 1://結束
					m_newStatus = -1;
					_ChangePhysiologyStatus(1, false);
					break;
				default:
					break;
			}
			_ClearFlowrate();
		}
	}

	/// <summary>
	/// idx 0 draws the begin (red heart) button and idx 1 the stop (blue heart) button, each in
	/// selected or normal form; other values log an error.
	/// </summary>
	private void _ChangePhysiologyStatus(int idx, bool select)
	{
		string str = "A.8_Date_Popup_";
		string medChange = select ? "red_heart_2" : "red_heart_1";
		string medStop = select ? "blue_heart_2" : "blue_heart_1";

		if (idx == 0)
			str += medChange;
		else if (idx == 1)
			str += medStop;
		else
			Debug.LogError("DatePopup Error idx");

		m_physiologySprites[idx].spriteName = str;
		m_physiologySprites[idx].GetComponent<UIButton>().normalSprite = str;
	}

	private void _OnChangeFlowrate(GameObject obj)
	{
		if (!m_inPeriod)
			return;

		// The drop index comes from the button name, e.g. BtnFlowrate2 gives 2 and so a flow rate
		// of 3.
		int num = int.Parse(obj.name.Replace("BtnFlowrate", string.Empty));

		// A tap on the drop matching the current level changes nothing; any other tap sets the
		// level and redraws all five drops.
		if (num != m_newInfo.flowrate-1)
		{
			m_newInfo.flowrate = num + 1;
			for (int i = 0; i < m_flowrateSprites.Length; ++i)
			{
				string btnname = "A.8_Date_Popup_blue_drop_";
				if (i <= num)
					btnname += "1";
				else
					btnname += "2";
				m_flowrateSprites[i].spriteName = btnname;
				m_flowrateSprites[i].GetComponent<UIButton>().normalSprite = btnname;
			}
		}
	}

	private void _ClearFlowrate()
	{
		foreach (var sprite in m_flowrateSprites)
		{
			sprite.spriteName = "A.8_Date_Popup_blue_drop_2";
			sprite.GetComponent<UIButton>().normalSprite = "A.8_Date_Popup_blue_drop_2";
		}
		m_newInfo.flowrate = 0;
	}

	/// <summary>
	/// Mood buttons act as a single-choice toggle: tapping the selected mood clears it to -1, and
	/// tapping another moves the enlargement to it.
	/// </summary>
	private void _OnSelectMood(GameObject obj)
	{
		m_newInfo.mood = int.Parse(obj.name.Replace("BtnMood", string.Empty));
		if (m_oldSelectMood == -1)
		{
			m_moods[m_newInfo.mood].width = (int)m_moodSize.width;
			m_moods[m_newInfo.mood].height = (int)m_moodSize.height;
			m_oldSelectMood = m_newInfo.mood;
		}
		else if (m_oldSelectMood == m_newInfo.mood)
		{
			m_moods[m_newInfo.mood].width = (int)m_moodSize.x;
			m_moods[m_newInfo.mood].height = (int)m_moodSize.y;
			m_oldSelectMood = m_newInfo.mood = -1;
		}
		else if (m_oldSelectMood != m_newInfo.mood)
		{
			m_moods[m_newInfo.mood].width = (int)m_moodSize.width;
			m_moods[m_newInfo.mood].height = (int)m_moodSize.height;
			m_moods[m_oldSelectMood].width = (int)m_moodSize.x;
			m_moods[m_oldSelectMood].height = (int)m_moodSize.y;
			m_oldSelectMood = m_newInfo.mood;
		}
	}

	private void _OnClose(GameObject obj)
	{
		m_main.Pause(false);
		gameObject.SetActive(false);
	}

	private void _OnConfirm(GameObject obj)
	{
		// Inputs are parsed only here; weight is clamped to m_max[0]..m_max[1] and temperature to
		// m_max[2]..m_max[3], e.g. a typed weight of 90 is saved as 78, and an empty field stores
		// zero.
		if (m_weight.text != string.Empty)
		{
			m_newInfo.weight = float.Parse(m_weight.text);
			if (m_newInfo.weight > m_max[1])
				m_newInfo.weight = m_max[1];
			else if (m_newInfo.weight < m_max[0])
				m_newInfo.weight = m_max[0];
		}
		else
			m_newInfo.weight = 0;
		if (m_temperature.text != string.Empty)
		{
			m_newInfo.temperature = float.Parse(m_temperature.text);
			if (m_newInfo.temperature > m_max[3])
				m_newInfo.temperature = m_max[3];
			else if (m_newInfo.temperature < m_max[2])
				m_newInfo.temperature = m_max[2];
		}
		else
			m_newInfo.temperature = 0;

		// The body record is saved before the period checks, so it persists even when
		// _UpdatePeriod rejects the marker change and confirm returns early.
		DataBaseHandler.Instance().UpdateBodyInfo(CommonFunc.DateTimeToInt(m_dateTime), m_newInfo);

		// Flow rate is not compared here, so an edit to flow rate alone triggers no day-cell
		// refresh.
		bool bodyInfoUpdated = (m_oldInfo.temperature != m_newInfo.temperature || m_oldInfo.weight != m_newInfo.weight || m_oldInfo.mood != m_newInfo.mood);
		bool physiologyUpdated = (m_oldStatus != m_newStatus);

		if (bodyInfoUpdated)
		{
			foreach (CalendarObject calendarObj in m_main.calendarObjects)
			{
				// Only the first page showing this month is refreshed; the day key is built
				// without zero padding, e.g. month 3 and day 7 give "-3-7".
				if (calendarObj.Month == m_dateTime.Month)
				{
					calendarObj.UpdateDayInfo(m_newInfo, m_dateTime.Year.ToString() + "-" + m_dateTime.Month.ToString() + "-" + m_dateTime.Day.ToString());
					break;
				}
			}
		}
		if (physiologyUpdated)
		{
			// On rejection the popup stays open and paused; _MessageBox has already rolled the
			// heart buttons back.
			if (!_UpdatePeriod())
				return;

			_UpdatePeriodAndDuration();
			m_calendarPeriodInfo.Calc();
		}

		m_main.Pause(false);
		gameObject.SetActive(false);
		m_callback();

		LogEvent("Calendar", "Tap Button", "Update Period Info", 1);
	}

	/// <summary>
	/// Applies the transition from m_oldStatus to m_newStatus to the stored periods and returns
	/// false after showing a message when the result would break the length limits. Periods are
	/// keyed by begin date, so moving a begin deletes the entry and re-adds it under the new key.
	/// </summary>
	private bool _UpdatePeriod()
	{
		int date = CommonFunc.DateTimeToInt(m_dateTime);
		// These limits are 2 and 9 days, since dates in this method step by 86400 per day.
		int limit_min = 86400 * 2; // 天數
		int limit_max = 86400 * 9; // 天數
		Database.PeriodInfo maxPeriod = null;
		Database.PeriodInfo beforePeriod = null;
		Database.PeriodInfo afterPeriod = null;
		Dictionary<int, Database.PeriodInfo> periodMap = DataBaseHandler.Instance().PeriodInfoMap;
		// One pass finds the closest period beginning before the date and the closest one
		// beginning after it.
		foreach (KeyValuePair<int, Database.PeriodInfo> kvp in periodMap)
		{
			if (maxPeriod == null)
				maxPeriod = kvp.Value;
			else if (kvp.Key > maxPeriod.begin_date)
				maxPeriod = kvp.Value;
			if (kvp.Value.begin_date < date)
			{
				if (beforePeriod == null)
					beforePeriod = kvp.Value;
				else if (beforePeriod != null && beforePeriod.begin_date < kvp.Key)
					beforePeriod = kvp.Value;
			}
			else if (kvp.Value.begin_date > date)
			{
				if (afterPeriod == null)
					afterPeriod = kvp.Value;
				else if (afterPeriod != null && afterPeriod.begin_date > kvp.Key)
					afterPeriod = kvp.Value;
			}
		}

		// Removing a begin marker moves that period's start one day later, allowed only while the
		// period is longer than two days.
		if (m_newStatus == -1 && m_oldStatus == 0) // handle delete period begin date
		{
			Database.PeriodInfo periodInfo = DataBaseHandler.Instance().GetPeriodInfo(date);
			if (periodInfo != null)
			{
				if (periodInfo.end_date - periodInfo.begin_date > limit_min)
				{
					DataBaseHandler.Instance().DeletePeriodInfo(periodInfo.begin_date);
					DataBaseHandler.Instance().UpdatePeriodInfo(periodInfo.begin_date + 86400, periodInfo.end_date);
				}
				else
				{
					_MessageBox(CalendarMsg.DAY_LIMIT);
					return false;
				}
			}
			else
			{
				Debug.LogError("DatePopup logic error. 1");
			}

		}
		else if (m_newStatus == -1 && m_oldStatus == 1) // handle delete period end date
		{
			bool none = false;
			foreach (KeyValuePair<int, Database.PeriodInfo> kvp in periodMap)
			{
				if (kvp.Value.end_date == date)
				{
					none = true;
					if (kvp.Value.end_date - kvp.Value.begin_date > limit_min)
						DataBaseHandler.Instance().UpdatePeriodInfo(kvp.Value.begin_date, kvp.Value.end_date - 86400);
					else
					{
						_MessageBox(CalendarMsg.DAY_LIMIT);
						return false;
					}
					break;
				}
			}
			if (!none)
				Debug.LogError("DatePopup logic error. 2");
		}
		else if (m_newStatus == 0 && m_oldStatus == -1) // handle new period
		{
			bool none = false;
			foreach (KeyValuePair<int, Database.PeriodInfo> kvp in periodMap)
			{
				if (date > kvp.Value.begin_date && date < kvp.Value.end_date)
				{
					none = true;
					if (kvp.Value.end_date - date >= limit_min)
					{
						DataBaseHandler.Instance().DeletePeriodInfo(kvp.Value.begin_date);
						DataBaseHandler.Instance().UpdatePeriodInfo(date, kvp.Value.end_date);
					}
					else
					{
						_MessageBox(CalendarMsg.DAY_LIMIT);
						return false;
					}
					break;
				}
			}
			if (!none)
			{
				if (afterPeriod != null)
				{
					// Example: for date D and a later period ending at D + 5*86400 the span is 5
					// days, within range, so that period is re-keyed to start at D.
					if (afterPeriod.end_date-date >= limit_min && afterPeriod.end_date-date <= limit_max)
					{
						DataBaseHandler.Instance().DeletePeriodInfo(afterPeriod.begin_date);
						DataBaseHandler.Instance().UpdatePeriodInfo(date, afterPeriod.end_date);
					}
					else
					{
						_MessageBox(CalendarMsg.NEW_PERIOD_HINT);
						return false;
					}
				}
				else // no later period, create a new one
				{
					// With no later period, the new one lasts the stored average_duration, in seconds.
					DataBaseHandler.Instance().UpdatePeriodInfo(date, date + DataBaseHandler.Instance().GetBaseInfo("average_duration").value);
				}
			}
		}
		else if (m_newStatus == 0 && m_oldStatus == 1)
		{
			_MessageBox(CalendarMsg.MISS_START);
			return false;
		}
		else if (m_newStatus == 1 && m_oldStatus == -1) // handle end date
		{
			bool none = false;
			foreach (KeyValuePair<int, Database.PeriodInfo> kvp in periodMap)
			{
				if (date > kvp.Value.begin_date && date < kvp.Value.end_date)
				{
					none = true;
					if (date - kvp.Value.begin_date >= limit_min)
					{
						DataBaseHandler.Instance().UpdatePeriodInfo(kvp.Value.begin_date, date);
					}
					else
					{
						_MessageBox(CalendarMsg.DAY_LIMIT);
						return false;
					}
					break;
				}
			}
			if (!none)
			{
				if (beforePeriod != null)
				{
					if (date - beforePeriod.begin_date >= limit_min)
					{
						if (date - beforePeriod.begin_date <= limit_max)
						{
							DataBaseHandler.Instance().UpdatePeriodInfo(beforePeriod.begin_date, date);
						}
						else
						{
							_MessageBox(CalendarMsg.DAY_LIMIT);
							return false;
						}
					}
					else
					{
						_MessageBox(CalendarMsg.DAY_LIMIT);
						return false;
					}
				}
				else // no old period
				{
					_MessageBox(CalendarMsg.MISS_START);
					return false;
				}
			}
		}
		else if (m_newStatus == 1 && m_oldStatus == 0)
		{
			_MessageBox(CalendarMsg.MISS_START);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Takes the period with the latest begin date and stores its length as average_duration; when
	/// there are at least two periods, the gap between the last two begins is stored as
	/// average_period.
	/// </summary>
	private void _UpdatePeriodAndDuration()
	{
		List<int> dateSort = new List<int>();
		Dictionary<int, Database.PeriodInfo> periodMap = DataBaseHandler.Instance().PeriodInfoMap;
		foreach (KeyValuePair<int, Database.PeriodInfo> kvp in periodMap)
		{
			dateSort.Add(kvp.Key);
		}
		dateSort.Sort();

		// Needs at least one stored period, because the last element of dateSort is read.
		Database.PeriodInfo current = DataBaseHandler.Instance().GetPeriodInfo(dateSort[dateSort.Count - 1]);
		DataBaseHandler.Instance().UpdateBaseInfo("average_duration", current.end_date - current.begin_date, string.Empty);
		if (dateSort.Count >= 2)
		{
			Database.PeriodInfo prev = DataBaseHandler.Instance().GetPeriodInfo(dateSort[dateSort.Count - 2]);
			DataBaseHandler.Instance().UpdateBaseInfo("average_period", current.begin_date - prev.begin_date, string.Empty);
		}
	}

	/// <summary>
	/// Shows the message and rolls the marker buttons back to the loaded state; _PrepareUI also
	/// redraws weight, temperature, flow and mood from m_newInfo.
	/// </summary>
	private void _MessageBox(int id)
	{
		messageBox.Show(id);
		m_newStatus = m_oldStatus;
		_PrepareUI();
	}

	private void _OnChart(GameObject obj)
	{
		m_chart.Show(m_dateTime.Year, m_dateTime.Month);
	}
}
