/*
 * Checks the home page's panels and buttons and the tutorial bits they read or set. Tests start
 * either from launch with new App or already at HomePage_Main with App.Home. Bit 0 follows the
 * agreement, bit 1 chooses between the calendar tutorial and main, and bit 2 is set on entering
 * the camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HomePageTests
	{
		[Fact]
		public void AgreementPanelShowsUntilAcceptedAndTheOtherPanelsClose()
		{
			// From launch, entering shows the agreement because bit 0 is clear.
			using (App app = new App().Run("wait 0.2", "tap BtnEnter", "wait 0.1"))
			{
				Assert.Contains("Notification: service started", app.Log.ToString());
				Assert.True(app.Find("UserAgreement").activeSelf);
				// BtnOK hides the agreement without setting bit 0. Only BtnAgree, after a reload,
				// sets it.
				app.Run("tap BtnOK");
				Assert.False(app.Find("UserAgreement").activeSelf);
				Assert.Equal(0, app.BaseValue("tutorial") & 1);
				app.Run("tap BtnCloseInstruction", "tap CloseOrientation");
				Assert.False(app.Find("Instruction").activeSelf);
				Assert.False(app.Find("OrientationNotify").activeSelf);

				Application.LoadLevel("HomePage_Main");
				app.Run("wait 0.1", "tap BtnAgree");
				Assert.False(app.Find("UserAgreement").activeSelf);
				Assert.Equal(1, app.BaseValue("tutorial") & 1);
			}
		}

		[Fact]
		public void CalendarButtonOpensTheTutorialUntilBitOneIsSet()
		{
			using (App app = App.Home().Run("tap BtnCalendar"))
			{
				Assert.Equal("Calendar_Tutorial", app.Scene);
				// The value 3 sets bit 1, so the same button then opens Calendar_Main.
				DataBaseHandler.Instance().UpdateBaseInfo("tutorial", 3, string.Empty);
				Application.LoadLevel("HomePage_Main");
				app.Run("wait 0.1", "tap BtnCalendar");
				Assert.Equal("Calendar_Main", app.Scene);
			}
		}

		[Fact]
		public void BunnyCamButtonSetsBitTwoAndGoesThroughLoading()
		{
			using (App app = App.Home().Run("tap BtnBunnyCam", "scene"))
			{
				Assert.Equal("Loading", app.Scene);
				Assert.True(app.Find("Explain").activeSelf);
				Assert.Equal(4, app.BaseValue("tutorial") & 4);
				app.Run("wait 0.1");
				Assert.Equal("BunnyCam_Main", app.Scene);
				// The flag is cleared once the camera scene has loaded.
				Assert.False(Loading.haveExplain);
			}
		}

		[Fact]
		public void BuyButtonOpensTheShopAndEscapeQuits()
		{
			using (App app = App.Home().Run("tap BtnBuy"))
			{
				Assert.Equal("Mall_Main", app.Scene);
			}
			using (App app = App.Home().Run("key Escape"))
			{
				Assert.True(app.Host.Quit);
			}
		}

		[Fact]
		public void OrientationCoroutineRunsOnTheFirstIPhoneLoadOnly()
		{
			// IsFirstLoad is set before the first load. After a round trip to the camera, the
			// reload no longer starts ShowOrientation.
			FirstLoad.IsFirstLoad = true;
			using (App app = App.Home(RuntimePlatform.IPhonePlayer))
			{
				Application.LoadLevel("HomePage_Main");
				app.Run("wait 0.1");
				Assert.Contains(Engine.RunningCoroutines(), name => name.Contains("ShowOrientation"));
				app.Run("tap BtnBunnyCam", "wait 0.1");
				Application.LoadLevel("HomePage_Main");
				app.Run("wait 0.1");
				Assert.DoesNotContain(Engine.RunningCoroutines(), name => name.Contains("ShowOrientation"));
			}
		}
	}
}
