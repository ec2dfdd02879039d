/*
 * Checks the shop scene against a local HTTP server. ShopServer serves one coupon list and its
 * image, and the test points SHOP_URL at it and opens the shop. It checks the stored shop info,
 * the image cache file, the shown texture and the opened link. It then stops the server and checks
 * that the cached image and stored info remain while a failure tip shows.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MallTests
	{
		/// <summary>
		/// Serves the coupon XML and its PNG on 127.0.0.1 until disposed.
		/// </summary>
		private sealed class ShopServer : IDisposable
		{
			private readonly HttpListener m_listener = new HttpListener();
			public readonly string Url;

			public ShopServer()
			{
				// Binding port 0 lets the OS pick a free port, which is released and then reused
				// as the listener's prefix.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				// The 64-wide PNG lets the tests recognise the served image by its width.
				byte[] png = new Texture2D(64, 32).EncodeToPNG();
				byte[] xml = Encoding.UTF8.GetBytes("<CouponSections><updateDate>2026-12-01</updateDate><item><imgurl>" + Url
					+ "coupon.png</imgurl><gotolink>" + Url + "deal</gotolink></item></CouponSections>");
				m_listener.Prefixes.Add(Url);
				m_listener.Start();
				// Answers requests in the background: paths ending in .png get the image and all
				// others get the XML.
				Task.Run(() =>
				{
					while (m_listener.IsListening)
					{
						HttpListenerContext context = m_listener.GetContext();
						byte[] body = context.Request.Url.AbsolutePath.EndsWith(".png") ? png : xml;
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				});
			}

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		[Fact]
		public void CouponIsStoredCachedShownAndOpensItsLink()
		{
			using (ShopServer server = new ShopServer())
			using (App app = App.Home())
			{
				Environment.SetEnvironmentVariable("SHOP_URL", server.Url + "shop.xml");
				app.Run("tap BtnBuy", "wait 0.1");
				string imgurl = server.Url + "coupon.png";
				Assert.Equal(imgurl, DataBaseHandler.Instance().GetShopInfo("imgurl").value);
				Assert.Equal("2026-12-01", DataBaseHandler.Instance().GetShopInfo("updateData").value);
				// The cache file is named by the hash code of the image URL string.
				Assert.True(File.Exists(Path.Combine(app.Data, "ImageCache", imgurl.GetHashCode().ToString())));
				Assert.Equal(64, app.Get<UITexture>("ShoppingCart").mainTexture.width);
				app.Run("tap ShoppingCart");
				Assert.Contains("OpenURL: " + server.Url + "deal", app.Log.ToString());

				// With the server gone, the reopened shop still shows the cached 64-wide image,
				// the mask and the failure tip, and keeps the stored URL.
				server.Dispose();
				app.Run("tap BackButton", "wait 0.1", "tap BtnBuy", "wait 0.1");
				Assert.True(app.Find("ShoppingCart").activeSelf);
				Assert.Equal(64, app.Get<UITexture>("ShoppingCart").mainTexture.width);
				Assert.True(app.Find("maskObj").activeSelf);
				Assert.Equal("获取数据失败，请检查网络!", app.Get<UILabel>("lbTips").text);
				Assert.Equal(imgurl, DataBaseHandler.Instance().GetShopInfo("imgurl").value);
			}
		}

		[Fact]
		public void BackButtonAndEscapeGoHome()
		{
			using (App app = App.Home().Run("tap BtnBuy", "wait 0.1", "tap BackButton"))
			{
				Assert.Equal("HomePage_Main", app.Scene);
				// Escape on the shop also returns home.
				app.Run("wait 0.1", "tap BtnBuy", "wait 0.1", "key Escape");
				Assert.Equal("HomePage_Main", app.Scene);
			}
		}
	}
}
