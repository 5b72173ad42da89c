// Stand-in for the game's server: rooms (stype 2) for PVP invites and co-op teams. Create, join, leave, ready
// state and kick are told to every member; the owner's start opens a PVP match or a co-op session for them (with match
// set, a co-op room's members wait to be matched with other players of its stage).
using System.Collections.Generic;
using System.Linq;
using Ixvovik.Protocol;

namespace GameServer
{
	/// <summary>A room: its members by member id, the slot the game reads them at (the owner is the first, 0; a 1v1
	/// room's opponent is 5), type and mode (a co-op room's mode is its stage).</summary>
	public class Room
	{
		const int Stype = 2;

		class Member
		{
			public int MemId, Pid, State;
			public Connection Conn;
		}

		readonly Server server;
		readonly List<Member> members = new List<Member>();
		public int Id, Type, Mode;
		int ownerMemId;

		Room(Server server)
		{
			this.server = server;
		}

		bool IsGve
		{
			get { return Type == (int)RoomMode.GVE_Commom; }
		}

		int[] Slots
		{
			get { return IsGve || Mode == (int)RoomMode.RoomMode_2v2 ? new[] { 0, 1, 2, 3 } : new[] { 0, 5 }; }
		}

		public static void Handle(Server s, Connection c, int dtype, byte[] data)
		{
			switch ((DataMapping)dtype)
			{
				case DataMapping.CMatchCreateRoomReq:
					{
						MatchCreateRoomReq req = Server.Decode<MatchCreateRoomReq>(data);
						if (c.Pid == 0) c.Pid = req.id;
						if (c.Room != null) c.Room.Leave(c);
						Room r = new Room(s);
						r.Id = s.NewId();
						r.Type = req.type;
						r.Mode = req.mode;
						s.Rooms[r.Id] = r;
						r.Add(c);
					}
					break;
				case DataMapping.CMatchJoinRoomReq:
					{
						MatchJoinRoomReq req = Server.Decode<MatchJoinRoomReq>(data);
						if (c.Pid == 0) c.Pid = req.id;
						Room r;
						if (!s.Rooms.TryGetValue(req.roomId, out r))
						{
							c.Send(Stype, (int)DataMapping.CMatchEventNtf, Event(EventMapping.CEventRoomNotFound));
						}
						else if (r.members.Count >= r.Slots.Length)
						{
							c.Send(Stype, (int)DataMapping.CMatchEventNtf, Event(EventMapping.CEventRoomFull));
						}
						else if (c.Room == r)
						{
							c.Send(Stype, (int)DataMapping.CMatchEventNtf, Event(EventMapping.CEventRoomJoinFailed));
						}
						else
						{
							if (c.Room != null) c.Room.Leave(c);
							r.Add(c);
						}
					}
					break;
				case DataMapping.CMatchLeaveRoomReq:
					if (c.Room != null) c.Room.Leave(c);
					break;
				case DataMapping.CMatchRoomChangeStateReq:
					{
						MatchRoomChangeStateReq req = Server.Decode<MatchRoomChangeStateReq>(data);
						Member m = c.Room == null ? null : c.Room.members.FirstOrDefault(x => x.Conn == c);
						if (m == null || c.Room.Id != req.roomId) break;
						m.State = req.state;
						MatchRoomChangeStateNtf ntf = new MatchRoomChangeStateNtf();
						ntf.roomId = req.roomId;
						ntf.memId = m.MemId;
						ntf.state = req.state;
						c.Room.Broadcast((int)DataMapping.CMatchRoomChangeStateNtf, ntf);
					}
					break;
				case DataMapping.CMatchRoomKickReq:
					{
						MatchRoomKickReq req = Server.Decode<MatchRoomKickReq>(data);
						Room r = c.Room;
						if (r == null || r.Id != req.roomId || r.Owner() == null || r.Owner().Conn != c) break;
						Member t = r.members.FirstOrDefault(x => x.MemId == req.target);
						if (t == null || t.Conn == c) break;
						MatchRoomKickNtf ntf = new MatchRoomKickNtf();
						ntf.target = req.target;
						r.Broadcast((int)DataMapping.CMatchRoomKickNtf, ntf);
						r.members.Remove(t);
						t.Conn.Room = null;
					}
					break;
				case DataMapping.CMatchRoomStartReq:
					{
						MatchRoomStartReq req = Server.Decode<MatchRoomStartReq>(data);
						Room r = c.Room;
						if (r == null || r.Id != req.roomId || r.Owner() == null || r.Owner().Conn != c) break;
						r.Broadcast((int)DataMapping.CMatchRoomStartNtf, new MatchRoomStartNtf());
						s.Rooms.Remove(r.Id);
						List<Connection> conns = r.members.Select(m => m.Conn).ToList();
						foreach (Connection m in conns) m.Room = null;
						if (r.IsGve && req.match)
						{
							GveSession.Queue(s, conns, r.Id, r.Mode);
						}
						else if (r.IsGve)
						{
							GveSession.Start(s, conns, r.Mode);
						}
						else
						{
							PvpMatch.Start(s, conns, r.Mode);
						}
					}
					break;
			}
		}

		Member Owner()
		{
			return members.FirstOrDefault(m => m.MemId == ownerMemId);
		}

		static MatchEventNtf Event(EventMapping id)
		{
			MatchEventNtf e = new MatchEventNtf();
			e.common = new NTCommon();
			e.eventId = (int)id;
			return e;
		}

		/// <summary>A new member; every member gets the room as it now is.</summary>
		void Add(Connection c)
		{
			Member m = new Member();
			m.MemId = Slots.First(i => members.All(x => x.MemId != i));
			m.Pid = c.Pid;
			m.Conn = c;
			members.Add(m);
			c.Room = this;
			MatchJoinRoomNtf ntf = new MatchJoinRoomNtf();
			ntf.roomId = Id;
			ntf.ownerId = ownerMemId;
			ntf.roomType = Type;
			ntf.roomMode = Mode;
			foreach (Member x in members)
			{
				MatchRoomMember rm = new MatchRoomMember();
				rm.memId = x.MemId;
				rm.playerId = x.Pid;
				rm.name = server.NameOf(x.Pid);
				rm.state = x.State;
				ntf.members.Add(rm);
			}
			Broadcast((int)DataMapping.CMatchJoinRoomNtf, ntf);
		}

		/// <summary>A member leaves; the owner's leaving passes the room to the next member, the last one's ends it.</summary>
		public void Leave(Connection c)
		{
			Member m = members.FirstOrDefault(x => x.Conn == c);
			c.Room = null;
			if (m == null)
			{
				return;
			}
			members.Remove(m);
			if (members.Count == 0)
			{
				server.Rooms.Remove(Id);
				return;
			}
			if (m.MemId == ownerMemId)
			{
				ownerMemId = members[0].MemId;
			}
			MatchLeaveRoomNtf ntf = new MatchLeaveRoomNtf();
			ntf.roomId = Id;
			ntf.memId = m.MemId;
			ntf.ownerId = ownerMemId;
			Broadcast((int)DataMapping.CMatchLeaveRoomNtf, ntf);
		}

		void Broadcast(int dtype, ProtoBuf.IExtensible msg)
		{
			foreach (Member m in members)
			{
				m.Conn.Send(Stype, dtype, msg);
			}
		}
	}
}
