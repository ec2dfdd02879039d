/*
 * Predicts the next three periods from the latest recorded one, using the stored average cycle
 * length and duration, and builds a window before each predicted start. Calc clears and rebuilds
 * both maps, and CalendarObject and CalendarTodayTips read them through the two properties. _Check
 * then stores any prediction that today has reached as a real period and runs Calc again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CalendarPeriodInfo : MonoBehaviour 
{
	private Dictionary<int, Database.PeriodInfo> m_futurePeriods = new Dictionary<int, Database.PeriodInfo>();
	private Dictionary<int, Database.PeriodInfo> m_pregnancyPeriods = new Dictionary<int, Database.PeriodInfo>();

	public Dictionary<int, Database.PeriodInfo> FuturePeriods { get { return m_futurePeriods; } }
	public Dictionary<int, Database.PeriodInfo> PregnancyPeriods { get { return m_pregnancyPeriods; } }

	public void Calc()
	{
		m_futurePeriods.Clear ();
		m_pregnancyPeriods.Clear ();

		Database.PeriodInfo curPeriod = null;
		Dictionary<int, Database.PeriodInfo> periods = DataBaseHandler.Instance().PeriodInfoMap;
		
		// Moves to each entry whose key is not below the current pick's begin_date, so with begin
		// dates as keys it ends on the latest period.
		foreach (KeyValuePair<int, Database.PeriodInfo> pair in periods) 
		{
			if (curPeriod == null)
				curPeriod = pair.Value;
			else if (curPeriod != null && curPeriod.begin_date <= pair.Key)
				curPeriod = pair.Value;
		}

		DataBaseHandler.Instance ().InIt ();

		int period = DataBaseHandler.Instance ().GetBaseInfo ("average_period").value;
		int duration = DataBaseHandler.Instance ().GetBaseInfo ("average_duration").value;

		if (curPeriod == null) 
        {
			Debug.LogError ("Data is empty.");
			return;
		}

		int beginDate = 0;
		int endDate = 0;
		int curLastDate = curPeriod.begin_date;

		// Example with a 28-day cycle: a last start B gives predicted starts B+28d, B+56d and
		// B+84d, each ending duration later.
		for (int i=0; i<3; ++i) 
        {
			beginDate = curLastDate + period;
			endDate = beginDate + duration;
			curLastDate = beginDate;
			
			Database.PeriodInfo info = new Database.PeriodInfo();
			info.begin_date = beginDate;
			info.end_date = endDate;

			m_futurePeriods.Add(beginDate, info);

			// Each window runs from 19 days to 10 days before the predicted start, i.e. 14 days
			// back, then 5 days earlier and 4 days later.
			int periodPregnancyBegin = beginDate - 14*24*60*60;
			Database.PeriodInfo pregInfo = new Database.PeriodInfo();

            pregInfo.begin_date = periodPregnancyBegin - 5*24*60*60;

            pregInfo.end_date = periodPregnancyBegin + 4 * 24 * 60 * 60;

			m_pregnancyPeriods.Add (pregInfo.begin_date, pregInfo);
		}

		_Check ();
	}

	private void _Check()
	{
		int date = CommonFunc.DateTimeToInt (DateTime.Today);

		foreach (KeyValuePair<int, Database.PeriodInfo> pair in m_futurePeriods) 
		{
			// A predicted start that is on or before today is written into the database as a
			// period, and Calc is rebuilt from that new latest entry.
			if (date >= pair.Key) {
				DataBaseHandler.Instance().UpdatePeriodInfo(pair.Value.begin_date, pair.Value.end_date);
				Calc();
				return;
			}
		}
	}

	private void _Test()
	{
		List<DateTime> datetimes = new List<DateTime> ();
		
		foreach (KeyValuePair<int, Database.PeriodInfo> pair in m_futurePeriods) 
		{
			datetimes.Add(CommonFunc.GetDateTime(pair.Key.ToString()));
		}
		
		foreach (KeyValuePair<int, Database.PeriodInfo> pair in m_pregnancyPeriods) 
		{
			datetimes.Add(CommonFunc.GetDateTime(pair.Key.ToString()));
		}
	}
}
