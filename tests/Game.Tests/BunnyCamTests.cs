/*
 * Drives the face camera scene through the host's text commands (tap, wait, face, send, animstate,
 * gui) and checks what each step leaves in the live objects, the log and the data folder. Each
 * test opens the scene with _Open, which resets the chosen rabbit and walks in from the home page,
 * then keeps calling Run on the same App, which the using block disposes at the end. The helpers
 * _Active and _Locks read state by object name, so renaming an object in the scene breaks them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BunnyCamTests
	{
		/// <summary>
		/// The face camera reached from the home page, with the first rabbit chosen.
		/// </summary>
		private static App _Open(RuntimePlatform platform = RuntimePlatform.Android)
		{
			// Puts the first rabbit back as chosen through reflection on the private static field,
			// so each test starts from rabbit 0 whatever an earlier test left there.
			typeof(BunnyCamMain).GetField("s_selected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
			return App.Home(platform).Run("tap BtnBunnyCam", "wait 0.2");
		}

		private static bool _Active(App app, string name)
		{
			return app.Find(name).activeInHierarchy;
		}

		private static string _Locks(App app)
		{
			// Builds one digit for each of BtnRabbit0 to BtnRabbit8, '1' where that button's Lock
			// child is on. It reads activeSelf, so a lock counts even while its bar is hidden. For
			// example, "011111111" means only rabbit 0 is unlocked.
			return string.Concat(Enumerable.Range(0, 9).Select(i => app.Find("BtnRabbit" + i).transform.FindChild("Lock").gameObject.activeSelf ? 1 : 0));
		}

		[Fact]
		public void TheChosenEffectShowsOnlyWithAFaceWhichThePivotFollows()
		{
			using (App app = _Open())
			{
				Assert.Equal("BunnyCam_Main", app.Scene);
				Assert.False(_Active(app, "Rabbit0"));
				Assert.True(_Active(app, "TipsBar"));
				Assert.Contains("Face Not Detected", app.Run("gui").Log.ToString());
				// The face arrives as (10, 20, 300) and angle 30, and the pivot ends at (10, -20,
				// 300): the second coordinate is negated and the last number becomes its z angle.
				app.Run("face 10 20 300 0 0 30", "wait 0.1", "gui");
				Assert.True(_Active(app, "Rabbit0"));
				Assert.False(_Active(app, "TipsBar"));
				Assert.Equal(new Vector3(10, -20, 300), app.Find("Face Pivot").transform.position);
				Assert.Equal(30, app.Find("Face Pivot").transform.localEulerAngles.z, 2);
				Assert.Contains("gui: Face Detected", app.Log.ToString());
				app.Run("face off", "wait 0.1");
				Assert.False(_Active(app, "Rabbit0"));
				Assert.True(_Active(app, "TipsBar"));
			}
		}

		[Fact]
		public void AnUnlockedRabbitReplacesTheShownOneAndALockedOneAsksForAScan()
		{
			using (App app = _Open())
			{
				// Since << binds tighter than |, this stores 1 | 64 = 65, with bits 0 and 6 set,
				// so rabbits 0 and 6 are unlocked and rabbit 3 is not. The level is loaded again
				// so the locks are read from the stored value.
				DataBaseHandler.Instance().UpdateBaseInfo("rabbit_unlock", 1 | 1 << 6, string.Empty);
				Application.LoadLevel("BunnyCam_Main");
				app.Run("wait 0.1", "face 0 0 300 0 0 0", "wait 1");
				Transform tips = app.Find("TipsBar").transform;
				Assert.True(_Active(app, "Rabbit0"));
				// After a second with a face the bar stands near 270 degrees, and after the switch
				// to rabbit 6 it stands near 0. The ranges allow for float error.
				Assert.InRange(tips.localEulerAngles.z, 269, 270);
				app.Run("tap BtnRabbit6");
				Assert.False(_Active(app, "Rabbit0"));
				Assert.True(_Active(app, "Rabbit6"));
				Assert.Contains("Select event is Huahuzi", app.Log.ToString());
				Assert.Equal("请在正常光线下，保持脸部在绿色区域内进行识别", app.Get<UILabel>("TipbarLabel").text);
				app.Run("wait 1");
				Assert.InRange(tips.localEulerAngles.z, 0, 1);

				app.Run("tap BtnRabbit3");
				Assert.True(_Active(app, "ScanPannel"));
				Assert.False(_Active(app, "Rabbit6"));
				// Closing the scan and losing and finding the face again brings back rabbit 6, the
				// last unlocked choice, not the locked rabbit 3.
				app.Run("tap BtnCloseScan", "face off", "face 0 0 300 0 0 0");
				Assert.False(_Active(app, "ScanPannel"));
				Assert.True(_Active(app, "Rabbit6"));
				Assert.False(_Active(app, "Rabbit3"));
			}
		}

		[Fact]
		public void CheatsLockOrUnlockAllAndTheValueIsStored()
		{
			using (App app = _Open())
			{
				// On a fresh data folder only rabbit 0 is open. BtnCheat1 stores 1023 (ten bits
				// set, for nine buttons), and the value survives a reload. BtnCheat0 stores 0.
				Assert.Equal("011111111", _Locks(app));
				app.Run("tap BtnCheat1");
				Assert.Equal("000000000", _Locks(app));
				Assert.Equal(1023, app.BaseValue("rabbit_unlock"));
				Application.LoadLevel("BunnyCam_Main");
				app.Run("wait 0.1");
				Assert.Equal("000000000", _Locks(app));
				app.Run("tap BtnCheat0");
				Assert.Equal("111111111", _Locks(app));
				Assert.Equal(0, app.BaseValue("rabbit_unlock"));
			}
		}

		[Fact]
		public void TurnOverRestartsTrackingMirroredWithTheFrontCameraAndBackGoesHome()
		{
			using (App app = _Open().Run("face 10 20 300 0 0 30", "tap BtnTurnOver", "wait 0.1"))
			{
				// The two log lines must be adjacent: the tracker is released before the front
				// camera starts. With the front camera the pivot is mirrored, x going from 10 to
				// -10 and the angle from 30 to 330 (360 - 30).
				Assert.Contains("FaceTracker: released" + System.Environment.NewLine + "FaceTracker: front camera started", app.Log.ToString());
				Assert.Equal(new Vector3(-10, -20, 300), app.Find("Face Pivot").transform.position);
				Assert.Equal(330, app.Find("Face Pivot").transform.localEulerAngles.z, 2);
				app.Run("tap BtnTurnOver", "wait 0.1");
				Assert.EndsWith("FaceTracker: back camera started, mode 1, rotation 3" + System.Environment.NewLine, app.Log.ToString());
				Assert.Equal(10, app.Find("Face Pivot").transform.position.x);
				app.Run("tap BtnBack");
				Assert.Equal("HomePage_Main", app.Scene);
			}
		}

		[Fact]
		public void PhotoGivesThePreviewsToTheFilterPanelWhileTrackingPauses()
		{
			// The photo comes out 1080 by 1920 with exactly three previews, each 266 high. Tapping
			// a preview puts a new texture object on the photo, of the same height.
			using (App app = _Open().Run("face 0 0 300 0 0 0", "wait 0.1", "tap BtnPhoto", "wait 0.3"))
			{
				UITexture photo = app.Get<UITexture>("FilterPhoto");
				Assert.True(_Active(app, "FilterView"));
				Assert.False(_Active(app, "Rabbit0"));
				Assert.Equal(1080, photo.mainTexture.width);
				Assert.Equal(1920, photo.mainTexture.height);
				for (int i = 0; i < 3; i++)
					Assert.Equal(266, app.Get<UITexture>("Preview" + i).mainTexture.height);
				Assert.Null(GameObject.Find("Preview3"));

				Texture shot = photo.mainTexture;
				app.Run("tap Preview1");
				Assert.NotSame(shot, photo.mainTexture);
				Assert.Equal(1920, photo.mainTexture.height);
				app.Run("tap BtnFilterBack");
				Assert.False(_Active(app, "FilterView"));
				Assert.True(_Active(app, "Rabbit0"));
			}
		}

		[Fact]
		public void PhotoInTheEditorReadsTheCapturedScreenshotBack()
		{
			// The file is deleted first, so File.Exists later shows that this run wrote it. The
			// top bar is hidden 0.1 seconds after the tap and shown again by 0.6.
			string file = Application.streamingAssetsPath + "/Screenshot.png";
			File.Delete(file);
			using (App app = _Open(RuntimePlatform.WindowsEditor).Run("tap BtnPhoto", "wait 0.1"))
			{
				Assert.False(_Active(app, "TopBar"));
				app.Run("wait 0.5");
				Assert.True(_Active(app, "TopBar"));
				Assert.True(File.Exists(file));
				Assert.True(_Active(app, "FilterView"));
				Assert.Equal(1920, app.Get<UITexture>("FilterPhoto").mainTexture.height);
			}
		}

		/// <summary>
		/// On Android the recorder's log lines carry the "aipai." prefix and on iPhone they don't,
		/// and the two platforms show different texts for the enable check and the start button.
		/// </summary>
		[Theory]
		[InlineData(RuntimePlatform.Android, "aipai.RecNow: recording started", "aipai.RecNow: video store shown", "Yes, enable", "Recording Now")]
		[InlineData(RuntimePlatform.IPhonePlayer, "RecNow: recording started", "RecNow: library view shown", "No, not Support", "Fail to start recording, error code:-1")]
		public void VideoRecordsEightSecondsWithTheBarsHidden(RuntimePlatform platform, string started, string shown, string enable, string recording)
		{
			using (App app = _Open(platform).Run("tap BtnVideo", "wait 1"))
			{
				Assert.Contains(started, app.Log.ToString());
				Assert.False(_Active(app, "TopBar") || _Active(app, "BottomBar") || _Active(app, "RabbitBar"));
				Assert.True(_Active(app, "Logo"));
				// By 8.5 seconds after the tap the video page has not been shown, and by 9.6 it
				// has, along with the bars coming back and the logo going.
				app.Run("wait 7.5");
				Assert.DoesNotContain(shown, app.Log.ToString());
				app.Run("wait 1.1");
				Assert.Contains(shown, app.Log.ToString());
				Assert.True(_Active(app, "TopBar") && _Active(app, "BottomBar") && _Active(app, "RabbitBar"));
				Assert.False(_Active(app, "Logo"));

				Assert.Equal(enable, app.Run("tap BtnCheckRecEnable").Get<UILabel>("Infomations").text);
				Assert.Equal(recording, app.Run("tap BtnStartRecRecord").Get<UILabel>("Infomations").text);
				// Only the log written after this mark is searched, so the earlier message can't
				// satisfy the check. On both platforms the library button logs the prefixed line.
				int mark = app.Log.ToString().Length;
				app.Run("tap BtnStopRecord", "tap BtnShowLibrary");
				Assert.Contains("aipai.RecNow: video store shown", app.Log.ToString().Substring(mark));
			}
		}

		[Fact]
		public void FireRabbitFlamesFollowThePivotAndHitTheRabbitInTheZone()
		{
			// BtnCheat1 unlocks every rabbit so rabbit 2 can be chosen. The flames take the
			// pivot's place, y negated, and its 30 degree angle.
			using (App app = _Open().Run("tap BtnCheat1", "face 5 6 300 0 0 30", "wait 0.1", "tap BtnRabbit2", "wait 0.1"))
			{
				Assert.True(_Active(app, "Flames"));
				Assert.Equal(new Vector3(5, -6, 300), app.Find("FireFlames").transform.localPosition);
				Assert.Equal(30, app.Find("FireFlames").transform.localEulerAngles.z, 2);
				// Setting the animator's state by hand chooses which flame cube shows: Walk02
				// turns on FlameCube2 and leaves FlameCube1 off.
				app.Run("animstate RabbitModel Walk02");
				Assert.True(_Active(app, "FlameCube2"));
				Assert.False(_Active(app, "FlameCube1"));

				Animator animator = app.Get<Animator>("RabbitModel");
				BoxCollider rabbit = app.Get<BoxCollider>("RabbitModel");
				Assert.False(app.Find("FlameSource").rigidbody.useGravity);
				// A flame entering the hit zone does not hit the rabbit; only entering the
				// rabbit's own collider sets IsHit. In the zone, the rabbit entering turns its
				// collider off, a flame entering turns it back on, and the flame leaving turns it
				// off again.
				app.Run("send FlameSource OnTriggerEnter HitZone");
				Assert.False(animator.GetBool("IsHit"));
				app.Run("send FlameSource OnTriggerEnter RabbitModel");
				Assert.True(animator.GetBool("IsHit"));
				app.Run("send HitZone OnTriggerEnter RabbitModel");
				Assert.False(rabbit.enabled);
				app.Run("send HitZone OnTriggerEnter FlameSource");
				Assert.True(rabbit.enabled);
				app.Run("send HitZone OnTriggerExit FlameSource");
				Assert.False(rabbit.enabled);

				app.Run("tap BtnRabbit1");
				Assert.False(_Active(app, "Flames"));
			}
		}

		[Fact]
		public void LightningTextureAndSoundFollowTheirRabbitsState()
		{
			using (App app = _Open().Run("tap BtnCheat1", "face 0 0 300 0 0 0", "wait 0.1", "tap BtnRabbit4", "wait 0.1"))
			{
				Assert.False(_Active(app, "Lightning"));
				// Setting the effect's flag shows the lightning and sets its animator's IsFlashing
				// within 0.1 seconds.
				app.Get<LightEffect>("Rabbit4").isFlashing = true;
				app.Run("wait 0.1");
				Assert.True(_Active(app, "Lightning"));
				Assert.True(app.Get<Animator>("Lightning").GetBool("IsFlashing"));

				app.Run("tap BtnRabbit3", "wait 0.1");
				Renderer body = app.Get<Renderer>("Body");
				Assert.Equal("White", body.material.mainTexture.name);
				app.Get<ChangeTexture>("Rabbit3").isBlack = true;
				app.Run("wait 0.1");
				Assert.Equal("Black", body.material.mainTexture.name);

				// The first BtnSound tap sets the clip "qinqin" and the second switches it to
				// "qinqin_option2" and leaves it playing.
				app.Run("tap BtnRabbit5", "wait 0.1", "tap BtnSound");
				AudioSource audio = app.Get<AudioSource>("Rabbit5");
				Assert.Equal("qinqin", audio.clip.name);
				app.Run("tap BtnSound");
				Assert.Equal("qinqin_option2", audio.clip.name);
				Assert.True(audio.isPlaying);
			}
		}

		[Fact]
		public void GifTakesFiveTimedShotsWithTheUiHiddenForEach()
		{
			// The mask shows at once. The UI is hidden by 2.1 seconds and back by 3.1 with the
			// counter at 4, and by 8.1 the five shots ScreenShot10 to ScreenShot14 are written and
			// the counter reads 5. After a second run the folder holds six files in all.
			using (App app = _Open().Run("tap BtnGif"))
			{
				Assert.True(_Active(app, "GifMask"));
				app.Run("wait 2.1");
				Assert.False(_Active(app, "UI Root"));
				app.Run("wait 1");
				Assert.True(_Active(app, "UI Root"));
				Assert.Equal("4", app.Get<UILabel>("LbNumber").text);
				app.Run("wait 5");
				for (int i = 10; i < 15; i++)
					Assert.True(File.Exists(app.Data + "/ScreenShot/ScreenShot" + i + ".jpg"));
				Assert.Equal("5", app.Get<UILabel>("LbNumber").text);
				Assert.False(_Active(app, "GifMask"));
				Assert.True(_Active(app, "UI Root"));
				app.Run("tap BtnGif", "wait 8");
				Assert.Equal(6, Directory.GetFiles(app.Data + "/ScreenShot").Length);
			}
		}
	}
}
