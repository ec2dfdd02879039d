/*
 * Exercises the Calendar_Tutorial scene, which the home page opens while tutorial bit 1 is clear.
 * _Tutorial reaches it, and _Pick turns a target date into the selector taps that reach it from
 * the date the selector first shows. Each test then records or navigates and checks the stored
 * name, averages, period and tutorial bit, or the scenes and panels shown. Expected dates come
 * from s_today, so the cases are offsets from the run day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class CalendarTutorialTests
	{
		private static readonly DateTime s_today = DateTime.Now.Date;

		private static App _Tutorial()
		{
			// The wait lets the tutorial scene start before commands aim at it.
			return App.Home().Run("tap BtnCalendar", "wait 0.1");
		}

		/// <summary>
		/// Opens the selector of that button (it shows the date shown), steps to target and confirms.
		/// </summary>
		private static string[] _Pick(string button, DateTime shown, DateTime target)
		{
			List<string> taps = new List<string> { "tap " + button };
			// Years step down only while shown is in a later year, so the target must not be in a
			// later year than shown.
			for (; shown.Year > target.Year; shown = shown.AddYears(-1))
				taps.Add("tap Year/Minus");
			// The remaining gap is covered by day steps. For example, shown today-7 and target
			// today-9 gives two Day/Minus taps.
			int days = (shown - target).Days;
			taps.AddRange(Enumerable.Repeat(days > 0 ? "tap Day/Minus" : "tap Day/Plus", Math.Abs(days)));
			taps.Add("tap BtnConfirm");
			return taps.ToArray();
		}

		private static string _Title(DateTime date)
		{
			return date.Year + " 年 " + date.Month + " 月 " + date.Day + " 日";
		}

		[Fact]
		public void SetupStoresTheEntriesSlidesTheBarAndStepsThroughThePages()
		{
			// A 5-day period ending four days ago. The begin selector opens at today-7 and the end
			// selector at today.
			DateTime begin = s_today.AddDays(-9), end = s_today.AddDays(-4);
			using (App app = _Tutorial().Run("type Input_Name Alice", "type Input_Period 30"))
			{
				float barX = app.Find("TutorialBar").transform.localPosition.x;
				app.Run(_Pick("BtnBeginDate", s_today.AddDays(-7), begin)).Run(_Pick("BtnEndDate", s_today, end));
				app.Run("tap BtnRecord", "wait 0.5");

				Assert.Equal("Alice", DataBaseHandler.Instance().GetBaseInfo("name").desc);
				Assert.Equal(30 * 86400, app.BaseValue("average_period"));
				Assert.Equal(5 * 86400, app.BaseValue("average_duration"));
				Assert.Equal(CommonFunc.DateTimeToInt(end), DataBaseHandler.Instance().GetPeriodInfo(CommonFunc.DateTimeToInt(begin)).end_date);
				Assert.Equal(2, app.BaseValue("tutorial") & 2);
				// Recording slides the bar one 1080-unit page left.
				Assert.Equal(barX - 1080, app.Find("TutorialBar").transform.localPosition.x);
				Assert.False(app.Find("CalendarTutorial").activeSelf);
				// Exactly one page is active at a time, in order, and BtnNext after the last page
				// opens Calendar_Main.
				string[] pages = { "Tutorial1", "Tutorial2", "Tutorial3", "Tutorial4" };
				foreach (string page in pages)
				{
					Assert.Equal(page, pages.Single(p => app.Find(p).activeSelf));
					app.Run("tap BtnNext");
				}
				Assert.Equal("Calendar_Main", app.Scene);
			}
		}

		/// <summary>
		/// Name, period, begin and end dates (null: not picked), and the message id (0: stored).
		/// The day rules are tried in March of last year, the new-year rule from December to January.
		/// </summary>
		public static IEnumerable<object[]> Entries()
		{
			// Bounds in these cases: periods 26 and 35 are stored while 25 and 36 are not. Ends at
			// begin+3 and begin+10 are stored while begin+2 and begin+11 are not. dec.AddDays(16)
			// lands in January.
			DateTime m = new DateTime(s_today.Year - 1, 3, 10), dec = new DateTime(s_today.Year - 2, 12, 20);
			yield return new object[] { "", "28", m, m.AddDays(5), 2 };
			yield return new object[] { "Ann", "28", null, null, 4 };
			yield return new object[] { "Ann", "28", m, null, 4 };
			yield return new object[] { "Ann", "", m, m.AddDays(5), 3 };
			yield return new object[] { "Ann", "25", m, m.AddDays(5), 8 };
			yield return new object[] { "Ann", "36", m, m.AddDays(5), 8 };
			yield return new object[] { "Ann", "26", m, m.AddDays(3), 0 };
			yield return new object[] { "Ann", "35", m, m.AddDays(10), 0 };
			yield return new object[] { "Ann", "28", m, m.AddDays(-1), 1 };
			yield return new object[] { "Ann", "28", m, m.AddDays(2), 9 };
			yield return new object[] { "Ann", "28", m, m.AddDays(11), 9 };
			yield return new object[] { "Ann", "28", dec.AddDays(2), dec.AddDays(16), 0 };
			yield return new object[] { "Ann", "28", dec, dec.AddDays(16), 5 };
		}

		[Theory]
		[MemberData(nameof(Entries))]
		public void RecordShowsTheMessageOfTheFirstBrokenRuleAndStoresNothing(string name, string period, DateTime? begin, DateTime? end, int message)
		{
			using (App app = _Tutorial())
			{
				if (name != "")
					app.Run("type Input_Name " + name);
				if (period != "")
					app.Run("type Input_Period " + period);
				if (begin != null)
					app.Run(_Pick("BtnBeginDate", s_today.AddDays(-7), begin.Value));
				if (end != null)
					app.Run(_Pick("BtnEndDate", s_today, end.Value));
				app.Run("tap BtnRecord");

				Assert.Equal(message != 0, app.Find("MessageBox").activeSelf);
				Assert.Equal(message != 0 ? 0 : 2, app.BaseValue("tutorial") & 2);
				// On a message nothing is stored: the name stays empty, the averages keep 28 and 7
				// days, and no period exists.
				if (message != 0)
				{
					Assert.Equal(DataBaseHandler.Instance().GetContent(message), app.Get<MessageBox>("MessageBox").label.text);
					Assert.Equal("", DataBaseHandler.Instance().GetBaseInfo("name").desc);
					Assert.Equal(28 * 86400, app.BaseValue("average_period"));
					Assert.Equal(7 * 86400, app.BaseValue("average_duration"));
					Assert.Empty(DataBaseHandler.Instance().PeriodInfoMap);
				}
			}
		}

		[Fact]
		public void DateSelecterStepsEachFieldSnapsToNowAndConfirmsIntoTheButton()
		{
			DateTime shown = s_today.AddDays(-7);
			// moved applies the same six steps as the taps below, in the same order.
			DateTime moved = shown.AddYears(-1).AddMonths(-1).AddDays(-1).AddYears(1).AddMonths(1).AddDays(1);
			using (App app = _Tutorial().Run("tap BtnBeginDate"))
			{
				Assert.Equal(_Title(shown), app.Get<UILabel>("Title").text);
				app.Run("tap Year/Minus", "tap Month/Minus", "tap Day/Minus", "tap Year/Plus", "tap Month/Plus", "tap Day/Plus");
				Assert.Equal(_Title(moved), app.Get<UILabel>("Title").text);
				Assert.Equal(moved.Day.ToString(), app.Find("Day").transform.FindChild("Label").GetComponent<UILabel>().text);

				// One more month forward would pass today, so the selector shows today.
				app.Run("tap Month/Plus");
				Assert.Equal(_Title(s_today), app.Get<UILabel>("Title").text);
				app.Run("tap BtnConfirm");
				Assert.False(app.Find("DateSelecter").activeSelf);
				// The button shows month/day of the confirmed date.
				Assert.Equal(s_today.Month + "/" + s_today.Day, app.Get<UILabel>("BtnBeginDate").text);
			}
		}

		[Fact]
		public void BackGoesHomeAndARGoesThroughLoadingToTheCamera()
		{
			using (App app = _Tutorial().Run("tap BtnBack"))
			{
				Assert.Equal("HomePage_Main", app.Scene);
			}
			using (App app = _Tutorial().Run("tap BtnAR", "scene"))
			{
				Assert.Equal("Loading", app.Scene);
				Assert.True(app.Find("Explain").activeSelf);
				app.Run("wait 0.1");
				Assert.Equal("BunnyCam_Main", app.Scene);
			}
		}

		[Fact]
		public void NameShowsAtMostItsFirstTenCharacters()
		{
			using (App app = _Tutorial().Run("type Input_Name ABCDEFGHIJKL"))
			{
				// The label under the input shows at most ten characters, and a shorter later
				// entry replaces it.
				UILabel shown = app.Find("Input_Name").GetComponentInChildren<UILabel>();
				Assert.Equal("ABCDEFGHIJ", shown.text);
				app.Run("type Input_Name Bob");
				Assert.Equal("Bob", shown.text);
			}
		}
	}
}
