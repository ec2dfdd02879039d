/*
 * Drives the Scan scene through scripted App sessions of taps, touches, waits and simulated target
 * tracking. It then checks scene changes, the saved unlock bits, camera focus log lines and how AR
 * objects are set up on each platform. Every session is opened in a using block so it is disposed
 * when the test ends. Static state that lasts between tests, such as the selected rabbit, is reset
 * or set before the scene loads.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Game.Tests
{
	public class ScanTests
	{
		/// <summary>
		/// Starts a home session on the given platform, records HomePage_Main as the scene Scan
		/// came from and next as where it goes, then loads Scan and lets it run for 0.1 s.
		/// </summary>
		private static App _Scan(RuntimePlatform platform, Scan.Scene next)
		{
			App app = App.Home(platform);
			Scan.set(Scan.Scene.HomePage_Main, next);
			Application.LoadLevel("Scan");
			return app.Run("wait 0.1");
		}

		[Fact]
		public void ALockedRabbitIsUnlockedByAScanAndBackRestoresThePreviousChoice()
		{
			// Resets the static selection to 0 through reflection, so a choice left over from
			// another test cannot change which rabbit is shown.
			typeof(BunnyCamMain).GetField("s_selected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
			using (App app = App.Home().Run("tap BtnBunnyCam", "wait 0.2", "tap BtnRabbit3", "tap BtnToScan", "wait 0.1"))
			{
				Assert.Equal("Scan", app.Scene);
				app.Run("target ImageTarget1 TRACKED", "wait 0.1");
				Assert.Equal("BunnyCam_Main", app.Scene);
				Assert.False(app.Find("BtnRabbit3").transform.FindChild("Lock").gameObject.activeSelf);
				// Tracking unlocked the third rabbit, so the saved mask is bit 0 plus bit 3: 1 | 8
				// = 9.
				Assert.Equal(1 | 1 << 3, app.BaseValue("rabbit_unlock"));
				Assert.Equal(DataBaseHandler.Instance().GetContent(21), app.Find("MsgBoxAutoDisappear").GetComponentInChildren<UILabel>().text);
				app.Run("wait 2");
				Assert.False(app.Find("MsgBoxAutoDisappear").activeSelf);

				// Choosing Rabbit5 and then backing out of Scan without scanning must change
				// neither the shown rabbit nor the mask.
				app.Run("tap BtnRabbit5", "tap BtnToScan", "wait 0.1", "tap BtnBack", "wait 0.1", "face 0 0 300 0 0 0", "wait 0.1");
				Assert.Equal("BunnyCam_Main", app.Scene);
				Assert.True(app.Find("Rabbit3").activeSelf);
				Assert.False(app.Find("Rabbit5").activeSelf);
				Assert.Equal(1 | 1 << 3, app.BaseValue("rabbit_unlock"));
			}
		}

		[Fact]
		public void TouchHidesTheTipsAndFocusesContinuouslyUntilReleased()
		{
			using (App app = _Scan(RuntimePlatform.Android, Scan.Scene.BunnyCam_Main))
			{
				Assert.True(app.Find("ScanText").activeSelf);
				Assert.False(app.Find("GameText").activeSelf);
				Assert.Equal(8, app.Get<UISpriteAnimation>("anim").framesPerSecond);
				// Log length before the touch, so only the lines the touch writes are checked.
				int from = app.Log.ToString().Length;
				app.Run("touch 500 500");
				Assert.False(app.Find("tipsBar").activeSelf);
				// Touching switches the camera to continuous autofocus and releasing returns it to
				// normal, in that order.
				Assert.Equal(new[] { "CameraDevice: focus FOCUS_MODE_CONTINUOUSAUTO", "CameraDevice: focus FOCUS_MODE_NORMAL" },
					app.Log.ToString().Substring(from).Split('\n').Where(l => l.StartsWith("CameraDevice")).Select(l => l.Trim()));
			}
			using (App app = _Scan(RuntimePlatform.Android, Scan.Scene.Game_Main))
			{
				Assert.True(app.Find("GameText").activeSelf);
				Assert.False(app.Find("ScanText").activeSelf);
			}
		}

		[Fact]
		public void OnAPhoneTheARPartsTurnOffTheirMeshesMaskAndFollowTheirTarget()
		{
			using (App app = _Scan(RuntimePlatform.Android, Scan.Scene.HomePage_Main))
			{
				Assert.Contains("QCAR: unity player AndroidUnityPlayer", app.Log.ToString());
				Assert.IsType<VuforiaBehaviourComponentFactory>(BehaviourComponentFactory.Instance);
				Assert.NotNull(app.Get<QCARBehaviour>("ARCamera"));
				Assert.Null(app.Get<MeshRenderer>("ImageTarget1"));
				Assert.Null(app.Get<MeshFilter>("ImageTarget1"));
				Assert.Null(app.Get<MeshRenderer>("Word"));
				Assert.DoesNotContain(Engine.LiveObjects(), go => go.name == "Text");
				Material mask = app.Get<MaskOutBehaviour>("MaskOut").maskMaterial;
				Assert.All(app.Get<Renderer>("MaskOut").sharedMaterials, m => Assert.Same(mask, m));

				TrackableBehaviour target = app.Get<TrackableBehaviour>("ImageTarget2");
				// Losing the target disables the model's renderer, collider and wireframe, and
				// detecting it again turns all three back on.
				target.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
				Assert.False(app.Get<Renderer>("Model2").enabled);
				Assert.False(app.Get<Collider>("Model2").enabled);
				Assert.False(app.Get<WireframeBehaviour>("Model2").enabled);
				target.OnTrackerUpdate(TrackableBehaviour.Status.DETECTED);
				Assert.True(app.Get<Renderer>("Model2").enabled);
				Assert.True(app.Get<Collider>("Model2").enabled);
				Assert.True(app.Get<WireframeBehaviour>("Model2").enabled);
			}
		}

		[Fact]
		public void InTheEditorTheARPartsKeepTheirMeshesAndMaterials()
		{
			using (App app = _Scan(RuntimePlatform.WindowsEditor, Scan.Scene.HomePage_Main))
			{
				Assert.Contains("QCAR: unity player PlayModeUnityPlayer", app.Log.ToString());
				Assert.NotNull(app.Get<MeshRenderer>("ImageTarget1"));
				Assert.NotNull(app.Find("Text"));
				// In the editor the MaskOut renderer keeps its own materials instead of the mask
				// material.
				Assert.DoesNotContain(app.Get<Renderer>("MaskOut").sharedMaterials, m => m == app.Get<MaskOutBehaviour>("MaskOut").maskMaterial);
			}
		}
	}
}
