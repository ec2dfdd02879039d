using UnityEngine;
using Vuforia;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The scan screen with its AR camera, two image targets, an occlusion mask and a word target.
		/// </summary>
		private static void _Scan()
		{
			Scan scan = Add<Scan>("Scan");
			GameObject root = scan.gameObject;
			scan.image = Obj("image", root);
			scan.tipsBar = Obj("tipsBar", root);
			scan.anim = Add<UISpriteAnimation>("anim", root);
			scan.GameText = Obj("GameText", root);
			scan.ScanText = Obj("ScanText", root);
			Obj("BtnBack", root);

			GameObject camera = Obj("ARCamera");
			camera.tag = "MainCamera";
			camera.AddComponent<KeepAliveBehaviour>();
			camera.AddComponent<VideoBackgroundBehaviour>();

			for (int i = 1; i <= 2; i++)
			{
				GameObject target = Obj("ImageTarget" + i);
				target.tag = "VuforiaTarget";
				Set(target.AddComponent<TrackableBehaviour>(), "mTrackableName", "RabbitCard" + i);
				target.AddComponent<DefaultTrackableEventHandler>();
				target.AddComponent<MeshFilter>();
				target.AddComponent<MeshRenderer>();
				target.AddComponent<TurnOffBehaviour>();
				target.AddComponent<WireframeTrackableEventHandler>();
				GameObject model = Obj("Model" + i, target);
				model.AddComponent<MeshRenderer>();
				model.AddComponent<BoxCollider>();
				model.AddComponent<WireframeBehaviour>();
			}

			GameObject mask = Obj("MaskOut", camera);
			mask.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
			mask.AddComponent<MaskOutBehaviour>().maskMaterial = new Material(Shader.Find("DepthMask"));

			GameObject word = Obj("Word");
			word.AddComponent<WordBehaviour>();
			word.AddComponent<MeshRenderer>();
			word.AddComponent<TurnOffWordBehaviour>();
			Obj("Text", word);
		}
	}
}
