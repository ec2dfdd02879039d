using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The month view with its two calendars, today's tip, the date popup and the chart.
		/// </summary>
		private static void _CalendarMain()
		{
			CalendarMain main = Add<CalendarMain>("MainPanel");
			GameObject root = main.gameObject;
			CalendarPeriodInfo periodInfo = root.AddComponent<CalendarPeriodInfo>();
			UISprite top = Add<UISprite>("TopBar", root);
			top.height = 172;
			Label("Month", top.gameObject);
			Label("Year", top.gameObject);
			Obj("BtnBack", top.gameObject);
			Add<UISprite>("BottomBar", root).height = 150;
			main.btnTips = Obj("btnTips", root);
			main.btnAR = Obj("btnAR", root);

			CalendarDatePopup popup = _CalendarDatePopup();
			for (int c = 0; c < 2; c++)
			{
				CalendarObject calendar = Add<CalendarObject>("CalendarObject", root);
				calendar.gameObject.AddComponent<UISprite>();
				calendar.datePopup = popup;
				for (int i = 0; i < 42; i++)
				{
					GameObject day = Add<UISprite>("CalendarDay", calendar.gameObject).gameObject;
					Label("Label", day);
					foreach (string icon in new[] { "Tips", "Rabbit", "ColorBar", "Heart", "BlueDot" })
						Add<UISprite>(icon, day);
				}
				Add<UISprite>("RedFrame", calendar.gameObject);
				main.calendarObjects[c] = calendar;
			}
			Label("UserName", root).gameObject.AddComponent<UserName>();

			CalendarTodayTips tips = Add<CalendarTodayTips>("TodayTips");
			tips.gameObject.AddComponent<UITexture>();
			tips.m_texture = new Texture[] { new Texture2D(1, 1), new Texture2D(2, 2), new Texture2D(3, 3) };
			tips.calendarPeriodInfo = periodInfo;
			Add<UISprite>("TipsContent", tips.gameObject);
			Obj("BtnBack", tips.gameObject);
			Label("Month", tips.gameObject);
			Label("Year", tips.gameObject);

			_CalendarChart();
		}

		private static CalendarDatePopup _CalendarDatePopup()
		{
			CalendarDatePopup popup = Add<CalendarDatePopup>("DatePopup", null, false);
			GameObject background = Obj("Background", popup.gameObject);
			Label("Label", Add<UIInput>("Input_Weight", background).gameObject);
			Label("Label", Add<UIInput>("Input_Temperature", background).gameObject);
			foreach (string name in new[] { "BtnBegin", "BtnStop", "BtnFlowrate0", "BtnFlowrate1", "BtnFlowrate2", "BtnFlowrate3", "BtnFlowrate4" })
				Add<UISprite>(name, background).gameObject.AddComponent<UIButton>();
			foreach (string name in new[] { "BtnClose", "BtnConfirm", "BtnChart" })
				Obj(name, background);
			for (int i = 0; i < 11; i++)
				Add<UISprite>("BtnMood" + i, background);
			popup.messageBox = MsgBox("MessageBox", popup.gameObject);
			return popup;
		}

		private static void _CalendarChart()
		{
			CalendarChart chart = Add<CalendarChart>("ChartPanel");
			GameObject root = chart.gameObject;
			root.AddComponent<UISprite>();
			UISprite top = Add<UISprite>("TopBar", root);
			top.height = 200;
			Label("Month_Chart", top.gameObject, "0");
			Label("Year_Chart", top.gameObject);
			Obj("BtnBack_Chart", top.gameObject);
			Add<UISprite>("BottomBar", root).height = 150;

			GameObject fixedContent = Add<CalendarChartStaticContent>("ChartStaticContent", root).gameObject;
			fixedContent.AddComponent<UISprite>();
			for (int i = 0; i < 10; i++)
				Label(i < 6 ? "Temperature" : "Weight", fixedContent).tag = i < 6 ? "CalendarChartTemperature" : "CalendarChartWeight";
			Add<UISprite>("CalendarChartDotLine_Pink", fixedContent);
			for (int i = 0; i < 4; i++)
				Add<UISprite>(i < 2 ? "DotLine" : "SolidLine", fixedContent).tag = i < 2 ? "CalendarChartDotLine" : "CalendarChartSolidLine";

			for (int c = 0; c < 2; c++)
			{
				GameObject content = Add<CalendarChartContent>("CalendarChartContent", root).gameObject;
				content.AddComponent<UISprite>();
				content.tag = "CalendarChartContent";
				for (int i = 0; i < 31; i++)
				{
					Label("CalendarChartTitle", content);
					Add<UISprite>("CalendarChartLineV", content);
				}
				for (int i = 0; i < 26; i++)
					Add<UISprite>("CalendarChartLineH", content);
				for (int i = 0; i < 62; i++)
				{
					Add<UISprite>("CalendarChartPoint", content);
					Add<UISprite>("CalendarChartLine", content);
				}
				for (int i = 0; i < 4; i++)
					Add<UISprite>("CalendarChartPeriodLine", content);
			}
		}
	}
}
