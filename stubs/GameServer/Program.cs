// Stand-in for the game's server: runs it on its own. The HTTP port is the game's setting (ServerSettings.txt,
// server=http://127.0.0.1:PORT); the TCP port is its "tcp=" line when there is one, else the next port.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string assets = Server.FindAssets();
			int httpPort = 8080, tcpPort = 0;
			if (assets != null)
			{
				foreach (string line in File.ReadAllLines(Path.Combine(assets, "Resources", "ServerSettings.txt")))
				{
					int eq = line.IndexOf('=');
					if (eq <= 0) continue;
					string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim().TrimEnd('/');
					if (key == "server") httpPort = new Uri(value).Port;
					else if (key == "tcp") tcpPort = int.Parse(value);
				}
			}
			if (tcpPort == 0) tcpPort = httpPort + 1;
			using (Server s = Server.Start(httpPort, tcpPort, assets))
			{
				Console.WriteLine("Game server stand-in: HTTP {0}, TCP 127.0.0.1:{1}. Ctrl+C stops it.", s.HttpBase, s.TcpPort);
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (o, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
			return 0;
		}
	}
}
