// Stand-in for the game's server: co-op sessions (stype 7). Auto-match gathers players and rooms of a stage; a session's
// broadcasts (103) go to the other members as 104, to the sender too when it asks; the host's stage report is
// answered with each member's loots (108); a leaving member is told to the rest with the new host.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvovik.Protocol;

namespace GameServer
{
	/// <summary>A co-op session: its members by member id, the host (owner) and the stage.</summary>
	public class GveSession
	{
		const int Stype = 7;
		const int MaxMembers = 4;

		readonly List<Connection> members = new List<Connection>();
		public int Id, Stage;
		int ownerMemId;

		public static void Handle(Server s, Connection c, int dtype, byte[] data)
		{
			switch ((DataMapping)dtype)
			{
				case DataMapping.CMatchGveRandomReq:
					{
						MatchGveRandomReq req = Server.Decode<MatchGveRandomReq>(data);
						if (c.Pid == 0) c.Pid = req.id;
						Queue(s, new List<Connection> { c }, 0, req.mode);
					}
					break;
				case DataMapping.CMatchBroadcastReq:
					{
						MatchBroadcastReq req = Server.Decode<MatchBroadcastReq>(data);
						MatchBroadcastNtf ntf = new MatchBroadcastNtf();
						ntf.common = req.common;
						ntf.dtype = req.dtype;
						ntf.body = req.body;
						IEnumerable<Connection> to = c.Gve != null ? c.Gve.members : new List<Connection> { c };
						foreach (Connection m in to.Where(m => m != c || req.includeSelf).ToList())
						{
							m.Send(Stype, (int)DataMapping.CMatchBroadcastNtf, ntf);
						}
					}
					break;
				case DataMapping.CMatchGveReportReq:
					{
						MatchGveReportReq req = Server.Decode<MatchGveReportReq>(data);
						MatchGveReportNtf ntf = new MatchGveReportNtf();
						// A won level gives each member who scored its awards (GveStageLevel's award1..award10: a prop id a
						// slot, so a prop's count is the slots naming it), and counts as a co-op clear for the member's player.
						Dictionary<string, object> level = req.win ? GameData.Rows(s.AssetsDir, "GveStageLevel").Find(r => (long)r["id"] == req.levelId) : null;
						foreach (UnitScore score in req.scores)
						{
							MatchGveMemberLoots loots = new MatchGveMemberLoots();
							loots.mid = score.unitId;
							if (level != null && score.score > 0)
							{
								for (int i = 1; i <= 10; i++)
								{
									object award;
									if (level.TryGetValue("award" + i, out award) && (long)award > 0)
									{
										MatchGveLootItem item = loots.items.Find(x => x.itemId == (int)(long)award);
										if (item == null)
										{
											item = new MatchGveLootItem();
											item.itemId = (int)(long)award;
											loots.items.Add(item);
										}
										item.itemCount++;
									}
								}
								Connection member = c.Gve != null ? c.Gve.members.Find(m => m.MemId == score.unitId) : null;
								PlayerRecord p;
								if (member != null && s.Players.TryGetValue(member.Pid, out p))
								{
									p.GveCleared++;
									Give(s, member, p, loots.items);
								}
							}
							ntf.loots.Add(loots);
						}
						IEnumerable<Connection> to = c.Gve != null ? c.Gve.members : new List<Connection> { c };
						foreach (Connection m in to.ToList())
						{
							m.Send(Stype, (int)DataMapping.CMatchGveReportNtf, ntf);
						}
					}
					break;
				case DataMapping.CMatchGveCompleteReq:
					if (c.Gve != null)
					{
						foreach (Connection m in c.Gve.members.ToList()) m.Gve = null;
					}
					break;
				case DataMapping.CMatchSomeoneQuitReq:
					if (c.Gve != null) c.Gve.Quit(c);
					break;
			}
		}

		/// <summary>Adds the loot to the player as the game's awards do (ServiceUtil): gold and diamonds to its money,
		/// consumables (Props type 3) to its items; the member is sent the changed rows.</summary>
		static void Give(Server s, Connection member, PlayerRecord p, List<MatchGveLootItem> items)
		{
			List<KeyValuePair<string, Dictionary<string, object>>> rows = new List<KeyValuePair<string, Dictionary<string, object>>>();
			List<Dictionary<string, object>> props = GameData.Rows(s.AssetsDir, "Props");
			foreach (MatchGveLootItem item in items)
			{
				Dictionary<string, object> prop = props.Find(r => (long)r["id"] == item.itemId);
				if (item.itemId == 1000 || item.itemId == 1001)
				{
					p.Gold += item.itemId == 1000 ? item.itemCount : 0;
					p.Diamond += item.itemId == 1001 ? item.itemCount : 0;
					rows.Add(new KeyValuePair<string, Dictionary<string, object>>("player_money", p.MoneyRow()));
				}
				else if (prop != null && (long)prop["type"] == 3)
				{
					int count;
					p.Consumables[item.itemId] = (p.Consumables.TryGetValue(item.itemId, out count) ? count : 0) + item.itemCount;
					rows.Add(new KeyValuePair<string, Dictionary<string, object>>("player_consumable", HttpApi.ConsumableRow(p, item.itemId)));
				}
			}
			HttpApi.SyncRows(s, member, rows);
		}

		/// <summary>Players wait for the stage's next session: one alone (party 0), or a room's members (party its id),
		/// which a room's start with match set (GVERoomPage's match button) queues to be filled with others.</summary>
		public static void Queue(Server s, List<Connection> players, int party, int stage)
		{
			List<Connection> queue;
			if (!s.GveWaiting.TryGetValue(stage, out queue))
			{
				s.GveWaiting[stage] = queue = new List<Connection>();
			}
			foreach (Connection c in players)
			{
				s.LeaveQueues(c);
				c.Party = party;
				queue.Add(c);
				s.WaitingSince[c] = DateTime.UtcNow;
			}
			if (queue.Count >= MaxMembers)
			{
				Start(s, Next(queue), stage);
			}
		}

		/// <summary>The first of those waiting that a session holds, a room's members not parted.</summary>
		static List<Connection> Next(List<Connection> queue)
		{
			List<Connection> next = new List<Connection>();
			foreach (Connection c in queue.Where(c => !next.Contains(c)).ToList())
			{
				List<Connection> party = c.Party == 0 ? new List<Connection> { c } : queue.Where(m => m.Party == c.Party).ToList();
				if (next.Count + party.Count > MaxMembers) break;
				next.AddRange(party);
			}
			return next;
		}

		/// <summary>A stage queue whose first player has waited long enough starts with those waiting.</summary>
		public static void Tick(Server s)
		{
			foreach (KeyValuePair<int, List<Connection>> q in s.GveWaiting.ToArray())
			{
				if (q.Value.Count > 0 && (DateTime.UtcNow - s.WaitingSince[q.Value[0]]).TotalSeconds >= s.MatchWaitSeconds)
				{
					Start(s, Next(q.Value), q.Key);
				}
			}
		}

		/// <summary>Starts a session of the players for the stage; the first is the host. Members are numbered from 0.</summary>
		public static void Start(Server s, List<Connection> players, int stage)
		{
			GveSession g = new GveSession();
			g.Id = s.NewId();
			g.Stage = stage;
			MatchGveStartNtf ntf = new MatchGveStartNtf();
			ntf.sessId = g.Id;
			ntf.ownerId = 0;
			for (int i = 0; i < players.Count; i++)
			{
				s.LeaveQueues(players[i]);
				if (players[i].Gve != null) players[i].Gve.Quit(players[i]);
				players[i].Gve = g;
				players[i].MemId = i;
				g.members.Add(players[i]);
				MatchGveMember m = new MatchGveMember();
				m.memId = i;
				m.playerId = players[i].Pid;
				m.name = s.NameOf(players[i].Pid);
				// The member's loadout as the others' clients build it: its weapons in hand and the match's start hp.
				PlayerRecord p;
				if (s.Players.TryGetValue(players[i].Pid, out p))
				{
					m.primaryWeaponId = p.Weapon;
					m.secondaryWeaponId = PlayerRecord.StartSubWeapon;
					m.primaryStar = 1;
				}
				m.hp = s.StartHp;
				ntf.members.Add(m);
			}
			foreach (Connection c in g.members)
			{
				c.Send(Stype, (int)DataMapping.CMatchGveStartNtf, ntf);
			}
		}

		/// <summary>A member leaves; the rest are told (param1 its member id, param2 the host's).</summary>
		public void Quit(Connection c)
		{
			c.Gve = null;
			if (!members.Remove(c) || members.Count == 0)
			{
				return;
			}
			if (c.MemId == ownerMemId)
			{
				ownerMemId = members[0].MemId;
			}
			MatchEventNtf e = new MatchEventNtf();
			e.common = new NTCommon();
			e.common.netId = c.MemId;
			e.eventId = (int)EventMapping.CEventMatchQuit;
			e.param1 = c.MemId;
			e.param2 = ownerMemId;
			foreach (Connection m in members)
			{
				m.Send(Stype, (int)DataMapping.CMatchEventNtf, e);
			}
		}
	}
}
