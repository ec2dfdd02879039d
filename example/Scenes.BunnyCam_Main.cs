using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Stands in for the image effects on the effect camera, enabled one at a time for the
		/// previews.
		/// </summary>
		private class ImageEffect : MonoBehaviour { }

		private static void _BunnyCamMain()
		{
			GameObject camera = Add<Camera>("Main Camera").gameObject;
			camera.tag = "MainCamera";
			RigidFaceTracking tracking = Add<RigidFaceTracking>("BackgroundPlane");
			tracking.MirrorVideo = false;

			GameObject faceObject = Obj("faceObject");
			GameObject[] rabbits = new GameObject[9];
			for (int i = 0; i < rabbits.Length; i++)
				rabbits[i] = Obj("Rabbit" + i, faceObject, false);

			GameObject ui = Obj("UI Root");
			BunnyCamMain main = Add<BunnyCamMain>("MainPanel", ui);
			GameObject panel = main.gameObject;
			main.mainPanel = panel;
			main.rabbits = rabbits;
			main.faceTracking = tracking;
			GameObject tipsBar = Obj("TipsBar", panel);
			Label("TipbarLabel", tipsBar);
			List<Transform> rotated = new List<Transform> { tipsBar.transform };
			GameObject topBar = Obj("TopBar", panel);
			foreach (string name in new[] { "BtnTurnOver", "BtnBack" })
				rotated.Add(Obj(name, topBar).transform);
			GameObject bottomBar = Obj("BottomBar", panel);
			foreach (string name in new[] { "BtnPhoto", "BtnVideo", "BtnCheat0", "BtnCheat1" })
				rotated.Add(Obj(name, bottomBar).transform);
			Set(main, "m_UINeedToRotate", rotated.ToArray());
			GameObject grid = Obj("Grid", Obj("Scroll View", Obj("RabbitBar", panel)));
			for (int i = 0; i < rabbits.Length; i++)
				Obj("Lock", Obj("BtnRabbit" + i, grid));
			Obj("Logo", panel, false);

			main.infomations = Label("Infomations", panel);
			Button("BtnCheckRecEnable", panel, main.CheckRecEnable);
			Button("BtnStartRecRecord", panel, main.StartRecRecord);
			Button("BtnStopRecord", panel, main.StopRecord);
			Button("BtnShowLibrary", panel, main.ShowLibrary);

			main.scanPannel = Obj("ScanPannel", ui, false);
			main.btnToScan = Obj("BtnToScan", main.scanPannel);
			main.BtnCloseScan = Obj("BtnCloseScan", main.scanPannel);
			main.msgBoxNormal = MsgBox("MsgBoxNormal", ui);
			main.msgBoxAutoDisappear = MsgBox("MsgBoxAutoDisappear", ui);
			Set(main, "LightScreenEffect", Obj("LightScreenEffect", ui, false));

			Camera effectCamera = Add<Camera>("EffectCamera");
			BunnyCamEffectControler controler = effectCamera.gameObject.AddComponent<BunnyCamEffectControler>();
			controler.rt_small = new RenderTexture(150, 266, 24);
			controler.rt_big = new RenderTexture(1080, 1920, 24);
			controler.mainPanel = main;
			controler.effects = new MonoBehaviour[3];
			for (int i = 0; i < controler.effects.Length; i++)
			{
				controler.effects[i] = effectCamera.gameObject.AddComponent<ImageEffect>();
				controler.effects[i].enabled = false;
			}
			main.effectControler = controler;

			Add<UITexture>("PhotoTexture", ui);
			BunnyCamFilter filter = Add<BunnyCamFilter>("FilterPanel", ui);
			filter.effectControler = controler;
			filter.panel = Obj("FilterView", filter.gameObject, false);
			filter.photo = Add<UITexture>("FilterPhoto", filter.panel);
			filter.btnBack = Obj("BtnFilterBack", filter.panel);
			filter.previewTemplate = Add<UITexture>("PreviewTemplate", filter.panel, false).gameObject;
			controler.filterPanel = filter;

			// The fire rabbit: its flame hits the rabbit's collider, which is on while the flame is in the zone.
			GameObject model = Obj("RabbitModel", rabbits[2]);
			model.tag = "Rabbit";
			Animator animator = model.AddComponent<Animator>();
			BoxCollider rabbitCollider = model.AddComponent<BoxCollider>();
			rabbitCollider.enabled = false;
			FlameHitTest hit = Add<FlameHitTest>("FlameSource", rabbits[2]);
			hit.tag = "FireFlame";
			hit.gameObject.AddComponent<Rigidbody>();
			Set(hit, "SourceTrigger", hit.gameObject.AddComponent<BoxCollider>());
			Set(hit, "RabbitTrigger", rabbitCollider);
			Set(hit, "RabbitAnimator", animator);
			ColliderESta zone = Add<ColliderESta>("HitZone", rabbits[2]);
			zone.gameObject.AddComponent<BoxCollider>();
			Set(zone, "targetCollider", rabbitCollider);
			IsActive flames = Add<IsActive>("FlameCubes", Obj("FireFlames"));
			Obj("Flames", flames.gameObject);
			Set(flames, "Refernce", rabbits[2]);
			Set(flames, "RabbitAnim", animator);
			Set(flames, "FlameCube", new[] { Obj("FlameCube1", flames.gameObject), Obj("FlameCube2", flames.gameObject) });

			ChangeTexture change = rabbits[3].AddComponent<ChangeTexture>();
			change.body = new[] { Add<MeshRenderer>("Body", rabbits[3]).gameObject };
			change.texture_black = new Texture2D(2, 2) { name = "Black" };
			change.texture_write = new Texture2D(2, 2) { name = "White" };

			Set(rabbits[4].AddComponent<LightEffect>(), "LightingController", Add<Animator>("Lightning", rabbits[4]));

			rabbits[5].AddComponent<AudioSource>();
			SwitchSound sound = rabbits[5].AddComponent<SwitchSound>();
			sound.AudioName = "qinqin";
			Button("BtnSound", rabbits[5], sound.OnSelectivePlay);

			GifMgr gif = Add<GifMgr>("GifMgr");
			gif.UIRoot = ui.transform;
			gif.MainCameraTrans = camera.transform;
			gif.maskPanle = Obj("GifMask", ui, false);
			gif.LbTitle = Label("LbTitle", gif.maskPanle);
			gif.lbNumber = Label("LbNumber", gif.maskPanle);
			Button("BtnGif", panel, gif.beginCreateGif);
		}
	}
}
