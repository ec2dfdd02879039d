/*
 * Lays out the fixed axis labels and guide lines that stay in place while the month panels scroll:
 * temperature and weight labels at the left edge, a pink 36.7 ℃ line, and dotted and solid lines
 * across the width. Awake collects the objects by name and tag. Init, which CalendarChart calls
 * with the same band it gives the month panels, sizes this panel and places each object on the
 * same 26-row grid, so row n here lines up with row n in the panels.
 */
using UnityEngine;

public class CalendarChartStaticContent : MonoBehaviour
{
    GameObject m_pinkLine;
    GameObject[] m_temperatures;
    GameObject[] m_weights;
    GameObject[] m_dotLines;
    GameObject[] m_solidLines;
    Color m_pinkColor = new Color(1f, 0.5f, 1f);

    private void Awake()
    {
        m_pinkLine = GameObject.Find("CalendarChartDotLine_Pink");
        m_temperatures = GameObject.FindGameObjectsWithTag("CalendarChartTemperature");
        m_weights = GameObject.FindGameObjectsWithTag("CalendarChartWeight");
        m_dotLines = GameObject.FindGameObjectsWithTag("CalendarChartDotLine");
        m_solidLines = GameObject.FindGameObjectsWithTag("CalendarChartSolidLine");
        // Init expects six temperature labels (five scale values plus the pink reference) and four
        // weight labels; a mismatch is only logged.
        if(m_temperatures.Length != 6 || m_weights.Length != 4)
        {
            Debug.LogError("CalendarChartStaticContent init failed.");
        }
    }

    public void Init(float posY, float spriteW, float spriteH)
    {
        var newPos = gameObject.transform.localPosition;
        newPos.y = posY;
        gameObject.transform.localPosition = newPos;
        UISprite sprite = gameObject.GetComponent<UISprite>();
        sprite.width = (int)spriteW;
        sprite.height = (int)spriteH;
        UILabel label = m_temperatures[0].GetComponent<UILabel>();
        // Centres each label half its width in from the panel's left edge.
        int posX = -sprite.width / 2 + label.width / 2;
        int halfHeight = sprite.height / 2;
        // Row height, matching the 26 rows of the month panels.
        float lineDis = spriteH / 26f;
        //temperature
        for (int i = 0; i < m_temperatures.Length - 1; ++i)
        {
            string text = string.Empty;
            switch (i)
            {
                case 0:
                    text = "37.5℃";
                    break;
                case 1:
                    text = "37.0℃";
                    break;
                case 2:
                    text = "36.5℃";
                    break;
                case 3:
                    text = "36.0℃";
                    break;
                case 4:
                    text = "35.5℃";
                    break;
            }
            // Labels for 37.5 down to 35.5 go on rows 6, 11, 16, 21 and 26, matching 381 - 375 = 6
            // in the temperature mapping. Each is shifted up half a label height.
            float labelPosY = halfHeight + label.height / 2f - lineDis * (1 + (i + 1) * 5);
            m_temperatures[i].transform.localPosition = new Vector3(posX, labelPosY);
            m_temperatures[i].GetComponent<UILabel>().text = text;
        }
        UILabel pinkLabel = m_temperatures[m_temperatures.Length - 1].GetComponent<UILabel>();
        pinkLabel.text = "36.7℃";
        pinkLabel.gradientTop = m_pinkColor;
        pinkLabel.gradientBottom = m_pinkColor;
        // Row 14 is where 36.7 ℃ falls in the month panels, and where unrecorded days also sit.
        pinkLabel.transform.localPosition = new Vector3(posX, halfHeight + label.height / 2f - lineDis * 14);
        //weight
        for (int i = 0; i < m_weights.Length; ++i)
        {
            string text = string.Empty;
            switch(i)
            {
                case 0:
                    text = "70.0 KG";
                    break;
                case 1:
                    text = "60.0 KG";
                    break;
                case 2:
                    text = "50.0 KG";
                    break;
                case 3:
                    text = "40.0 KG";
                    break;
            }
            // 70 to 40 kg go on rows 6, 11, 16 and 21, the rows _GetPosByWeight gives those
            // weights. They are shifted down half a label height, using the temperature label's
            // height.
            float labelPosY = halfHeight - label.height / 2f - lineDis * (1 + (i + 1) * 5);
            m_weights[i].transform.localPosition = new Vector3(posX, labelPosY);
            m_weights[i].GetComponent<UILabel>().text = text;
        }
        //lines
        int linesPosX = -sprite.width / 2;
        var lineSprite = m_pinkLine.GetComponent<UISprite>();
        lineSprite.width = sprite.width;
        // linesPosX + width / 2 is 0, so each full-width line is centred horizontally.
        m_pinkLine.transform.localPosition = new Vector3(linesPosX + lineSprite.width / 2, halfHeight - lineDis * 14);
        for (int i = 0; i < m_dotLines.Length; ++i)
        {
            int index = 0;
            switch(i)
            {
                case 0:
                    index = 6;
                    break;
                case 1:
                    index = 16;
                    break;
            }
            lineSprite = m_dotLines[i].GetComponent<UISprite>();
            lineSprite.width = sprite.width;
            m_dotLines[i].transform.localPosition = new Vector3(linesPosX + lineSprite.width / 2, halfHeight - lineDis * index);
        }
        for (int i = 0; i < m_solidLines.Length; ++i)
        {
            int index = 0;
            switch (i)
            {
                // Solid lines go on rows 11 and 21, raised by half their own height; any further
                // one keeps index 0.
                case 0:
                    index = 11;
                    break;
                case 1:
                    index = 21;
                    break;
            }
            lineSprite = m_solidLines[i].GetComponent<UISprite>();
            lineSprite.width = sprite.width;
            m_solidLines[i].transform.localPosition = new Vector3(linesPosX + lineSprite.width / 2, halfHeight + lineSprite.height / 2 - lineDis * index);
        }
    }
}
