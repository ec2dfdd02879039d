using System;
using System.IO;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// dotnet run --project example -- [--platform Android|IPhonePlayer|WindowsEditor] [--data DIR]
	/// Starts the app at FirstLoading and runs one command a line from standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			RuntimePlatform platform = RuntimePlatform.Android;
			string data = Application.persistentDataPath;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--platform")
					platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
				else if (args[i] == "--data")
					data = Path.GetFullPath(args[i + 1]);
			}

			Host host = new Host(Console.Out, platform, data);
			string line;
			while (!host.Quit && (line = Console.ReadLine()) != null)
			{
				if (Console.IsInputRedirected)
					Console.WriteLine("> " + line);
				try
				{
					host.Run(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error: " + e.Message);
				}
			}
			return 0;
		}
	}
}
