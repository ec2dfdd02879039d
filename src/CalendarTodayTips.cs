/*
 * A full-screen tips panel that slides in from the right and shows an image chosen from where
 * today falls in a recorded period or a pregnancy window; Back slides it out again. The states run
 * Hide, MoveLeft, Show, MoveRight and back to Hide, and _Update moves the panel through _Move
 * until each move is done. MainPanel is hidden only while the panel is fully shown. The background
 * cycles through three textures on staggered InvokeRepeating timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CalendarTodayTips : ScreenBase 
{
    private enum Status { Hide, MoveLeft, Show, MoveRight, }

	private UISprite m_content;
    public Texture[] m_texture;
	private Status m_status;
	private GameObject m_mainPanel;
	private Vector2 m_rootSize = Vector2.zero;
	private DateTime m_today;

	public CalendarPeriodInfo calendarPeriodInfo;

	public void Show()
	{
		// Stays -1 when today is in no recorded period, and the safe tip is then used.
		int deltaDays = -1;
		int fromDate = CommonFunc.DateTimeToInt(m_today);

		// Random.Range with int arguments excludes the upper bound, so the suffix is 1, 2 or 3.
		string spriteName = "A.6_Tips_Safe_" + UnityEngine.Random.Range(1, 4);

		Dictionary<int, Database.PeriodInfo> periods = DataBaseHandler.Instance().PeriodInfoMap;

        foreach (KeyValuePair<int, Database.PeriodInfo> pair in periods)
		{
			if (fromDate >= pair.Value.begin_date && fromDate <= pair.Value.end_date)
			{

				// Gives the 1-based day of the period, e.g. 2 days after the period key gives 3,
				// and the sprite "A.6_Tips3_1" to "A.6_Tips3_3"; the 8th and later days all use 8.
				deltaDays = (fromDate - pair.Key) / (60*60*24) + 1;
				
				if (deltaDays > 7)
				{
					deltaDays = 8;
				}
				
				spriteName = "A.6_Tips" + deltaDays.ToString() + "_" + UnityEngine.Random.Range(1, 4);
				break;
			}
		}

		// Checked after the period loop, so a pregnancy-window tip replaces any period tip.
		Dictionary<int, Database.PeriodInfo> periodInfos = calendarPeriodInfo.PregnancyPeriods;

		foreach (KeyValuePair<int, Database.PeriodInfo> pair in periodInfos)
		{
            if (fromDate >= pair.Value.begin_date && fromDate <= pair.Value.end_date)
            {
                spriteName = "A.6_Tips_Pregnancy_" + UnityEngine.Random.Range(1, 4);
                break;
            }
		}

		m_content.spriteName = spriteName;
		m_status = Status.MoveLeft;
        LogScreen ("Calendar_TodayTips");
	}
    public override void _Start()
    {
        base._Start();
        _Adaptive();
        m_content = transform.FindChild("TipsContent").GetComponent<UISprite>();
        m_mainPanel = GameObject.Find("MainPanel");

        UIEventListener.Get(transform.FindChild("BtnBack").gameObject).onClick = _OnBack;

        m_rootSize = ScreenAdaptive.GetRootSize();
        GetComponent<UITexture>().width = Mathf.CeilToInt(m_rootSize.x);
        GetComponent<UITexture>().height = Mathf.CeilToInt(m_rootSize.y);
        // Starts one screen width to the right, off screen, until Show sets MoveLeft.
        gameObject.transform.localPosition = new Vector2(m_rootSize.x, 0);

        transform.FindChild("Month").GetComponent<UILabel>().text = DateTime.Now.Month.ToString();
        transform.FindChild("Year").GetComponent<UILabel>().text = DateTime.Now.Year.ToString();

        // Captured once here, so Show keeps using this date while the screen stays open.
        m_today = DateTime.Today;
        // With a 1.2s period and offsets 0.3, 0.6 and 0.9, textures 0 and 1 each show for 0.3s and
        // texture 2 for 0.6s; m_texture needs at least three entries.
        InvokeRepeating("GetFirstTex", 0.3F, 1.2F);
        InvokeRepeating("GetSecTex", 0.6F, 1.2F);
        InvokeRepeating("GetThirdTex", 0.9F, 1.2F);
    }

    private void GetFirstTex()
    {
        gameObject.GetComponent<UITexture>().mainTexture = m_texture[0];

    }
    private void GetSecTex()
    {

        gameObject.GetComponent<UITexture>().mainTexture = m_texture[1];

    }
    private void GetThirdTex()
    {
           gameObject.GetComponent<UITexture>().mainTexture = m_texture[2];

    }

	public override void _Update()
	{
        base._Update();

		// At 5000 units per second, a 750 wide root is crossed in about 0.15s.
		float speed = 5000f;

		switch (m_status)
		{
            case Status.MoveLeft:
				_Move(-speed * Time.deltaTime);
				break;
			case Status.MoveRight:
				_Move(speed * Time.deltaTime);
				break;
    	}
	}
	
	// Private Functions
	private void _Adaptive()
	{
		Vector2 rootSize = ScreenAdaptive.GetRootSize();
		UITexture texture = GetComponent<UITexture>();
        texture.width = ((int)rootSize.x);
        texture.height = (int)rootSize.y;

        Vector3 position = transform.localPosition;
        position.x = rootSize.x;
        transform.localPosition = position;
	}
	
	private void _Move(float distance)
	{
		Vector3 position = gameObject.transform.localPosition;

        position.x += distance;

		gameObject.transform.localPosition = position;

        if (m_status == Status.MoveLeft)
        {
            // Overshoot is snapped to the end position; only once the panel fully covers the
            // screen is MainPanel hidden.
            if (gameObject.transform.localPosition.x <= 0)
            {
                gameObject.transform.localPosition = Vector3.zero;
                m_status = Status.Show;
                m_mainPanel.SetActive(false);
            }
        }
        else if (m_status == Status.MoveRight)
        {
            if (gameObject.transform.localPosition.x >= m_rootSize.x)
            {
                gameObject.transform.localPosition = new Vector2(m_rootSize.x, 0);
                m_status = Status.Hide;
            }

        }
	}

	private void _OnBack(GameObject obj)
	{
		// Ignored while the panel is moving or hidden; MainPanel comes back at the start of the
		// slide-out so it is visible behind the panel.
		if (m_status == Status.Show)
        {
			m_status = Status.MoveRight;
            m_mainPanel.SetActive(true);
        }
   }
}
