/*
 * A first-run setup screen that collects a name, the start and end dates of a recent period and a
 * cycle length, checks them, writes them to the database and then steps through the tutorial
 * pages. The dates default to the last seven days. m_selectButton tells the single DateSelecter
 * callback whether the begin date or the end date is being edited, so it must be set before Show
 * is called.
 */
using UnityEngine;
using System;

public class CalendarTutorial : ScreenBase 
{
	private UILabel[] m_dateLabel = new UILabel[2];
	private DateTime[] m_date = new DateTime[2];
	private int m_selectButton = -1;

	public MessageBox messageBox;
	public DateSelecter dateSelecter;
	public GameObject[] Tutorial;
	private int m_tutorialPage = 0;

	public override void _Start()
	{
		base._Start ();

		// The database is only initialised here when this is the first screen loaded.
		if (ScreenBase.screensLoaded == 1) 
		{
			DataBaseHandler.Instance().InIt();
		}

		m_date[1] = DateTime.Now;
		m_date[0] = m_date[1].AddDays(-7);
		
		GameObject beginDate = GameObject.Find("BtnBeginDate");
		
		m_dateLabel[0] = beginDate.GetComponent<UILabel>();
		
		UIEventListener.Get(beginDate).onClick = _OnSelectBeginDate;
		
		GameObject endDate = GameObject.Find("BtnEndDate");
		
		m_dateLabel[1] = endDate.GetComponent<UILabel>();
		
		UIEventListener.Get(endDate).onClick = _OnSelectEndDate;
		
		UIEventListener.Get(GameObject.Find("BtnBack")).onClick = _OnBtnBack;
		UIEventListener.Get(GameObject.Find("BtnRecord")).onClick = _OnBtnRecord;
        UIEventListener.Get(GameObject.Find("BtnAR")).onClick = _OnBtnAR;
        
        LogScreen("Calendar_Input");

	}

	private void _OnSelectBeginDate(GameObject obj)
	{
		m_selectButton = 0;
		dateSelecter.Show (m_date [0].Year, m_date [0].Month, m_date [0].Day, _OnDateSelecterCallback);
	}

	private void _OnSelectEndDate(GameObject obj)
	{
		m_selectButton = 1;
		dateSelecter.Show (m_date [1].Year, m_date [1].Month, m_date [1].Day, _OnDateSelecterCallback);
	}
	
	private void _OnDateSelecterCallback(DateTime dateTime)
	{
		m_date [m_selectButton] = dateTime;
		// Writes to the slot chosen by the last begin or end button press.
		m_dateLabel [m_selectButton].text = dateTime.Month + "/" + dateTime.Day;
	}
	
	private void _OnBtnBack(GameObject obj)
	{
		Application.LoadLevel("HomePage_Main");
	}

	private void _OnBtnRecord(GameObject obj)
	{
		string name = GameObject.Find ("Input_Name").GetComponentInChildren<UILabel> ().text;

		if (name == string.Empty) 
		{
			messageBox.Show(2);
			return;
		}
		
		if (m_dateLabel [0].text == string.Empty || m_dateLabel [1].text == string.Empty) 
		{
			messageBox.Show(4);
			return;
		}
		
		string strPeriodLength = GameObject.Find ("Input_Period").GetComponentInChildren<UILabel> ().text;
		
		if (strPeriodLength == string.Empty) 
		{
			messageBox.Show(3);
			return;
		}

		int period = int.Parse (strPeriodLength);
		
		// The cycle length must be 26 to 35 days inclusive.
		if (period < 26 || period > 35) 
		{
			messageBox.Show(8);
			return;
		}
		
		if (CommonFunc.DateTimeToInt(m_date[1]) < CommonFunc.DateTimeToInt(m_date[0])) 
		{
			messageBox.Show(1);
			return;
		}
		
		// Within one year the span must be 3 to 10 days by DayOfYear; across a year boundary only
		// the 14-day upper limit applies, e.g. Dec 28 to Jan 3 is 6 days and passes.
		if (m_date [0].Year == m_date [1].Year) 
		{
			if (m_date [1].DayOfYear - m_date [0].DayOfYear > 10) 
			{
				messageBox.Show(9);
				return;
			} else if (m_date [1].DayOfYear - m_date [0].DayOfYear < 3)
            {
                messageBox.Show(9);
                return;
            }
		} 
		else 
		{
			// Across a year boundary the span is counted in whole days between the two dates.
			int days = (m_date [1].Date - m_date [0].Date).Days;

			if (days > 14)
            {
                messageBox.Show(5);
				return;
			}
        }

		DataBaseHandler.Instance().UpdateBaseInfo("name", 0, name);
		// The cycle length is stored in seconds, e.g. 28 days is 2,419,200; CalendarPeriodInfo
		// adds it straight to begin dates.
		DataBaseHandler.Instance().UpdateBaseInfo("average_period", period * 24 * 3600, string.Empty);
		// The duration is the difference of the two date ints, so it uses the same units as the
		// period dates.
		DataBaseHandler.Instance().UpdateBaseInfo("average_duration", CommonFunc.DateTimeToInt(m_date[1]) - CommonFunc.DateTimeToInt(m_date[0]), string.Empty);
		DataBaseHandler.Instance().UpdatePeriodInfo(CommonFunc.DateTimeToInt(m_date[0]), CommonFunc.DateTimeToInt(m_date[1]));

		Database.BaseInfo info = DataBaseHandler.Instance().GetBaseInfo("tutorial");
		// Marks the tutorial flag in base info so the setup step is recorded as done.
		CommonFunc.SetBitInInt(ref info.value, 1, 1);
		DataBaseHandler.Instance().UpdateBaseInfo("tutorial", info.value, info.desc);	
		
		// Starts the tutorial bar's slide and swaps this input form for the first tutorial page.
		GameObject.Find ("TutorialBar").GetComponent<CalendarTutorialBar> ().MoveBar (null);
		gameObject.SetActive (false);
		Tutorial[0].SetActive(true);
	}
	
	public void ClickTutorial()
	{
		// Pages 0 to 3 are stepped through, so Tutorial needs at least four entries; a click on
		// the last page loads Calendar_Main.
		if (m_tutorialPage < 3) 
		{
			Tutorial[m_tutorialPage].SetActive(false);
			Tutorial[m_tutorialPage+1].SetActive(true);
			m_tutorialPage++;
		}
		else
			Application.LoadLevel("Calendar_Main");

	}
		
	private void _OnBtnAR(GameObject obj)
	{
         Loading.haveExplain = true;
         Loading.next = Loading.Next.BunnyCam_Main;
         Application.LoadLevel("Loading");
         LogEvent ("FaceTracking", "Tap Button", "FaceTracking_from_PeriodEstimate_Setup", 21);
   }
	
}
