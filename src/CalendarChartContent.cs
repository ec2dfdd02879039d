/*
 * Draws one month of the chart as a grid of day columns and 26 rows, with a temperature point and
 * a weight point for each day joined by line sprites, plus day titles and period markers. Awake
 * sorts the prefab's children into pools by name, and Init sets the panel height and row height.
 * Set then takes the month's day count, recomputes the width and grid points, and redraws every
 * layer. Each drawing method reuses pooled objects, turning on those the month needs and hiding
 * the rest, and reads stored values from DataBaseHandler and CalendarPeriodInfo. AdvanceByMonths
 * lets the owner step the panel by whole months.
 */
using UnityEngine;
using System.Collections.Generic;

public class CalendarChartContent : MonoBehaviour
{
    private class Date
    {
        public int month;
        public int year;
        /// <summary>
        /// Drives how many columns, points and lines are active.
        /// </summary>
        public int daysInMonth;
    }
    /// <summary>
    /// Grid corner points indexed [day column, row]; each is the top-left corner of that cell in
    /// panel space.
    /// </summary>
    private Vector2[,] m_points;
    private CalendarPeriodInfo m_calendarPeriodInfo;
    private List<GameObject> m_titles = new List<GameObject>();
    private List<GameObject> m_pinkLines = new List<GameObject>();
    private List<GameObject> m_blueLines = new List<GameObject>();
    private List<GameObject> m_lineV = new List<GameObject>();
    private List<GameObject> m_lineH = new List<GameObject>();
    private List<GameObject> m_pinkPoints = new List<GameObject>();
    private List<GameObject> m_bluePoints = new List<GameObject>();
    private List<GameObject> m_periodLines = new List<GameObject>();
    /// <summary>
    /// Column width per day, so the panel width is days × 50, for example 1550 for a 31-day month.
    /// </summary>
    private int m_width = 50;
    private int m_rows = 26;
    /// <summary>
    /// Column count for the current month, overwritten by Set.
    /// </summary>
    private int m_lines = 31;
    private int[] m_daysInMonths = new int[12]{ 31,28,31,30,31,30,31,31,30,31,30,31 };
    /// <summary>
    /// Holds four numbers: x is the panel width, y the panel height, width the column width and
    /// height the row height. Init overwrites y, width and height, and Set overwrites x.
    /// </summary>
    private Rect m_parentRect = new Rect(1080,1920,0,0);
	private Date m_date = new Date();

    public int Month { get { return m_date.month; } }
    public int Year { get { return m_date.year; } }
    /// <summary>
    /// Panel width taken from m_parentRect.x, valid once Set has run.
    /// </summary>
    public float Width
    {
        get { return m_parentRect.x; }
    }

    private void Awake()
    {
        m_calendarPeriodInfo = GameObject.Find("MainPanel").GetComponent<CalendarPeriodInfo>();
        for(int i=0; i< transform.childCount; ++i)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if(child.name == "CalendarChartTitle")
            {
                m_titles.Add(child);
            }
            else if(child.name == "CalendarChartLineV")
            {
                m_lineV.Add(child);
            }
            else if(child.name == "CalendarChartLineH")
            {
                m_lineH.Add(child);
            }
            else if(child.name == "CalendarChartPoint")
            {
                // The first 31 point children (counts 0 to 30) become pink temperature points and
                // every later one a blue weight point; lines are split the same way below.
                if(m_pinkPoints.Count <= 30)
                {
                    m_pinkPoints.Add(child);
                    child.GetComponent<UISprite>().spriteName = "A.10_The_Chart_dot_pink@3x";
                }
                else
                {
                    m_bluePoints.Add(child);
                    child.GetComponent<UISprite>().spriteName = "A.10_The_Chart_dot_blue@3x";
                }
            }
            else if(child.name == "CalendarChartLine")
            {
                if(m_pinkLines.Count <= 30)
                {
                    m_pinkLines.Add(child);
                    child.GetComponent<UISprite>().spriteName = "A.10_The_Chart_solid_line_pink@3x";
                }
                else
                {
                    m_blueLines.Add(child);
                    child.GetComponent<UISprite>().spriteName = "A.10_The_Chart_solid_line_blue@3x";
                }
            }
            else if(child.name == "CalendarChartPeriodLine")
            {
                m_periodLines.Add(child);
                // Slots 0 and 1 keep their sprite for pink markers; slots 2 and 3 take the sprite
                // that _DrawPeriodLines uses for the other kind.
                if (m_periodLines.Count > 2)
                    child.GetComponent<UISprite>().spriteName = "A.10_The_Chart_vertical_line1";
            }
        }
    }

    public void Init(float posY, float spriteW, float spriteH)
    {
        var newPos = gameObject.transform.localPosition;
        newPos.y = posY;
        gameObject.transform.localPosition = newPos;
        UISprite sprite = gameObject.GetComponent<UISprite>();
        sprite.height = (int)spriteH;
        // Reads back the int height so the row height matches the sprite's real size. A 1598-unit
        // panel gives rows of 1598 / 26 ≈ 61.5.
        m_parentRect.y = sprite.height;
        m_parentRect.width = m_width;
        m_parentRect.height = m_parentRect.y / m_rows;
        foreach(var line in m_periodLines)
        {
            // Period markers are the panel's height less one row.
            line.GetComponent<UISprite>().height = sprite.height - (int)m_parentRect.height;
        }
    }

    public void Set(int year, int month)
    {
        m_date.month = month;
        m_date.year = year;
        // month must be 1 to 12. February gets an extra day in leap years, so February 2024 has 29
        // days and a width of 1450.
        m_date.daysInMonth = m_daysInMonths[month - 1];
        if (System.DateTime.IsLeapYear(year) && month == 2)
            ++m_date.daysInMonth;
        m_lines = m_date.daysInMonth;
        UISprite sprite = gameObject.GetComponent<UISprite>();
        sprite.width = m_lines * m_width;
        m_parentRect.x = sprite.width;
        // Points must be recomputed first, because every later drawing step places objects at
        // them.
        _CalcPointsPos();
        _DrawTitle();
        _DrawLine();
        _DrawContent();
        _DrawPeriod();
    }

    public void AdvanceByMonths(int delta)
    {
        // Stepping from the 1st keeps AddMonths from clamping the day. October plus 2 gives
        // December, and January minus 2 gives November of the year before.
        var dateTime = new System.DateTime(m_date.year, m_date.month , 1);
        var newTime = dateTime.AddMonths(delta);
        Set(newTime.Year, newTime.Month);
    }

    private void _CalcPointsPos()
    {
        // Origin is the panel's top-left corner, and point [i, j] sits i columns right and j rows
        // down. For example, [2, 1] is (-W/2 + 100, H/2 - rowHeight).
        Vector2 originPos = new Vector2(-m_parentRect.x/2, m_parentRect.y/2);
        m_points = new Vector2[m_lines, m_rows];
        for(int i=0; i<m_lines; ++i)
        {
            for(int j=0; j<m_rows; ++j)
            {
                m_points[i, j].x = originPos.x + m_parentRect.width * i;
                m_points[i, j].y = originPos.y - m_parentRect.height * j;
            }
        }
    }

    private void _DrawTitle()
    {
        // Every title is reset to black first so a weekend colour from an earlier month doesn't
        // stay on a weekday.
        for(int i=0; i<m_titles.Count; ++i)
        {
            var label = m_titles[i].GetComponent<UILabel>();
            label.gradientTop = Color.black;
            label.gradientBottom = Color.black;
        }
        var pinkColor = new Color(1f, 0.5f, 1f);
        for(int i=0; i<m_titles.Count; ++i)
        {
            if(i < m_lines)
            {
                var label = m_titles[i].GetComponent<UILabel>();
                m_titles[i].SetActive(true);
                // Day titles sit 20 units above the row 1 line, at each column's left edge.
                m_titles[i].transform.localPosition = new Vector3(m_points[i, 1].x, m_points[i, 1].y + 20);
                label.text = (i+1).ToString();
                var date = new System.DateTime(m_date.year, m_date.month, i+1);
                if (date.DayOfWeek == System.DayOfWeek.Saturday || date.DayOfWeek == System.DayOfWeek.Sunday)
                {
                    label.gradientTop = pinkColor;
                    label.gradientBottom = pinkColor;
                }
            }
            else
            {
                m_titles[i].SetActive(false);
            }
        }
    }

    private void _DrawLine()
    {
        for(int i=0; i<m_lineV.Count; ++i)
        {
            if(i < m_lines)
            {
                m_lineV[i].SetActive(true);
                // Vertical lines are 4 wide and shifted 2 left so they centre on each column's
                // left edge.
                m_lineV[i].GetComponent<UISprite>().width = 4;
                m_lineV[i].GetComponent<UISprite>().height = (int)m_parentRect.y;
                m_lineV[i].transform.localPosition = new Vector3(m_points[i,0].x - 2 , 0);
            }
            else
            {
                m_lineV[i].SetActive(false);
            }
        }
        for(int i=0; i<m_lineH.Count; ++i)
        {
            if(i < m_rows)
            {
                m_lineH[i].SetActive(true);
                m_lineH[i].GetComponent<UISprite>().height = 4;
                m_lineH[i].GetComponent<UISprite>().width = (int)m_parentRect.x;
                // Column 1 is used only for its row y. Every month has at least 28 columns, so the
                // index is always valid.
                m_lineH[i].transform.localPosition = new Vector3(0, m_points[1, i].y + 2);
            }
            else
            {
                m_lineH[i].SetActive(false);
            }
        }
    }

    private void _DrawContent()
    {
        // Every day first gets the default 36.7 ℃ and 50 kg, so a day with no stored data shows
        // points on rows 14 and 16. m_bluePoints is indexed by the pink count, so there must be at
        // least as many blue points as pink.
        for(int i=0; i<m_pinkPoints.Count; ++i)
        {
            if(i < m_date.daysInMonth)
            {
                m_pinkPoints[i].SetActive(true);
                m_pinkPoints[i].transform.localPosition = _GetPosByTemperature(i, 36.7f);
                m_bluePoints[i].SetActive(true);
                m_bluePoints[i].transform.localPosition = _GetPosByWeight(i, 50f);
            }
            else
            {
                m_pinkPoints[i].SetActive(false);
                m_bluePoints[i].SetActive(false);
            }
        }

        // Stored values then replace the defaults for days of this month; a zero temperature or
        // weight counts as not recorded.
        var bodyInfoMap = DataBaseHandler.Instance().BodyInfoMap;
        foreach(var pair in bodyInfoMap)
        {
            var time = CommonFunc.GetDateTime(pair.Key.ToString());
            if (time.Year == m_date.year && time.Month == m_date.month)
            {
                if(pair.Value.temperature != 0f)
                    m_pinkPoints[time.Day - 1].transform.localPosition = _GetPosByTemperature(time.Day - 1, pair.Value.temperature);
                if(pair.Value.weight != 0f)
                    m_bluePoints[time.Day - 1].transform.localPosition = _GetPosByWeight(time.Day - 1, pair.Value.weight);
            }
        }

        // Each day's line joins its point to the next day's, so this loop must run after all
        // points are placed.
        for(int i=0; i<m_pinkLines.Count; ++i)
        {
            if(i < m_date.daysInMonth)
            {
                m_pinkLines[i].SetActive(true);
                m_blueLines[i].SetActive(true);
                Vector2[] nextPoints = new Vector2[2];
                // The last day's lines reach one column past the right edge, towards the first day
                // of the next month, using its stored values or the defaults. Column 0 is passed
                // only to get the row's y.
                if (i == m_date.daysInMonth - 1)
                {
                    var lastDate = new System.DateTime(m_date.year, m_date.month, m_date.daysInMonth);
                    var bodyInfo = DataBaseHandler.Instance().GetBodyInfo(CommonFunc.DateTimeToInt(lastDate.AddDays(1)));
                    float temperature = 36.7f;
                    float weight = 50f;
                    if (bodyInfo != null)
                    {
                        if (bodyInfo.temperature != 0f)
                            temperature = bodyInfo.temperature;
                        if (bodyInfo.weight != 0f)
                            weight = bodyInfo.weight;
                    }
                    nextPoints[0] = new Vector2(m_pinkPoints[i].transform.localPosition.x + m_parentRect.width,
                        _GetPosByTemperature(0, temperature).y);
                    nextPoints[1] = new Vector2(m_bluePoints[i].transform.localPosition.x + m_parentRect.width,
                        _GetPosByWeight(0, weight).y);
                }
                else
                {
                    nextPoints[0] = m_pinkPoints[i + 1].transform.localPosition;
                    nextPoints[1] = m_bluePoints[i + 1].transform.localPosition;
                }

                Vector2[] points = new Vector2[2] {
                    m_pinkPoints[i].transform.localPosition,
                    nextPoints[0]
                };
                // A sprite as long as the segment, centred on its midpoint and turned by its
                // angle, draws the link. From (0, 0) to (50, 50) this gives width 70, centre (25,
                // 25) and 45°.
                var distance = points[1] - points[0];
                float angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
                m_pinkLines[i].GetComponent<UISprite>().width = (int)distance.magnitude;
                m_pinkLines[i].transform.localPosition = points[0] + (points[1] - points[0]) / 2f;
                m_pinkLines[i].transform.localEulerAngles = new Vector3(0, 0, angle);

                points = new Vector2[2] {
                    m_bluePoints[i].transform.localPosition,
                    nextPoints[1]
                };
                distance = points[1] - points[0];
                angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
                m_blueLines[i].GetComponent<UISprite>().width = (int)distance.magnitude;
                m_blueLines[i].transform.localPosition = points[0] + (points[1] - points[0]) / 2f;
                m_blueLines[i].transform.localEulerAngles = new Vector3(0, 0, angle);
            }
            else
            {
                m_pinkLines[i].SetActive(false);
                m_blueLines[i].SetActive(false);
            }
        }
    }

    private void _DrawPeriod()
    {
        // All markers are hidden first so that slots are claimed afresh for this month.
        foreach (var line in m_periodLines)
        {
            line.SetActive(false);
        }

        // Keys are compared as second counts: the offset from the 1st divided by 86400 gives the
        // zero-based day column.
        int startTime = CommonFunc.DateTimeToInt(new System.DateTime(m_date.year, m_date.month, 1));
        int endTime = CommonFunc.DateTimeToInt(new System.DateTime(m_date.year, m_date.month, m_date.daysInMonth));
        var periodInfoMap = DataBaseHandler.Instance().PeriodInfoMap;
        foreach(var info in periodInfoMap)
        {
            if(info.Key >= startTime && info.Key <= endTime)
            {
                // Recorded and future periods share the pink slots.
                _DrawPeriodLines((info.Key - startTime)/86400, true);
            }
        }
        var futurePeriodMap = m_calendarPeriodInfo.FuturePeriods;
        foreach(var info in futurePeriodMap)
        {
            if (info.Key >= startTime && info.Key <= endTime)
            {
                _DrawPeriodLines((info.Key - startTime) / 86400, true);
            }
        }
        var pregnancyPeriods = m_calendarPeriodInfo.PregnancyPeriods;
        foreach(var info in pregnancyPeriods)
        {
            // The marker goes 5 days after each key. A key on the 10th puts it in column 14, the
            // 15th.
            int ovulationDay = info.Key + (3600 * 24 * 5);
            if(ovulationDay >= startTime && ovulationDay <= endTime)
            {
                _DrawPeriodLines((ovulationDay - startTime) / 86400, false);
            }
        }
    }

    /// <summary>
    /// Places a vertical marker on day column lines. Pink markers use slots 0 and 1 and the others
    /// use slots 2 and 3; a third marker of one kind in a month is logged and dropped.
    /// </summary>
    private void _DrawPeriodLines(int lines, bool pink)
    {
        int index = pink ? 0 : 2;
        if (m_periodLines[index + 1].activeSelf)
        {
            Debug.LogError("Chart draw period error.");
            return;
        }
        index = !m_periodLines[index].activeSelf ? index : index + 1;
        // Lowering the row 1 line by half the panel height less 0.4 row puts the marker's centre
        // 0.6 row below the panel's middle.
        float distance = m_parentRect.y * 0.5f - m_parentRect.height * 0.4f;
        Vector3 pos = m_points[lines, 1];
        pos.y -= distance;
        m_periodLines[index].SetActive(true);
        m_periodLines[index].transform.localPosition = pos;
    }

    private Vector2 _GetPosByTemperature(int row, float temperature)
    {
        // Each row is 0.1 ℃: 38.1 ℃ maps to row 0 and 36.7 to row 14. The popup stores 35.6 to 37.9,
        // all within the 26 rows.
        temperature *= 10;
        return m_points[row, 381 - (int)temperature];
    }

    /// <summary>
    /// Each row covers 2 kg, with 70 kg on row 6 and 40 kg on row 21. The weight in tenths is split
    /// into a 2 kg band and a remainder, and the point is raised by the remainder's share of a row.
    /// For 50 kg, back is 500, remainder 0 and row (82 - 50) / 2 = 16; for 51 kg the remainder is
    /// 10, the band is 50 and the point is row 16 raised half a row.
    /// </summary>
    private Vector2 _GetPosByWeight(int row, float weight)
    {
        int back = Mathf.CeilToInt(weight * 10);
        int remainder = back % 20;
        float remainderF = remainder / 10f;
        // index must stay within 0 to 25, which holds for weights of about 32 kg to 82 kg.
        int index = (int)(82 - (weight - remainderF)) / 2;
        Vector2 pos = m_points[row, index];
        pos.y += remainder * (m_parentRect.height / 20f);
        return pos;
    }
}
