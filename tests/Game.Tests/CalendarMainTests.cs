/*
 * Drives the Calendar_Main scene through the App harness and checks what it draws and stores. Each
 * test seeds DataBaseHandler with base values, logged periods and body values, mostly through
 * _Open, then loads the scene. It then issues tap, drag, type and wait commands and reads back
 * labels, sprites and positions of named scene objects, plus the stored period and body maps.
 * Dates cross into storage as the ints CommonFunc.DateTimeToInt gives, and _S and _Days convert
 * them so that expectations read as days from today.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CalendarMainTests
	{
		/// <summary>
		/// Today at midnight, used only here. Every expected date in this class is an offset from
		/// it, so the cases hold on any run day.
		/// </summary>
		private static readonly DateTime T = DateTime.Today;

		[Fact]
		public void MonthViewDrawsPeriodsPredictionsWindowsNotesAndMovesByDrag()
		{
			// One period from yesterday to three days ahead, plus today's body values, so today
			// gets the note icon and a mood rabbit.
			using (App app = _Open(new Database.BodyInfo { weight = 50, mood = 2 }, -1, 3))
			{
				Assert.Equal("Lily", app.Get<UILabel>("UserName").text);
				Assert.Equal(_Cell(app, T).localPosition, app.Find("RedFrame").transform.localPosition);
				Assert.True(app.Find("RedFrame").activeSelf);
				DateTime first = new DateTime(T.Year, T.Month, 1);
				// Cells of the shown month have a zero red gradient component, while the day
				// before the 1st, a spill-over cell, is tinted about 0.72.
				Assert.Equal(0f, _Cell(app, first).FindChild("Label").GetComponent<UILabel>().gradientTop.r);
				Assert.Equal(0.72f, _Cell(app, first.AddDays(-1)).FindChild("Label").GetComponent<UILabel>().gradientTop.r, 2);
				// Worked from the period beginning at -1 with a 28-day step and the 4-day duration
				// _Open stores. Logged days -1..3 are pink, with a heart on the begin day. The
				// cyan window runs from begin+9 to begin+18 (8..17), with the blue dot at begin+14
				// (13). The next predicted period runs 27..31 with its own heart. Today also shows
				// the note icon and rabbit3 for stored mood 2.
				string[] expected = { "pink Heart", "pink Tips rabbit3", "pink", "", "", "cyan", "cyan BlueDot", "cyan", "", "pink Heart", "pink", "" };
				int[] days = { -1, 0, 3, 4, 7, 8, 13, 17, 18, 27, 31, 32 };
				Assert.Equal(expected, days.Select(d => _Marks(app, T.AddDays(d))));

				// A leftward drag of 600 pages forward one month, and each wait of 1 lets the page
				// move finish before the bar is read.
				app.Run("drag -600", "wait 1");
				Assert.Equal(T.AddMonths(1).Month + "/" + T.AddMonths(1).Year, _TopBar(app));
				// Two rightward drags from next month land one month before today.
				app.Run("drag 600", "wait 1", "drag 600", "wait 1");
				Assert.Equal(T.AddMonths(-1).Month + "/" + T.AddMonths(-1).Year, _TopBar(app));

				app.Run("tap BtnBack");
				Assert.Equal("HomePage_Main", app.Scene);
				// Reloading directly while tutorial bit 2 is clear, so the AR button first opens
				// the camera tutorial and sets that bit.
				Application.LoadLevel("Calendar_Main");
				app.Run("wait 0.1", "tap btnAR");
				Assert.Equal("BunnyCam_Tutorial", app.Scene);
				Assert.Equal(4, app.BaseValue("tutorial") & 4);
				// With bit 2 now set, the same button goes through Loading to the camera scene.
				Application.LoadLevel("Calendar_Main");
				app.Run("wait 0.1", "tap btnAR");
				Assert.Equal("Loading", app.Scene);
				app.Run("wait 0.1");
				Assert.Equal("BunnyCam_Main", app.Scene);
			}
		}

		[Fact]
		public void PredictionsStartingTodayOrBeforeAreStoredAndThreeFollow()
		{
			// A single period 84 to 80 days back. With a 28-day step and the 4-day duration, the
			// predictions at -56, -28 and 0 are written into PeriodInfoMap as periods. The three
			// later ones live only in the panel's FuturePeriods.
			using (App app = _Open(null, -84, -80))
			{
				DataBaseHandler db = DataBaseHandler.Instance();
				Assert.Equal(new[] { -84, -56, -28, 0 }, db.PeriodInfoMap.Keys.OrderBy(k => k).Select(_Days));
				Assert.Equal(4, _Days(db.PeriodInfoMap[_S(T)].end_date));
				CalendarPeriodInfo info = app.Get<CalendarPeriodInfo>("MainPanel");
				Assert.Equal(new[] { 28, 56, 84 }, info.FuturePeriods.Values.Select(p => _Days(p.begin_date)));
				Assert.Equal(new[] { 32, 60, 88 }, info.FuturePeriods.Values.Select(p => _Days(p.end_date)));
				// Each pregnancy window spans begin+9 to begin+18 of its period, e.g. the period
				// at 0 gives 9..18.
				Assert.Equal(new[] { 9, 37, 65 }, info.PregnancyPeriods.Values.Select(p => _Days(p.begin_date)));
				Assert.Equal(new[] { 18, 46, 74 }, info.PregnancyPeriods.Values.Select(p => _Days(p.end_date)));
			}
		}

		[Fact]
		public void DayPopupSavesClampedValuesMoodFlowAndAnEndMark()
		{
			// Two logged periods 30 days apart, the second ending yesterday, and stored weight,
			// temperature and mood for today.
			using (App app = _Open(new Database.BodyInfo { temperature = 36.5f, weight = 50, mood = 2 }, -35, -31, -5, -1))
			{
				// Tapping a future day leaves the popup closed.
				app.Run("tap " + _Name(T.AddDays(1)));
				Assert.False(app.Find("DatePopup").activeSelf);
				app.Run("tap " + _Name(T), "tap BtnFlowrate2");
				Assert.Equal("50/36.5", app.Get<UIInput>("Input_Weight").value + "/" + app.Get<UIInput>("Input_Temperature").value);
				// A selected mood button is 125 wide and an unselected one 100, as the later check
				// shows.
				Assert.Equal(125, app.Get<UISprite>("BtnMood2").width);
				Assert.Equal("A.8_Date_Popup_blue_drop_2", app.Get<UISprite>("BtnFlowrate0").spriteName);

				// Out-of-range entries are clamped on save: weight 90 is stored as 78 and
				// temperature 30 as 35.6. Choosing mood 4 after 2 moves the selection.
				app.Run("type Input_Weight 90", "type Input_Temperature 30", "tap BtnMood2", "tap BtnMood4");
				Assert.Equal("100/125", app.Get<UISprite>("BtnMood2").width + "/" + app.Get<UISprite>("BtnMood4").width);
				// Stop marks today as the end of the period begun five days ago. Confirm closes
				// the popup and saves.
				app.Run("tap BtnStop", "tap BtnConfirm");
				Assert.False(app.Find("DatePopup").activeSelf);
				Database.BodyInfo body = DataBaseHandler.Instance().GetBodyInfo(_S(T));
				Assert.Equal("78/35.6/4/0", body.weight + "/" + body.temperature + "/" + body.mood + "/" + body.flowrate);
				Assert.Equal(0, _Days(DataBaseHandler.Instance().PeriodInfoMap[_S(T.AddDays(-5))].end_date));
				// The period -5..0 gives a 5-day duration and the gap from -35 to -5 gives a
				// 30-day cycle, both stored in seconds.
				Assert.Equal(5 * 86400 + "/" + 30 * 86400, app.BaseValue("average_duration") + "/" + app.BaseValue("average_period"));
				// Today shows rabbit5 for mood 4 and no heart. Day 28 falls in the next
				// prediction, 25..30 (begin -5 plus 30, lasting 5 days).
				Assert.Equal("pink Tips rabbit5", _Marks(app, T));
				Assert.Equal("pink", _Marks(app, T.AddDays(28)));

				// Second round: edits followed by BtnClose are discarded, so weight stays 78 and
				// flowrate 0.
				app.Run("tap " + _Name(T), "tap BtnFlowrate2", "type Input_Weight 60");
				Assert.Equal("A.8_Date_Popup_blue_drop_1", app.Get<UISprite>("BtnFlowrate2").spriteName);
				app.Run("tap BtnClose");
				body = DataBaseHandler.Instance().GetBodyInfo(_S(T));
				Assert.Equal("78/0", body.weight + "/" + body.flowrate);
			}
		}

		[Fact]
		public void ABeginAfterTheLastPeriodLastsTheAverageDuration()
		{
			// The last period began 23 days ago. A new begin today sets the cycle average to 23
			// days and gives the new period the 4-day average duration, ending at +4.
			using (App app = _Open(null, -23, -18))
			{
				app.Run("tap " + _Name(T), "tap BtnBegin", "tap BtnConfirm");
				Assert.Equal(4, _Days(DataBaseHandler.Instance().PeriodInfoMap[_S(T)].end_date));
				Assert.Equal(4 * 86400 + "/" + 23 * 86400, app.BaseValue("average_duration") + "/" + app.BaseValue("average_period"));
			}
		}

		/// <summary>
		/// Periods on 1-5 of the month two back and 1-5 of the month before; a mark on month m, day d.
		/// </summary>
		[Theory]
		[InlineData(1, 7, "BtnStop", 0, new[] { 0, 1, 0, 5, 1, 1, 1, 7 })]
		[InlineData(0, 0, "BtnBegin", 0, new[] { 0, 0, 0, 5, 1, 1, 1, 5 })]
		[InlineData(1, 3, "BtnBegin", 0, new[] { 0, 1, 0, 5, 1, 3, 1, 5 })]
		[InlineData(0, 1, "BtnBegin", 0, new[] { 0, 2, 0, 5, 1, 1, 1, 5 })]
		[InlineData(1, 5, "BtnStop", 0, new[] { 0, 1, 0, 5, 1, 1, 1, 4 })]
		[InlineData(1, 2, "BtnStop", CalendarMsg.DAY_LIMIT, null)]
		[InlineData(1, 15, "BtnStop", CalendarMsg.DAY_LIMIT, null)]
		[InlineData(0, 20, "BtnBegin", CalendarMsg.NEW_PERIOD_HINT, null)]
		[InlineData(0, 0, "BtnStop", CalendarMsg.MISS_START, null)]
		[InlineData(1, 1, "BtnStop", CalendarMsg.MISS_START, null)]
		[InlineData(1, 5, "BtnBegin", CalendarMsg.MISS_START, null)]
		public void PeriodMarksFollowTheRules(int month, int day, string button, int message, int[] expected)
		{
			// The 1st of the month two back. Month index 0 is that month and 1 the next.
			DateTime first = new DateTime(T.Year, T.Month, 1).AddMonths(-2);
			// Day 0 maps to the last day of the previous month, so date(0, 0) is the day before
			// the first period.
			Func<int, int, DateTime> date = (m, d) => first.AddMonths(m).AddDays(d - 1);
			using (App app = App.Home())
			{
				DataBaseHandler db = DataBaseHandler.Instance();
				db.UpdatePeriodInfo(_S(date(0, 1)), _S(date(0, 5)));
				db.UpdatePeriodInfo(_S(date(1, 1)), _S(date(1, 5)));
				Application.LoadLevel("Calendar_Main");
				// Pages back two months before tapping the cell named for date(month, day).
				app.Run("wait 0.1", "drag 600", "wait 1", "drag 600", "wait 1", "tap " + _Name(date(month, day)), "tap " + button, "tap BtnConfirm");

				// A null expectation means both periods stay unchanged. Each group of four ints is
				// begin month, begin day, end month, end day.
				expected = expected ?? new[] { 0, 1, 0, 5, 1, 1, 1, 5 };
				// For example, {0, 1, 0, 5, 1, 1, 1, 4} for Stop on day 5 of month 1 means Stop on
				// the current end moves it back a day. {0, 2, ...} for Begin on day 1 of month 0
				// moves that begin to day 2.
				int[][] pairs = Enumerable.Range(0, 2).Select(i => new[] { _S(date(expected[i * 4], expected[i * 4 + 1])), _S(date(expected[i * 4 + 2], expected[i * 4 + 3])) }).ToArray();
				// Only periods beginning before day 20 of month 1 are compared, which leaves out
				// predictions stored after them.
				int[][] periods = db.PeriodInfoMap.Values.Where(p => p.begin_date < _S(date(1, 20))).OrderBy(p => p.begin_date).Select(p => new[] { p.begin_date, p.end_date }).ToArray();
				Assert.Equal(pairs, periods);
				// The popup stays open only when a message is shown, and the box must carry that
				// message's content.
				Assert.Equal(message != 0, app.Find("DatePopup").activeSelf);
				MessageBox box = app.Get<MessageBox>("MessageBox");
				Assert.Equal(message == 0 ? "" : db.GetContent(message), box.Status == MessageBox.Type.Closed ? "" : box.label.text);
			}
		}

		[Fact]
		public void RemovingTheBeginOfATwoDayPeriodIsRefusedAndKeepsThePeriod()
		{
			// A period from two days ago to today. Removing its begin would leave a period too
			// short, so DAY_LIMIT shows and the end stays today.
			using (App app = _Open(null, -2, 0))
			{
				app.Run("tap " + _Name(T.AddDays(-2)), "tap BtnBegin", "tap BtnConfirm");
				Assert.Equal(DataBaseHandler.Instance().GetContent(CalendarMsg.DAY_LIMIT), app.Get<MessageBox>("MessageBox").label.text);
				DataBaseHandler.Instance().InIt();
				Assert.Equal(_S(T), DataBaseHandler.Instance().PeriodInfoMap[_S(T.AddDays(-2))].end_date);
			}
		}

		[Theory]
		[InlineData(-2, 3, "A.6_Tips3_")]
		[InlineData(-8, 0, "A.6_Tips8_")]
		[InlineData(-14, -10, "A.6_Tips_Pregnancy_")]
		[InlineData(-25, -21, "A.6_Tips_Safe_")]
		public void TodaysTipSlidesInWithTheDaysSpriteAndCyclesItsTextures(int begin, int end, string sprite)
		{
			// Today falls at a different place in the cycle in each case, and each place selects a
			// different tip sprite prefix.
			using (App app = _Open(null, begin, end))
			{
				app.Run("tap btnTips", "wait 0.5");
				Assert.StartsWith(sprite, app.Get<UISprite>("TipsContent").spriteName);
				Assert.Equal(Vector3.zero, app.Find("TodayTips").transform.localPosition);
				Assert.False(app.Find("MainPanel").activeSelf);
				// Samples the texture width every 0.03 s for 40 steps, appending it only when it
				// differs from the last one recorded.
				string seen = string.Empty;
				for (int i = 0; i < 40; i++)
				{
					int shown = app.Run("wait 0.03").Get<UITexture>("TodayTips").mainTexture.width;
					seen += seen.EndsWith(shown.ToString()) ? string.Empty : shown.ToString();
				}
				// Assert.Contains(seen, "1231231") checks that seen is a substring of that string,
				// so widths 1, 2 and 3 follow each other in order. The length check requires more
				// than three changes.
				Assert.Contains(seen, "1231231");
				Assert.True(seen.Length > 3);
				app.Run("tap BtnBack", "wait 0.5");
				// Back slides the tip panel out to x 1080 and shows the main panel again.
				Assert.Equal(1080f, app.Find("TodayTips").transform.localPosition.x);
				Assert.True(app.Find("MainPanel").activeSelf);
			}
		}

		[Fact]
		public void ChartSlidesUpWithPointsLinesAndMarkersAndScrollsMonths()
		{
			// The period starts today, and the body values give today one temperature point and
			// one weight point.
			using (App app = _Open(new Database.BodyInfo { temperature = 37.2f, weight = 60 }, 0, 4))
			{
				app.Run("tap " + _Name(T), "tap BtnChart", "wait 0.5");
				Assert.Equal(Vector3.zero, app.Find("ChartPanel").transform.localPosition);
				Assert.False(app.Find("MainPanel").activeSelf);
				Assert.Equal(T.Month + "/" + T.Year, _ChartBar(app));
				GameObject[] contents = GameObject.FindGameObjectsWithTag("CalendarChartContent");
				UISprite panel = contents[0].GetComponent<UISprite>();
				// Chart position for a day and a row: 50 units per day from the left edge, with
				// the height split into 26 rows from the top.
				Func<int, int, Vector2> point = (day, row) => new Vector2(-panel.width / 2f + 50 * (day - 1), panel.height / 2f - panel.height / 26f * row);
				// Each month content holds 31 points of one series, then 31 of the other. The next
				// test shows the first 31 carry temperature.
				Transform[] points = _Children(contents[0], "CalendarChartPoint");
				// A day with no body values, which is day 2 when today is the 1st.
				int other = T.Day == 1 ? 2 : 1;
				// Today's temperature 37.2 sits on row 9 and weight 60 on row 11. Days without
				// values sit on rows 14 and 16.
				Assert.Equal(new[] { point(T.Day, 9), point(T.Day, 11), point(other, 14), point(other, 16) },
					new[] { points[T.Day - 1], points[31 + T.Day - 1], points[other - 1], points[31 + other - 1] }.Select(p => (Vector2)p.localPosition));
				// The line of day n joins its point to day n+1's, where tomorrow's empty
				// temperature is on row 14. The sprite is centred between the two points, and its
				// width is the truncated length.
				Transform line = _Children(contents[0], "CalendarChartLine")[T.Day - 1];
				Vector2 from = point(T.Day, 9), to = point(T.Day + 1, 14);
				Assert.Equal(from + (to - from) / 2f, (Vector2)line.localPosition);
				Assert.Equal((int)(to - from).magnitude, line.GetComponent<UISprite>().width);
				Assert.Equal(point(T.Day, 1).x, _Children(contents[0], "CalendarChartPeriodLine")[0].localPosition.x);
				// The ovulation marker, index 2, sits at today+14, which may fall in the next
				// month's content.
				DateTime ovulation = T.AddDays(14);
				GameObject month = contents[ovulation.Month == T.Month ? 0 : 1];
				Transform marker = _Children(month, "CalendarChartPeriodLine")[2];
				Assert.True(marker.gameObject.activeSelf);
				Assert.Equal(-month.GetComponent<UISprite>().width / 2f + 50 * (ovulation.Day - 1), marker.localPosition.x);

				// A drag of 1500 shifts the contents by exactly that and the bar names the next
				// month. Two drags back then reach the month before today.
				app.Run("drag -1500");
				Assert.Equal(-1500f, contents[0].transform.localPosition.x);
				Assert.Equal(T.AddMonths(1).Month + "/" + T.AddMonths(1).Year, _ChartBar(app));
				app.Run("drag 1500", "drag 1500");
				Assert.Equal(T.AddMonths(-1).Month + "/" + T.AddMonths(-1).Year, _ChartBar(app));
				app.Run("tap BtnBack_Chart", "wait 0.5");
				Assert.Equal(-1920f, app.Find("ChartPanel").transform.localPosition.y);
				Assert.True(app.Find("MainPanel").activeSelf);
			}
		}

		[Fact]
		public void ChartDrawsTheLowestTemperatureThatThePopupStores()
		{
			using (App app = _Open(null, 0, 4))
			{
				// Stores 35.2 through the popup, then reopens today and charts it.
				app.Run("tap " + _Name(T), "type Input_Temperature 35.2", "tap BtnConfirm", "tap " + _Name(T), "tap BtnChart", "wait 0.5");
				GameObject content = GameObject.FindGameObjectsWithTag("CalendarChartContent")[0];
				UISprite panel = content.GetComponent<UISprite>();
				// The stored value lands on row 25, the bottom row of the 26-row formula.
				Assert.Equal(panel.height / 2f - panel.height / 26f * 25, _Children(content, "CalendarChartPoint")[T.Day - 1].localPosition.y);
			}
		}

		// ---- helpers ----

		/// <summary>
		/// Calendar_Main with a name, tutorial bits 0 and 1, a 4-day average duration, the logged
		/// periods (begin and end in days from today) and today's body values.
		/// </summary>
		private static App _Open(Database.BodyInfo today, params int[] periods)
		{
			// DataBaseHandler is filled before Calendar_Main loads, so the scene reads these
			// values when it starts.
			App app = App.Home();
			DataBaseHandler db = DataBaseHandler.Instance();
			db.UpdateBaseInfo("name", 0, "Lily");
			// The value 3 sets bits 0 and 1, so neither the agreement panel nor the calendar
			// tutorial steps in.
			db.UpdateBaseInfo("tutorial", 3, string.Empty);
			// Durations are stored in seconds, here 4 days.
			db.UpdateBaseInfo("average_duration", 4 * 86400, string.Empty);
			// periods holds begin and end pairs, so it needs an even count.
			for (int i = 0; i < periods.Length; i += 2)
				db.UpdatePeriodInfo(_S(T.AddDays(periods[i])), _S(T.AddDays(periods[i + 1])));
			if (today != null)
				db.UpdateBodyInfo(_S(T), today);
			Application.LoadLevel("Calendar_Main");
			return app.Run("wait 0.1");
		}

		private static int _S(DateTime date) { return CommonFunc.DateTimeToInt(date); }

		/// <summary>
		/// Whole days from today, assuming stored dates step by 86400 per day. For example,
		/// tomorrow gives 1.
		/// </summary>
		private static int _Days(int date) { return (date - _S(T)) / 86400; }

		/// <summary>
		/// Matches the day cell object names: year-month-day without zero padding.
		/// </summary>
		private static string _Name(DateTime date) { return date.Year + "-" + date.Month + "-" + date.Day; }

		private static Transform _Cell(App app, DateTime date) { return app.Find(_Name(date)).transform; }

		private static string _ChartBar(App app) { return app.Get<UILabel>("Month_Chart").text + "/" + app.Get<UILabel>("Year_Chart").text; }

		private static Transform[] _Children(GameObject parent, string name)
		{
			// Direct children only, in sibling order, filtered by object name. The indexes used in
			// the tests rely on that order.
			return Enumerable.Range(0, parent.transform.childCount).Select(parent.transform.GetChild).Where(c => c.gameObject.name == name).ToArray();
		}

		private static string _TopBar(App app) { return app.Get<UILabel>("Month").text + "/" + app.Get<UILabel>("Year").text; }

		/// <summary>
		/// The shown marks of a day cell: the bar's colour, heart, blue dot, note icon and rabbit.
		/// </summary>
		private static string _Marks(App app, DateTime date)
		{
			string marks = string.Empty;
			// Each active icon adds its sprite name with the calendar prefixes and suffix
			// stripped, or the icon name when the sprite is empty. The result reads like "pink
			// Heart".
			foreach (string icon in new[] { "ColorBar", "Heart", "BlueDot", "Tips", "Rabbit" })
			{
				UISprite sprite = _Cell(app, date).FindChild(icon).GetComponent<UISprite>();
				if (sprite.gameObject.activeSelf)
					marks += " " + (sprite.spriteName == string.Empty ? icon : sprite.spriteName.Replace("A.5_Calender_", string.Empty).Replace("_label@3x", string.Empty).Replace("A.8_Date_Popup_", string.Empty));
			}
			return marks.Trim();
		}
	}
}
