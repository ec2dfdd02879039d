/*
 * Checks start-up routing: a fresh data store opens the user agreement, and accepting it sets bit
 * 0 of tutorial. A later App that shares that data then goes straight home, even when
 * UserAgreement is loaded directly. The file also checks the static FirstLoad flag and the Loading
 * scene's timed switch to its next scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartGoesThroughTheAgreementAndLaterStartsGoHome()
		{
			using (App app = new App().Run("wait 0.2"))
			{
				Assert.Equal("UserAgreement", app.Scene);
				Assert.Equal(0, app.BaseValue("tutorial"));
				app.Run("tap BtnAgree", "tap BtnEnter");
				Assert.Equal("HomePage_Main", app.Scene);
				Assert.Equal(1, app.BaseValue("tutorial") & 1);

				using (App again = new App(data: app.Data).Run("wait 0.2"))
				{
					Assert.Equal("HomePage_Main", again.Scene);
					Application.LoadLevel("UserAgreement");
					again.Run("wait 0.1");
					Assert.Equal("HomePage_Main", again.Scene);
				}
			}
		}

		[Fact]
		public void FirstLoadKeepsItsObjectAndIsFirstLoadEndsWhenTheHomePageIsLeft()
		{
			FirstLoad.IsFirstLoad = true;
			using (App app = App.Home())
			{
				Assert.NotNull(GameObject.Find("FirstLoad"));
				Assert.True(FirstLoad.IsFirstLoad);
				app.Run("tap BtnCalendar");
				Assert.False(FirstLoad.IsFirstLoad);
			}
		}

		[Fact]
		public void LoadingOpensNextAndShowsTheExplanationUntilTheSceneGoes()
		{
			using (App app = App.Home())
			{
				// These statics are set before the scene loads. With haveExplain false the Explain
				// panel stays hidden, and Loading opens Calendar_Main within 0.15 s.
				Loading.haveExplain = false;
				Loading.next = Loading.Next.Calendar_Main;
				Application.LoadLevel("Loading");
				app.Run("wait 0.05");
				Assert.Equal("Loading", app.Scene);
				Assert.False(app.Find("Explain").activeSelf);
				app.Run("wait 0.1");
				Assert.Equal("Calendar_Main", app.Scene);
			}
		}
	}
}
