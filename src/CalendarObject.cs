/*
 * Lays out a grid of day cells sized to the screen and fills it with one month, plus the trailing
 * days of the month before and the leading days of the month after, then marks each cell from
 * stored body data and period ranges. Awake must run before Set: it sizes the panel with
 * _Adaptive, positions every CalendarDay child and wires its click handler. Set works out the
 * month's start weekday and lengths into m_date. _UpdateUIDate then gives each cell its date int
 * and renames its GameObject "year-month-day", and _LoadDayInfo, UpdateDayInfo and _OnClick later
 * find or parse cells by that name. UpdatePeriodData clears the bars and redraws them from three
 * period maps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CalendarObject : MonoBehaviour {
	/// <summary>
	/// Per-cell handles: date is the cell's day as produced by CommonFunc.DateTimeToInt, and the
	/// sprites are the child markers that are switched on and off.
	/// </summary>
	private class DayInfo
	{
		public int date;
		public UILabel label;
		public UISprite heart;
		public UISprite blueDot;
		public UISprite colorbar;
		public UISprite rabbit;
		public UISprite tips;
		public GameObject obj;
	}

	private class Date
	{
		/// <summary>
		/// Filled by Set and read by _UpdateUIDate to number the leading cells, the trailing cells
		/// and the cells of the month itself.
		/// </summary>
		public int prevDaysInMonth;
		public int daysInMonth;
		public int monthStartSquare;
		public int month;
		public int year;
	}
	
	private int m_rows = 6;
	private int m_lines = 7;
	/// <summary>
	/// Non-leap month lengths indexed by month-1; Set adds the leap day for February.
	/// </summary>
	private int[] m_daysInMonths = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
	
	private Vector2 m_size = Vector2.zero;
	private UISprite m_redFrame;
	private List<DayInfo> m_days = new List<DayInfo>();
	private Date m_date = new Date();
	private CalendarMain m_main;
	private CalendarPeriodInfo m_calendarPeriodInfo;

	public CalendarDatePopup datePopup;
	public int Month { get { return m_date.month; } }
	public int Year { get { return m_date.year; } }
	
	private void Awake()
	{
		_Adaptive();
		
		int index = 0;
		// Columns come from m_lines (7) and rows from m_rows (6); for example, a 750x643 panel
		// gives cells of 107x107.
		int width = (int)(m_size.x / m_lines);
		int height = (int)(m_size.y / m_rows);
		float xLTFirst = -m_size.x / 2;
		float yLTFirst = m_size.y / 2;
		
		m_main = transform.parent.GetComponent<CalendarMain>();
		m_calendarPeriodInfo = GameObject.Find("MainPanel").GetComponent<CalendarPeriodInfo>();

		for (int i=0; i<transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			
			if (child.gameObject.name == "RedFrame")
			{
				m_redFrame = child.GetComponent<UISprite>();
                m_redFrame.width = width + 4;
                m_redFrame.height = height + 4;
			}
			else if (child.gameObject.name == "CalendarDay")
			{
				// The position comes from the child's sibling index i: column i % 7, row i / 7,
				// shifted by half a cell so the cell is centred from the panel's top-left corner.
				float xPosition = xLTFirst + (i % m_lines) * width + width * 0.5f;
				float yPosition = yLTFirst - (i / m_lines) * height - height * 0.5f;
				
				DayInfo info = new DayInfo();
				info.obj = child.gameObject;
				// Captured before the resize so the ratio of old to new width can be applied to
				// the cell's children through _ChildrenAdaptive.
				float scale = info.obj.GetComponent<UISprite>().width;
				info.obj.GetComponent<UISprite>().width = width;
                info.obj.GetComponent<UISprite>().height = height;
				info.obj.transform.localPosition = new Vector3(xPosition, yPosition);
				info.label = child.FindChild("Label").GetComponent<UILabel>();
				info.tips = child.FindChild("Tips").GetComponent<UISprite>();
				info.rabbit = child.FindChild("Rabbit").GetComponent<UISprite>();
				info.colorbar = child.FindChild("ColorBar").GetComponent<UISprite>();
				info.heart = child.FindChild("Heart").GetComponent<UISprite>();
				info.blueDot = child.FindChild("BlueDot").GetComponent<UISprite>();
				_ChildrenAdaptive(scale/width, new UIWidget[]{info.label, info.tips, info.rabbit, 
					info.colorbar, info.heart, info.blueDot});
				m_days.Add(info);
				UIEventListener.Get(m_days[index].obj).onClick = _OnClick;
				++index;
			}
		}
	}

	public void Set(int month, int year)
	{
		m_date.month = month;
		m_date.year = year;
		
		DateTime datetime = new DateTime(m_date.year, m_date.month, 1);
		// DayOfWeek runs from Sunday = 0 to Saturday = 6, so this is the number of leading cells
		// before day 1 (0 is turned into 7 later).
		m_date.monthStartSquare = (int)datetime.DayOfWeek;
		// The month must be 1 to 12, or the table index throws.
		m_date.daysInMonth = m_daysInMonths[m_date.month-1];
		
		if (DateTime.IsLeapYear(year) && m_date.month == 2)
		{
			m_date.daysInMonth++;
		}
		
		// Example: Set(3, 2024) gives start square 5 (a Friday), 31 days, and February 2024 as the
		// previous month with 28 + 1 = 29 days.
		int prevMonth = m_date.month - 1;
		int prevYear = m_date.year;
		
		if (prevMonth < 1)
		{
			prevMonth = 12;
			prevYear--;
		}
		
		m_date.prevDaysInMonth = m_daysInMonths[prevMonth-1];
		
		if (DateTime.IsLeapYear(prevYear) && prevMonth == 2)
		{
			m_date.prevDaysInMonth++;
		}
		
		_UpdateUIDate();	
		_LoadDayInfo();
		
		// Runs after _UpdateUIDate because _UpdatePeriodUI reads the cell dates written there.
		UpdatePeriodData();
	}
	
	public void AdvanceByMonths(int delta)
	{
		// Going through DateTime.AddMonths handles year rollover, e.g. December 2024 + 1 becomes
		// January 2025.
		DateTime datetime = new DateTime(m_date.year, m_date.month, 1);
		DateTime datetimeNew = datetime.AddMonths(delta);
		Set(datetimeNew.Month, datetimeNew.Year);
	}

	public void UpdateDayInfo(Database.BodyInfo bi, string date)
	{
		foreach (DayInfo info in m_days)
		{
			// Matches the "year-month-day" name given by _UpdateUIDate, so the date string must
			// use that unpadded format.
			if (info.obj.name == date)
			{
				_UpdateDayUI(info, bi);
				break;
			}
		}
	}
	
	public void UpdatePeriodData()
	{
		// _UpdatePeriodUI only ever switches markers on, so everything is hidden first.
		for (int i=0; i<m_days.Count; ++i)
		{
			m_days[i].colorbar.gameObject.SetActive(false);
			m_days[i].heart.gameObject.SetActive(false);
			m_days[i].blueDot.gameObject.SetActive(false);
		}
		
		_UpdatePeriodUI(DataBaseHandler.Instance().PeriodInfoMap, true);
		_UpdatePeriodUI(m_calendarPeriodInfo.FuturePeriods, true);
		// The pregnancy map is drawn last, so where a day falls in both kinds of range, its bar
		// ends up cyan.
		_UpdatePeriodUI(m_calendarPeriodInfo.PregnancyPeriods, false);
	}
	
	private void _UpdatePeriodUI(Dictionary<int, Database.PeriodInfo> map, bool isPink)
	{
		// The first and last cells bound the visible range; this relies on _UpdateUIDate having
		// filled the cells in ascending date order.
		int beginDate = m_days[0].date;
		int endDate = m_days[m_days.Count-1].date;

		foreach (KeyValuePair<int, Database.PeriodInfo> pair in map)
		{
			if (pair.Value.begin_date >= beginDate || pair.Value.end_date <= endDate)
			{
				foreach (DayInfo info in m_days)
				{
					if (info.date < beginDate || info.date > endDate)
						continue;
					
					// A pink range's first day gets the bar and the heart, and its later days up
					// to end_date get only the bar.
					if (isPink && info.date == pair.Value.begin_date)
					{
						info.colorbar.spriteName = "A.5_Calender_pink_label@3x";
						info.colorbar.gameObject.SetActive(true);
						info.heart.gameObject.SetActive(true);
					}
					else if (isPink && info.date > pair.Value.begin_date && info.date <= pair.Value.end_date)
					{
						info.colorbar.spriteName = "A.5_Calender_pink_label@3x";
						info.colorbar.gameObject.SetActive(true);
					}
					else if (!isPink && info.date >= pair.Value.begin_date && info.date <= pair.Value.end_date)
					{
						// 5*24*60*60 is five days counted in the same units as the cell dates, so
						// the blue dot marks the sixth day of the range.
						if (info.date == (pair.Value.begin_date + 5*24*60*60)) {
							info.blueDot.gameObject.SetActive(true);
						}
						info.colorbar.spriteName = "A.5_Calender_cyan_label@3x";
						info.colorbar.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	private void _LoadDayInfo()
	{
		foreach (DayInfo info in m_days)
		{
			info.tips.gameObject.SetActive(false);
			info.rabbit.gameObject.SetActive(false);

			// Rebuilds the date from the cell name, e.g. "2024-2-25", so this must run after
			// _UpdateUIDate has renamed the cells.
			string[] infoName = info.obj.name.Split('-');
			int day = CommonFunc.DateTimeToInt(new DateTime(int.Parse(infoName[0]), int.Parse(infoName[1]), int.Parse(infoName[2])));
			Database.BodyInfo bi = DataBaseHandler.Instance().GetBodyInfo(day);
			
			// With no stored record the cell keeps the hidden tips and rabbit set at the top of
			// the loop.
			if (bi != null)
			{
				_UpdateDayUI(info, bi);
			}
		}
	}
	
	private void _UpdateDayUI(DayInfo info, Database.BodyInfo bi)
	{
		// The tips marker shows when either weight or temperature is non-zero.
		if (bi.weight != 0 || bi.temperature != 0)
		{
			info.tips.gameObject.SetActive(true);
		}
		else
        {
            info.tips.gameObject.SetActive(false);
		}

		// A mood of -1 means none is set; otherwise the sprite index is mood+1, so mood 0 uses
		// "A.8_Date_Popup_rabbit1".
		if (bi.mood != -1)
		{
            info.rabbit.gameObject.SetActive(true);
            info.rabbit.spriteName = "A.8_Date_Popup_rabbit" + (bi.mood+1).ToString();
		}
		else
            info.rabbit.gameObject.SetActive(false);
	}
	
	private void _Adaptive()
	{
		Vector2 rootSize = ScreenAdaptive.GetRootSize();
		UISprite top = transform.parent.FindChild("TopBar").GetComponent<UISprite>();
		UISprite bottom = transform.parent.FindChild("BottomBar").GetComponent<UISprite>();
		UISprite calendar = GetComponent<UISprite>();

		calendar.width = Mathf.CeilToInt(rootSize.x);
        // The height is six sevenths of the width, so a 7x6 grid gets square cells; for example,
        // width 750 gives height ceil(642.86) = 643.
        calendar.height = Mathf.CeilToInt(rootSize.x / 7f * 6f);
        m_size = new Vector2(calendar.width, calendar.height);

		// The vertical space left over is split between the two bars; e.g. a 1334 high root with
		// bars of 128 and 100 and a 643 calendar gives 463, and (int)delta/2 adds 231 to each.
		float delta = rootSize.y - top.height - bottom.height - calendar.height;

		top.width = (int)rootSize.x;
		top.height += (int)delta/2;
        top.transform.localPosition = new Vector2(0, rootSize.y * 0.5f - top.height * 0.5f);

		bottom.width = (int)rootSize.x;
		bottom.height += (int)delta/2;
        bottom.transform.localPosition = new Vector2(0, -rootSize.y * 0.5f + bottom.height * 0.5f);

		Vector3 position = transform.localPosition;
        // Places the calendar directly below the resized top bar.
        position.y = rootSize.y * 0.5f - top.height - calendar.height * 0.5f;
		transform.localPosition = position;
	}
	
	private void _ChildrenAdaptive(float scale, UIWidget[] widgets)
	{
		foreach (UIWidget widget in widgets)
		{
			widget.transform.localScale = new Vector2(scale, scale);
		}
	}

	private void _UpdateUIDate()
	{
        // The grey tint for days outside the shown month.
        float grey = 0.72156864f;
        int today = CommonFunc.DateTimeToInt(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
		Color color = new Color(grey, grey, grey);
		m_redFrame.gameObject.SetActive(false);
		
		for (int i=0; i<m_days.Count; ++i)
		{
			m_days[i].tips.gameObject.SetActive(false);
			m_days[i].rabbit.gameObject.SetActive(false);
		}
		
		for (int i=0; i<m_days.Count; ++i) {
			int date = 0;
			int month = m_date.month;
			int year = m_date.year;
			int monthStartSquare = m_date.monthStartSquare;
			Color fontColor = new Color(0, 0, 0);
			
			// A month starting on Sunday is given a full leading week from the previous month
			// instead of none.
			if (monthStartSquare == 0) {
				monthStartSquare = 7;
			}
			
			if (i < monthStartSquare) {
				month--;
				if (month < 1) {
					month = 12;
					year--;
				}
				fontColor = color;
				// Example with start 5 and a 29-day previous month: i = 0 gives 29-5+0+1 = 25 and
				// i = 4 gives 29.
				date = m_date.prevDaysInMonth - monthStartSquare + i + 1;
			} else if (i >= monthStartSquare && i < monthStartSquare + m_date.daysInMonth) {
				// Continuing the example, i = 5 gives day 1 and i = 35 gives 31 in a 31-day month.
				date = i - monthStartSquare + 1;
			} else if (i >= monthStartSquare + m_date.daysInMonth) {
				month++;
				if (month > 12) {
					month = 1;
					year++;
				}
				fontColor = color;
				// Continuing the example, i = 36 gives 36-5-31+1 = 1 of the next month, with
				// December rolling over to January of the next year.
				date = i - monthStartSquare - m_date.daysInMonth + 1;
			}
			
			m_days[i].date = CommonFunc.DateTimeToInt(new DateTime(year, month, date));
			
			m_days[i].label.text = date.ToString();
            m_days[i].label.gradientTop = fontColor;
            m_days[i].label.gradientBottom = fontColor;

			// Month and day are not zero-padded, e.g. "2024-2-25"; _OnClick and _LoadDayInfo split
			// on '-' and parse this name.
			m_days[i].obj.name = year.ToString() + "-" + month.ToString() + "-" + date.ToString();

			// Only a cell whose date equals today gets the red frame, which was hidden at the top
			// of the method, so it disappears when today is not on this page.
			if (today == m_days[i].date)
			{
				m_redFrame.gameObject.SetActive(true);
				m_redFrame.transform.localPosition = m_days[i].obj.transform.localPosition;
			}
		}
	}

	private void _OnClick(GameObject obj)
	{
		string[] date = obj.name.Split('-');
		int year = int.Parse(date[0]);
		int month = int.Parse(date[1]);
		int day = int.Parse(date[2]);
		int today = CommonFunc.DateTimeToInt(DateTime.Now);
		int selDay = CommonFunc.DateTimeToInt(new DateTime(year, month, day));

		// Days after today do not open the popup.
		if (selDay > today)
			return;

		// When the popup reports a change, _OnDataChanged hands control to CalendarMain so it can
		// refresh the period data.
		datePopup.Show (year, month, day, _OnDataChanged);
	}

	private void _OnDataChanged()
	{
		m_main.NotifyUpdatePeriodData();
	}
}
