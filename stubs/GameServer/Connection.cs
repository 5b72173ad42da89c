// Stand-in for the game's server: one client's TCP session. The wire is the game's own: frames of an Int16
// length (little-endian, header not counted) and a protobuf NTProtocol {version, type, stype, dtype, data}.
using System;
using System.IO;
using System.Net.Sockets;
using Ixvovik.Protocol;

namespace GameServer
{
	/// <summary>A connected client: reads frames on its own thread and hands each NTProtocol to the server.</summary>
	public class Connection
	{
		readonly Server server;
		readonly TcpClient client;
		readonly NetworkStream stream;
		readonly object writeLock = new object();

		/// <summary>The player id from AuthReq (or a match request); 0 until known.</summary>
		public int Pid;
		/// <summary>The PVP match, room and co-op session the client is in, and its ids there.</summary>
		public PvpMatch Match;
		public int NetId;
		public Room Room;
		public GveSession Gve;
		public int MemId;
		/// <summary>The room whose members wait with it for a co-op session (0 alone).</summary>
		public int Party;

		public Connection(Server server, TcpClient client)
		{
			this.server = server;
			this.client = client;
			client.NoDelay = true;
			stream = client.GetStream();
		}

		public void Run()
		{
			byte[] header = new byte[2];
			try
			{
				while (ReadFully(header, 2))
				{
					short len = BitConverter.ToInt16(header, 0);
					if (len < 0)
					{
						break;
					}
					byte[] payload = new byte[len];
					if (!ReadFully(payload, len))
					{
						break;
					}
					try
					{
						server.Handle(this, ProtoBuf.Serializer.Deserialize<NTProtocol>(new MemoryStream(payload)));
					}
					catch (Exception e) when (!(e is IOException || e is ObjectDisposedException))
					{
						// A message this server cannot read is dropped; the session goes on.
						Console.Error.WriteLine("[GameServer] dropped a message from player {0}: {1}", Pid, e.Message);
					}
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
			}
			Close();
			server.Disconnected(this);
		}

		bool ReadFully(byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}

		/// <summary>Sends a data message (type 0) of the service stype.</summary>
		public void Send(int stype, int dtype, ProtoBuf.IExtensible msg)
		{
			SendRaw(stype, dtype, Server.Encode(msg));
		}

		public void SendRaw(int stype, int dtype, byte[] data)
		{
			NTProtocol proto = new NTProtocol();
			proto.stype = stype;
			proto.dtype = dtype;
			proto.data = data;
			Write(proto);
		}

		public void Write(NTProtocol proto)
		{
			MemoryStream ms = new MemoryStream();
			ms.Write(new byte[2], 0, 2);
			ProtoBuf.Serializer.Serialize(ms, proto);
			byte[] frame = ms.ToArray();
			if (frame.Length - 2 > short.MaxValue)
			{
				throw new InvalidOperationException("frame too long: " + (frame.Length - 2));
			}
			BitConverter.GetBytes((short)(frame.Length - 2)).CopyTo(frame, 0);
			lock (writeLock)
			{
				try
				{
					stream.Write(frame, 0, frame.Length);
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException)
				{
				}
			}
		}

		public void Close()
		{
			client.Close();
		}
	}
}
