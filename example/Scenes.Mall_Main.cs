using System;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The shop page; SHOP_URL, when given, points its XML address at another server.
		/// </summary>
		private static void _MallMain()
		{
			MallMain main = Add<MallMain>("MallMain");
			string url = Environment.GetEnvironmentVariable("SHOP_URL");
			if (!string.IsNullOrEmpty(url))
				main.strURL = url;
			main.BackButton = Add<UIButton>("BackButton", main.gameObject);
			main.ShoppingCart = Add<UITexture>("ShoppingCart", main.gameObject);
			main.ShoppingCart.gameObject.AddComponent<UIButton>();
			main.maskObj = Obj("maskObj", main.gameObject, false);
			main.lbTips = Label("lbTips", main.maskObj);
		}
	}
}
