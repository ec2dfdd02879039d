using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The app started by the host on a new data folder, driven by the host's commands.
	/// </summary>
	public sealed class App : IDisposable
	{
		/// <summary>
		/// Where the shop page looks unless a test serves it: nothing listens there.
		/// </summary>
		public const string NoShop = "http://127.0.0.1:9/shop.xml";

		public readonly string Data;
		public readonly StringWriter Log = new StringWriter();
		public Host Host;

		public App(RuntimePlatform platform = RuntimePlatform.Android, string data = null)
		{
			Environment.SetEnvironmentVariable("SHOP_URL", NoShop);
			Data = data ?? Directory.CreateTempSubdirectory("app-test").FullName;
			Host = new Host(Log, platform, Data);
		}

		/// <summary>
		/// A first start taken through the agreement to the home page.
		/// </summary>
		public static App Home(RuntimePlatform platform = RuntimePlatform.Android)
		{
			return new App(platform).Run("wait 0.2", "tap BtnAgree", "tap BtnEnter", "wait 0.1");
		}

		public App Run(params string[] commands)
		{
			foreach (string command in commands)
				Host.Run(command);
			return this;
		}

		public string Scene { get { return Engine.SceneName; } }

		public GameObject Find(string name)
		{
			return Engine.LiveObjects().First(go => go.name == name);
		}

		public T Get<T>(string name)
		{
			return Find(name).GetComponent<T>();
		}

		public int BaseValue(string name)
		{
			return DataBaseHandler.Instance().GetBaseInfo(name).value;
		}

		public void Dispose()
		{
			Engine.Reset();
		}
	}
}
