// Stand-in for the game's server (not rebuilt), for the online mode (GameRoot.netStatVersion = 1): the HTTP API
// that HttpManager and LoginManager call, and the TCP service that NetworkTcpSession connects to (auth, ping,
// PVP matches, rooms, co-op sessions). It listens on 127.0.0.1 only and keeps everything in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ixvovik.Protocol;

namespace GameServer
{
	/// <summary>The server: its listeners, accounts and players, the connected clients, and the match queues.</summary>
	public class Server : IDisposable
	{
		/// <summary>How long a lone player waits for others before a PVP match is filled with bots or a co-op
		/// session starts with those waiting.</summary>
		public float MatchWaitSeconds = 3f;
		/// <summary>Kills that win a 1v1 PVP match (a 2v2 takes twice as many, as its battle page shows), and the hp every
		/// PVP actor starts (and is reborn) with.</summary>
		public int KillsToWin = 5;
		public int StartHp = 1000;

		/// <summary>All state is guarded by this lock; requests are handled one at a time.</summary>
		public readonly object Sync = new object();
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public readonly Dictionary<int, PlayerRecord> Players = new Dictionary<int, PlayerRecord>();
		public readonly List<FriendRequest> FriendRequests = new List<FriendRequest>();
		/// <summary>Connected clients by player id (after AuthReq).</summary>
		public readonly Dictionary<int, Connection> Online = new Dictionary<int, Connection>();
		public readonly Dictionary<int, Room> Rooms = new Dictionary<int, Room>();
		public readonly Dictionary<int, List<Connection>> PvpWaiting = new Dictionary<int, List<Connection>>();
		public readonly Dictionary<int, List<Connection>> GveWaiting = new Dictionary<int, List<Connection>>();
		public readonly Dictionary<Connection, DateTime> WaitingSince = new Dictionary<Connection, DateTime>();
		public readonly Random Rng = new Random();
		int nextId = 10000;

		HttpListener http;
		TcpListener tcp;
		Timer ticker;
		readonly List<Connection> connections = new List<Connection>();
		volatile bool stopped;

		public int HttpPort { get; private set; }
		public int TcpPort { get; private set; }
		public string HttpBase { get { return "http://127.0.0.1:" + HttpPort; } }
		public string AssetsDir { get; private set; }
		public Cdn Cdn { get; private set; }

		/// <summary>Starts listening on 127.0.0.1; a port of 0 takes a free one.</summary>
		public static Server Start(int httpPort, int tcpPort, string assetsDir = null)
		{
			Server s = new Server();
			s.AssetsDir = assetsDir ?? FindAssets();
			s.Cdn = new Cdn(s.AssetsDir);
			s.tcp = new TcpListener(IPAddress.Loopback, tcpPort);
			s.tcp.Start();
			s.TcpPort = ((IPEndPoint)s.tcp.LocalEndpoint).Port;
			s.HttpPort = httpPort != 0 ? httpPort : FreePort();
			s.http = new HttpListener();
			s.http.Prefixes.Add("http://127.0.0.1:" + s.HttpPort + "/");
			s.http.Start();
			new Thread(s.AcceptTcp) { IsBackground = true, Name = "GameServer tcp" }.Start();
			new Thread(s.AcceptHttp) { IsBackground = true, Name = "GameServer http" }.Start();
			s.ticker = new Timer(_ => s.Tick(), null, 50, 50);
			return s;
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>The game's Assets folder: beside the binaries (the build copies it), else up from the working folder.</summary>
		public static string FindAssets()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, "Assets");
					if (File.Exists(Path.Combine(p, "Resources", "ServerSettings.txt")))
					{
						return p;
					}
				}
			}
			return null;
		}

		public int NewId()
		{
			return ++nextId;
		}

		public string NameOf(int pid)
		{
			PlayerRecord p;
			return Players.TryGetValue(pid, out p) ? p.Name : "Player" + pid;
		}

		void AcceptTcp()
		{
			while (!stopped)
			{
				TcpClient c;
				try
				{
					c = tcp.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Connection conn = new Connection(this, c);
				lock (Sync)
				{
					connections.Add(conn);
				}
				new Thread(conn.Run) { IsBackground = true, Name = "GameServer client" }.Start();
			}
		}

		void AcceptHttp()
		{
			while (!stopped)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = http.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => HttpApi.Handle(this, ctx));
			}
		}

		/// <summary>One frame from a client: a ping is echoed; data goes to its service by stype.</summary>
		public void Handle(Connection conn, NTProtocol proto)
		{
			lock (Sync)
			{
				if (proto.type == 99)
				{
					NTProtocol pong = new NTProtocol();
					pong.type = 99;
					conn.Write(pong);
					return;
				}
				if (proto.type != 0)
				{
					return;
				}
				byte[] data = proto.data ?? new byte[0];
				switch (proto.stype)
				{
					case 0:
						if (proto.dtype == (int)DataMapping.CAuthReq)
						{
							AuthReq auth = Decode<AuthReq>(data);
							conn.Pid = auth.id;
							Online[auth.id] = conn;
						}
						break;
					case 1:
						PvpMatch.Handle(this, conn, proto.dtype, data);
						break;
					case 2:
						Room.Handle(this, conn, proto.dtype, data);
						break;
					case 7:
						GveSession.Handle(this, conn, proto.dtype, data);
						break;
				}
			}
		}

		public static T Decode<T>(byte[] data)
		{
			return ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(data));
		}

		public static byte[] Encode(ProtoBuf.IExtensible msg)
		{
			MemoryStream body = new MemoryStream();
			ProtoBuf.Serializer.Serialize(body, msg);
			return body.ToArray();
		}

		/// <summary>A client that goes away leaves its queue, match, room and co-op session.</summary>
		public void Disconnected(Connection conn)
		{
			lock (Sync)
			{
				connections.Remove(conn);
				Connection cur;
				if (Online.TryGetValue(conn.Pid, out cur) && cur == conn)
				{
					Online.Remove(conn.Pid);
				}
				LeaveQueues(conn);
				if (conn.Match != null)
				{
					conn.Match.Quit(conn);
				}
				if (conn.Room != null)
				{
					conn.Room.Leave(conn);
				}
				if (conn.Gve != null)
				{
					conn.Gve.Quit(conn);
				}
			}
		}

		public void LeaveQueues(Connection conn)
		{
			foreach (List<Connection> q in PvpWaiting.Values) q.Remove(conn);
			foreach (List<Connection> q in GveWaiting.Values) q.Remove(conn);
			WaitingSince.Remove(conn);
		}

		void Tick()
		{
			lock (Sync)
			{
				if (stopped)
				{
					return;
				}
				try
				{
					PvpMatch.Tick(this);
					GveSession.Tick(this);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("[GameServer] matchmaking: {0}", e.Message);
				}
			}
		}

		public void Dispose()
		{
			stopped = true;
			if (ticker != null) ticker.Dispose();
			try { tcp.Stop(); } catch (Exception) { }
			try { http.Close(); } catch (Exception) { }
			Cdn.Dispose();
			lock (Sync)
			{
				foreach (Connection c in connections.ToArray()) c.Close();
			}
		}
	}
}
