/*
 * Runs a full-screen chart that slides up over the main panel, lets the user drag two month panels
 * sideways with no end, and slides back down when the back button is pressed. _Start wires up the
 * labels and panels and sizes everything once through _CalcContentHeight, which parks the screen
 * one root height below its rest position. Show fills the two panels and sets MoveUp; _Update then
 * calls _Move every frame until it clamps and switches to Show, where mouse drags feed _Scroll.
 * _Scroll recycles a panel that runs too far to one side, _CheckDistance re-spaces the pair, and
 * _ApplyPos moves both panels and refreshes the month and year labels.
 */
using UnityEngine;

public class CalendarChart : ScreenBase
{
    /// <summary>
    /// Hide and Show are resting states and _Update animates MoveUp and MoveDown; drags are read
    /// only in Show.
    /// </summary>
    private enum ChartStatus
    {
        Hide,
        MoveUp,
        Show,
        MoveDown,
    }

    private GameObject m_main;
    private bool m_dragging = false;
    private ChartStatus m_status = ChartStatus.Hide;
    /// <summary>
    /// Index 0 shows the month number and index 1 the year. _ApplyPos parses index 0 back as an
    /// integer, so it must always hold one.
    /// </summary>
    private UILabel[] m_dateLabel = new UILabel[2];
    private CalendarChartStaticContent chartStaticContent;
    /// <summary>
    /// Last pointer position in screen pixels, used to get each frame's drag distance.
    /// </summary>
    private Vector2 m_lastPos = Vector2.zero;
    /// <summary>
    /// Root size in UI units: y is how far the screen slides and x scales drags.
    /// </summary>
    private Vector2 m_rootSize = Vector2.zero;
    /// <summary>
    /// The two month panels sit side by side, and _Scroll wraps one past the other to give an
    /// endless strip.
    /// </summary>
    private CalendarChartContent[] m_contents = new CalendarChartContent[2];

    public override void _Start()
    {
        base._Start();
        m_main = GameObject.Find("MainPanel");
        m_dateLabel[0] = transform.FindChild("TopBar").transform.FindChild("Month_Chart")
            .GetComponent<UILabel>();
        m_dateLabel[1] = transform.FindChild("TopBar").transform.FindChild("Year_Chart")
            .GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("TopBar").transform.FindChild("BtnBack_Chart").gameObject).onClick = _OnBtnBack;
        chartStaticContent = GameObject.Find("ChartStaticContent").GetComponent<CalendarChartStaticContent>();
        // The loop fills one slot per tagged object, so the scene needs exactly two of them; the
        // other methods always index slots 0 and 1.
        GameObject[] contentObjs = GameObject.FindGameObjectsWithTag("CalendarChartContent");
        for (int i = 0; i < contentObjs.Length; ++i)
        {
            m_contents[i] = contentObjs[i].GetComponent<CalendarChartContent>();
        }
        // Must run after m_contents is filled, because it passes the layout to both panels.
        _CalcContentHeight();
    }

    public override void _Update()
    {
        base._Update();
        // Slide speed in UI units per second; with a 1920-unit root the slide takes about 0.38 s.
        float speed = 5000f;
        if (m_status == ChartStatus.MoveUp)
        {
            _Move(speed * Time.deltaTime, true);
        }
        else if (m_status == ChartStatus.MoveDown)
        {
            _Move(-speed * Time.deltaTime, false);
        }
        else if (m_status == ChartStatus.Show)
        {
            if (Input.GetMouseButton(0))
            {
                // The first pressed frame only records the position, so a new touch never jumps by
                // the distance from where the last drag ended.
                if (!m_dragging)
                {
                    m_dragging = true;
                    m_lastPos = Input.mousePosition;
                }
                else
                {
                    float distance = Input.mousePosition.x - m_lastPos.x;
                    // The finger's move in screen pixels is turned into UI units, so the panels
                    // follow the finger.
                    _Scroll(distance * m_rootSize.x / Screen.width);
                }
                // Updated on every pressed frame so each scroll uses only this frame's movement.
                m_lastPos = Input.mousePosition;
            }
            else
            {
                m_dragging = false;
            }
        }
    }

    public void Show(int year, int month)
    {
        // The main panel stays hidden while the chart is up; _OnBtnBack shows it again.
        m_main.SetActive(false);
        m_status = ChartStatus.MoveUp;

        // Panel 0 gets the current month and panel 1 the next. For example, December gives panel 1
        // January of the next year through AddMonths.
        var now = System.DateTime.Now;
        m_contents[0].Set(now.Year, now.Month);
        var nextMonthTime = now.AddMonths(1);
        m_contents[1].Set(nextMonthTime.Year, nextMonthTime.Month);
        var pos = new Vector3[2] {
			m_contents[0].gameObject.transform.localPosition,
            m_contents[1].gameObject.transform.localPosition
        };
        // Panel 0 is centred at x = 0 and panel 1 sits right beside it. With 31 and 30 days the
        // widths are 1550 and 1500, so panel 1 is placed at 775 + 750 = 1525.
        pos[0].x = 0f;
        pos[1].x = m_contents[0].Width / 2f + m_contents[1].Width / 2f;
        _ApplyPos(pos);
        LogScreen("Calendar_Chart");
    }

    private void _CalcContentHeight()
    {
        float topBarHeight = transform.FindChild("TopBar").GetComponent<UISprite>().height * 0.86f;
        float bottomBarHeight = transform.FindChild("BottomBar").GetComponent<UISprite>().height;
        m_rootSize = ScreenAdaptive.GetRootSize();
        gameObject.GetComponent<UISprite>().width = (int)m_rootSize.x;
        gameObject.GetComponent<UISprite>().height = (int)m_rootSize.y;
        // Starting one root height below centre keeps the screen out of view until Show slides it
        // up.
        gameObject.transform.localPosition = new Vector3(0f, -m_rootSize.y);
        float contentHeight = m_rootSize.y - topBarHeight - bottomBarHeight;
        // Centre of the band between the bars, measured from the root centre. With a root height
        // of 1920, a scaled top bar of 172 and a bottom bar of 150, contentHeight is 1598 and
        // contentPosY is 960 - 172 - 799 = -11.
        float contentPosY = m_rootSize.y * 0.5f -  topBarHeight - contentHeight * 0.5f;
        m_contents[0].Init(contentPosY, m_rootSize.x, contentHeight);
        m_contents[1].Init(contentPosY, m_rootSize.x, contentHeight);
        chartStaticContent.Init(contentPosY, m_rootSize.x, contentHeight);
    }

    /// <summary>
    /// Moves the screen vertically by distance. Once it passes its end position (0 going up,
    /// -m_rootSize.y going down), it snaps there and changes status so the slide stops on that
    /// frame.
    /// </summary>
    private void _Move(float distance, bool up)
    {
        var newPos = gameObject.transform.localPosition;
        newPos.y += distance;
        gameObject.transform.localPosition = newPos;
        if (up)
        {
            if(gameObject.transform.localPosition.y >= 0f)
            {
                m_status = ChartStatus.Show;
                gameObject.transform.localPosition = new Vector2(0f, 0f);
            }
        }
        else
        {
            if(gameObject.transform.localPosition.y <= -m_rootSize.y)
            {
                m_status = ChartStatus.Hide;
                gameObject.transform.localPosition = new Vector2(0f, -m_rootSize.y);
            }
        }
    }

    private void _Scroll(float distance)
    {
        var pos = new Vector3[2] {
			m_contents[0].gameObject.transform.localPosition,
            m_contents[1].gameObject.transform.localPosition
        };
        // Centre-to-centre spacing of the two adjacent panels, taken from the widths before any
        // panel is refilled.
        float centerDistance = m_contents[0].Width / 2f + m_contents[1].Width / 2f;
        for (int i = 0; i < m_contents.Length; ++i)
        {
            pos[i].x += distance;
            // A panel pushed more than one spacing to the right is refilled two months earlier and
            // moved to the left. The jump uses the refreshed width: with a 1525 spacing and both
            // panels now 31 days, a panel at 1530 moves by 1525 + 1550 to -1545.
            if (pos[i].x > centerDistance)
            {
                m_contents[i].AdvanceByMonths(-2);
                pos[i].x -= centerDistance + (m_contents[0].Width + m_contents[1].Width) * 0.5f;
            }
            else if (pos[i].x < -centerDistance)
            {
                m_contents[i].AdvanceByMonths(2);
                pos[i].x += centerDistance + (m_contents[0].Width + m_contents[1].Width) * 0.5f;
            }
        }
        // Recycling and float drift can leave a gap or an overlap, so the pair is re-spaced before
        // it is applied.
        _CheckDistance(pos, centerDistance);
        _ApplyPos(pos);
    }

    /// <summary>
    /// Leaves the right-hand panel in place and puts the other exactly centerDistance to its left;
    /// equal positions are left unchanged.
    /// </summary>
    private void _CheckDistance(Vector3[] pos, float centerDistance)
    {
        if (pos[0].x > pos[1].x)
        {
            pos[1].x = pos[0].x - centerDistance;
        }
        else if (pos[1].x > pos[0].x)
        {
            pos[0].x = pos[1].x - centerDistance;
        }
    }

    private void _ApplyPos(Vector3[] pos)
    {
        for (int i = 0; i < m_contents.Length; ++i)
        {
            m_contents[i].gameObject.transform.localPosition = pos[i];
        }

        // Left edges of the two panels in the parent's coordinates.
        float pos0 = pos[0].x - m_contents[0].Width * 0.5f;
        float pos1 = pos[1].x - m_contents[1].Width * 0.5f;
        int curMonth = int.Parse(m_dateLabel[0].text);
        int index = -1;
        // The labels follow a panel whose left edge has reached x = 0. If both have, the larger
        // edge wins, which is the panel now covering x = 0; if neither has, the labels stay as
        // they are.
        if (pos0 <= 0f && pos1 <= 0f)
        {
            index = pos0 > pos1 ? 0 : 1;
        }
        else if (pos0 <= 0f)
        {
            index = 0;
        }
        else if (pos1 <= 0f)
        {
            index = 1;
        }
        // Labels are rewritten only when the month changes.
        if (index != -1 && curMonth != m_contents[index].Month)
        {
            m_dateLabel[0].text = m_contents[index].Month.ToString();
            m_dateLabel[1].text = m_contents[index].Year.ToString();
        }
    }

    private void _OnBtnBack(GameObject obj)
    {
        // MoveDown makes _Update slide the screen back until _Move sets Hide.
        m_main.SetActive(true);
        m_status = ChartStatus.MoveDown;
    }
}
