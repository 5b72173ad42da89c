// Stand-in for the game's server: PVP matchmaking and one match (stype 1). Requests are relayed to every player
// of the match as their notification (dtype + 1), the sender included; hp is tracked from the damage that shots
// and skills report, and deaths, rebirths, the game over and the result are made from it.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvovik.Protocol;

namespace GameServer
{
	/// <summary>A PVP match: its actors (players and bots) by net id, sides, scores and who has loaded.</summary>
	public class PvpMatch
	{
		const int Stype = 1;
		/// <summary>Rank experience a kill gives: the result page's kill line shows kills * 5.</summary>
		const int RankXpPerKill = 5;
		/// <summary>Requests relayed as their notification; 21 is not, since clients reject 22.</summary>
		static readonly HashSet<int> Relayed = new HashSet<int> { 8, 10, 12, 14, 17, 19, 23, 26, 28, 32, 34, 36, 40, 42 };
		/// <summary>How long a reborn actor takes no damage: the client shows its player invincible for 2.5 s after a
		/// death (PVPBattleInfo.OnSBDead).</summary>
		static readonly TimeSpan Invincible = TimeSpan.FromSeconds(2.5);

		class Actor
		{
			public int NetId, Side, Pos, Pid, BotId, Hp, Kills, Dead, WeaponId, PvpXpBonus, RankXpBonus;
			public string Name;
			public bool Alive = true;
			public DateTime Reborn;
			public Connection Conn;
		}

		readonly Server server;
		readonly List<Actor> actors = new List<Actor>();
		readonly HashSet<Connection> loaded = new HashSet<Connection>();
		readonly int[] score = new int[2];
		int hostNetId;
		bool started, over;

		PvpMatch(Server server)
		{
			this.server = server;
		}

		static int Capacity(int mode)
		{
			return mode == (int)RoomMode.RoomMode_2v2 ? 4 : 2;
		}

		public static void Handle(Server s, Connection c, int dtype, byte[] data)
		{
			if (dtype == (int)DataMapping.CMatchRandomReq)
			{
				MatchRandomReq req = Server.Decode<MatchRandomReq>(data);
				if (c.Pid == 0)
				{
					c.Pid = req.userID;
				}
				Enqueue(s, c, req.mode);
				return;
			}
			PvpMatch m = c.Match;
			if (m == null)
			{
				return;
			}
			switch ((DataMapping)dtype)
			{
				case DataMapping.CMatchInitCompleteReq:
					m.loaded.Add(c);
					m.CheckStart();
					break;
				case DataMapping.CMatchEotAttributeReq:
					{
						MatchEotAttributeReq req = Server.Decode<MatchEotAttributeReq>(data);
						MatchEotAttributeNtf ntf = new MatchEotAttributeNtf();
						ntf.netID.AddRange(req.netID);
						ntf.value.AddRange(req.value);
						m.Broadcast((int)DataMapping.CMatchEotAttributeNtf, ntf);
					}
					break;
				case DataMapping.CMatchSomeoneQuitReq:
					m.Quit(c);
					break;
				default:
					if (Relayed.Contains(dtype))
					{
						m.Relay(dtype, data);
					}
					break;
			}
		}

		static void Enqueue(Server s, Connection c, int mode)
		{
			s.LeaveQueues(c);
			if (c.Match != null)
			{
				c.Match.Quit(c);
			}
			List<Connection> queue;
			if (!s.PvpWaiting.TryGetValue(mode, out queue))
			{
				s.PvpWaiting[mode] = queue = new List<Connection>();
			}
			queue.Add(c);
			s.WaitingSince[c] = DateTime.UtcNow;
			if (queue.Count >= Capacity(mode))
			{
				Start(s, queue.Take(Capacity(mode)).ToList(), mode);
			}
		}

		/// <summary>A queue whose first player has waited long enough starts with the bots that fill it.</summary>
		public static void Tick(Server s)
		{
			foreach (KeyValuePair<int, List<Connection>> q in s.PvpWaiting.ToArray())
			{
				if (q.Value.Count > 0 && (DateTime.UtcNow - s.WaitingSince[q.Value[0]]).TotalSeconds >= s.MatchWaitSeconds)
				{
					Start(s, q.Value.Take(Capacity(q.Key)).ToList(), q.Key);
				}
			}
		}

		/// <summary>Starts a match of the players (from the queue or a room), side 0's places first (a 2v2 room's two
		/// members play together, as its page seats them), bots filling the free places; the first player is the host,
		/// who drives the bots. Each player gets its own net id.</summary>
		public static void Start(Server s, List<Connection> players, int mode)
		{
			PvpMatch m = new PvpMatch(s);
			for (int i = 0; i < Capacity(mode); i++)
			{
				Actor a = new Actor();
				a.NetId = 1001 + i;
				a.Side = i / (Capacity(mode) / 2);
				a.Pos = i % (Capacity(mode) / 2);
				a.Hp = s.StartHp;
				if (i < players.Count)
				{
					a.Conn = players[i];
					a.Pid = players[i].Pid;
					a.Name = s.NameOf(a.Pid);
					s.LeaveQueues(players[i]);
					players[i].Match = m;
					players[i].NetId = a.NetId;
				}
				else
				{
					a.BotId = i;
					a.Name = "Bot" + a.NetId;
				}
				m.actors.Add(a);
			}
			m.hostNetId = m.actors[0].NetId;
			int seed = s.Rng.Next(0, 1000);
			foreach (Actor a in m.actors.Where(x => x.Conn != null))
			{
				MatchRandomNtf ntf = new MatchRandomNtf();
				ntf.common = new NTCommon();
				ntf.common.netId = a.NetId;
				ntf.hostNetId = m.hostNetId;
				ntf.randomPos = a.Pos;
				ntf.stageSeed = seed;
				foreach (Actor e in m.actors)
				{
					MatchEnemy me = new MatchEnemy();
					me.netId = e.NetId;
					me.name = e.Name;
					me.pid = e.Pid;
					me.botId = e.BotId;
					me.side = e.Side;
					me.randomPos = e.Pos;
					me.hp = e.Hp;
					me.pvpLevel = 1;
					// The loadout the player's record holds (a bot's mirrors the first player's): the weapon in hand.
					MatchWeapon w = new MatchWeapon();
					PlayerRecord p;
					w.id = s.Players.TryGetValue(e.Pid != 0 ? e.Pid : m.actors[0].Pid, out p) ? p.Weapon : PlayerRecord.StartWeapon;
					me.weapons.Add(w);
					ntf.enemies.Add(me);
				}
				a.Conn.Send(Stype, (int)DataMapping.CMatchRandomNtf, ntf);
			}
		}

		/// <summary>Once every player still in the match has loaded it, all are told to start.</summary>
		void CheckStart()
		{
			if (!started && actors.Where(a => a.Conn != null).All(a => loaded.Contains(a.Conn)))
			{
				started = true;
				Broadcast((int)DataMapping.CMatchStartNtf, new MatchStartNtf());
			}
		}

		/// <summary>Sends the request to every player as its notification (the same fields). A hit on an actor goes out
		/// with the hp change the server made, which the clients apply as an offset (HPChange, TakeDamage: negative
		/// hurts); a shot reports its damage, a skill that offset already (Explosive: finalValue = -damage).</summary>
		void Relay(int dtype, byte[] data)
		{
			List<Action> after = new List<Action>();
			int taken;
			if (dtype == (int)DataMapping.CMatchShotReq)
			{
				MatchShotReq req = Server.Decode<MatchShotReq>(data);
				foreach (MatchShotData d in req.shotData)
				{
					after.Add(Damage(req.common.netId, d.hitNetID, d.finalDamage, d.hitPart, out taken));
					if (Find(d.hitNetID) != null) d.finalDamage = -taken;
				}
				data = Server.Encode(req);
			}
			else if (dtype == (int)DataMapping.CMatchSkillFireReq)
			{
				MatchSkillFireReq req = Server.Decode<MatchSkillFireReq>(data);
				foreach (MatchSkillData d in req.skillDatas)
				{
					after.Add(Damage(req.common.netId, d.hitNetID, -d.finalValue, d.hitPart, out taken));
					if (Find(d.hitNetID) != null) d.finalValue = -taken;
				}
				data = Server.Encode(req);
			}
			else if (dtype == (int)DataMapping.CMatchSwitchWeaponReq)
			{
				MatchSwitchWeaponReq req = Server.Decode<MatchSwitchWeaponReq>(data);
				Actor a = Find(req.common.netId);
				if (a != null) a.WeaponId = req.weaponId;
			}
			foreach (Actor a in actors.Where(x => x.Conn != null))
			{
				a.Conn.SendRaw(Stype, dtype + 1, data);
			}
			foreach (Action a in after)
			{
				if (a != null) a();
			}
		}

		Actor Find(int netId)
		{
			return actors.FirstOrDefault(a => a.NetId == netId);
		}

		/// <summary>Takes the damage off the target actor's hp (hits on bunkers and barrels are not the server's), giving
		/// what it took; returns what the death sends, to go out after the relayed hit.</summary>
		Action Damage(int shooter, int target, int damage, int hitPart, out int taken)
		{
			Actor t = Find(target);
			taken = 0;
			if (over || t == null || !t.Alive || damage <= 0 || DateTime.UtcNow - t.Reborn < Invincible)
			{
				return null;
			}
			t.Hp -= damage;
			taken = damage;
			if (t.Hp > 0)
			{
				return null;
			}
			t.Alive = false;
			t.Dead++;
			Actor k = Find(shooter);
			bool win = false;
			if (k != null && k.Side != t.Side)
			{
				k.Kills++;
				score[k.Side]++;
				win = score[k.Side] >= server.KillsToWin * actors.Count / 2;
			}
			if (win)
			{
				over = true;
			}
			return () =>
			{
				MatchDieNtf die = new MatchDieNtf();
				die.common = new NTCommon();
				die.common.netId = t.NetId;
				die.killer = shooter;
				die.weaponId = k != null ? k.WeaponId : 0;
				die.hitpart = hitPart;
				Broadcast((int)DataMapping.CMatchDieNtf, die);
				if (win)
				{
					GameOver(k.Side, t.NetId);
				}
				else
				{
					t.Hp = server.StartHp;
					t.Alive = true;
					t.Reborn = DateTime.UtcNow;
					Broadcast((int)DataMapping.CMatchEventNtf, Event(t.NetId, EventMapping.CEventReborn, t.Pos, 0));
				}
			};
		}

		static MatchEventNtf Event(int netId, EventMapping id, int param1, int param2)
		{
			MatchEventNtf e = new MatchEventNtf();
			e.common = new NTCommon();
			e.common.netId = netId;
			e.eventId = (int)id;
			e.param1 = param1;
			e.param2 = param2;
			return e;
		}

		void GameOver(int winSide, int deadId)
		{
			Broadcast((int)DataMapping.CMatchEventNtf, Event(0, EventMapping.CEventGameover, score[winSide], deadId));
			// Each player's match goes into its player_pvp_rank row (a bot's into a new player's), its gains into its actor.
			Dictionary<Actor, PlayerRecord> recs = new Dictionary<Actor, PlayerRecord>();
			List<Dictionary<string, object>> pvp = GameData.Rows(server.AssetsDir, "PvpRankLevel").OrderBy(r => (long)r["id"]).ToList();
			List<Dictionary<string, object>> army = GameData.Rows(server.AssetsDir, "ArmyRankLevel").OrderBy(r => (long)r["id"]).ToList();
			foreach (Actor p in actors)
			{
				PlayerRecord rec;
				recs[p] = p.Pid != 0 && server.Players.TryGetValue(p.Pid, out rec) ? rec : new PlayerRecord();
				Rank(recs[p], p, p.Side == winSide, pvp, army);
			}
			foreach (Actor a in actors.Where(x => x.Conn != null))
			{
				MatchResultNtf r = new MatchResultNtf();
				r.result = a.Side == winSide ? 1 : 0;
				r.winSide = winSide;
				r.score.AddRange(score);
				foreach (Actor p in actors)
				{
					MatchPlayer mp = new MatchPlayer();
					mp.netID = p.NetId;
					mp.side = p.Side;
					mp.kills = p.Kills;
					mp.pvpXpBonus = p.PvpXpBonus;
					mp.pvpXp = recs[p].PvpXp;
					mp.pvpLevel = recs[p].PvpRank;
					mp.rankXpBonus = p.RankXpBonus;
					mp.rankXp = recs[p].RankXp;
					mp.rankLevel = recs[p].RankLevel;
					mp.dead = p.Dead;
					r.players.Add(mp);
				}
				a.Conn.Send(Stype, (int)DataMapping.CMatchResultNtf, r);
				if (server.Players.ContainsKey(a.Pid))
				{
					HttpApi.SyncRows(server, a.Conn, new[] { new KeyValuePair<string, Dictionary<string, object>>("player_pvp_rank", recs[a].PvpRankRow()) });
				}
			}
			foreach (Actor a in actors.Where(x => x.Conn != null))
			{
				a.Conn.Match = null;
				a.Conn = null;
			}
		}

		/// <summary>The match in the player's row, by the rank tables the pages read: its kills add to the pvp score (a
		/// score of 0 counting as the first PvpRankLevel's, as the client reads it) and to the rank experience (as many
		/// each as the result page's kill line counts); each level is the last row (pvp: PvpRankLevel, army: ArmyRankLevel, by id) whose score (xp) that reaches.
		/// Today's counters add the same, from 0 on a new day; each gain stops at its day's limit, which the PK page reads
		/// from the next level's PvpRankLevel row (the top level's own at the top).</summary>
		static void Rank(PlayerRecord rec, Actor a, bool won, List<Dictionary<string, object>> pvp, List<Dictionary<string, object>> army)
		{
			if (rec.Today != DateTime.Today)
			{
				rec.Today = DateTime.Today;
				rec.TodayPvpXp = rec.TodayRankXp = rec.TodayWins = 0;
			}
			Dictionary<string, object> limit = pvp.Last(r => (long)r["id"] <= rec.PvpRank + 1);
			a.PvpXpBonus = Math.Clamp((int)(long)limit["ladder_xp_limit"] - rec.TodayPvpXp, 0, a.Kills);
			a.RankXpBonus = Math.Clamp((int)(long)limit["rank_xp_limit"] - rec.TodayRankXp, 0, a.Kills * RankXpPerKill);
			rec.PvpXp = (rec.PvpXp == 0 ? (int)(long)pvp[0]["score"] : rec.PvpXp) + a.PvpXpBonus;
			rec.PvpRank = (int)(long)(pvp.LastOrDefault(r => (long)r["score"] <= rec.PvpXp) ?? pvp[0])["id"];
			rec.RankXp += a.RankXpBonus;
			rec.RankLevel = (int)(long)(army.LastOrDefault(r => (long)r["xp"] <= rec.RankXp) ?? army[0])["id"];
			rec.Kills += a.Kills;
			rec.Deaths += a.Dead;
			rec.Wins += won ? 1 : 0;
			rec.Last20 = string.Join(",", rec.Last20.Split(',', StringSplitOptions.RemoveEmptyEntries).Append(won ? "1" : "0").TakeLast(20));
			rec.TodayPvpXp += a.PvpXpBonus;
			rec.TodayRankXp += a.RankXpBonus;
			rec.TodayWins += won ? 1 : 0;
		}

		/// <summary>A player leaves; the others are told, with the new host when the host left. Its actor stays,
		/// driven by the host.</summary>
		public void Quit(Connection c)
		{
			Actor a = actors.FirstOrDefault(x => x.Conn == c);
			c.Match = null;
			if (a == null)
			{
				return;
			}
			a.Conn = null;
			loaded.Remove(c);
			Actor next = actors.FirstOrDefault(x => x.Conn != null);
			if (next == null)
			{
				return;
			}
			if (hostNetId == a.NetId)
			{
				hostNetId = next.NetId;
			}
			Broadcast((int)DataMapping.CMatchEventNtf, Event(a.NetId, EventMapping.CEventMatchQuit, hostNetId, 0));
			CheckStart();
		}

		void Broadcast(int dtype, ProtoBuf.IExtensible msg)
		{
			foreach (Actor a in actors.Where(x => x.Conn != null))
			{
				a.Conn.Send(Stype, dtype, msg);
			}
		}
	}
}
