// The game server's stand-in: the console start (`dotnet run --project stubs/GameServer -- PORT [DATA_DIR]`).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer [PORT] [DATA_DIR]");
				return 2;
			}
			string dataDir = args.Length > 1 ? args[1] : FindDataDir(Directory.GetCurrentDirectory());
			if (dataDir == null || !Directory.Exists(dataDir))
			{
				Console.Error.WriteLine("data folder not found; pass it as the second argument");
				return 2;
			}
			using (var server = Server.Start(port, dataDir))
			{
				Console.WriteLine("GameServer listening on " + server.BaseUrl + " (data: " + Path.GetFullPath(dataDir) + ")");
				var stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				stop.Wait();
			}
			return 0;
		}

		/// <summary>The repository's data/ folder: walks up from <paramref name="start"/> to the folder holding Talrora.slnx (else any data/).</summary>
		public static string FindDataDir(string start)
		{
			string fallback = null;
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string data = Path.Combine(dir.FullName, "data");
				if (Directory.Exists(data))
				{
					if (File.Exists(Path.Combine(dir.FullName, "Talrora.slnx")))
					{
						return data;
					}
					fallback ??= data;
				}
			}
			return fallback;
		}
	}
}
