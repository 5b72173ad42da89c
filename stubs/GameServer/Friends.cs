// Stand-in for the game's server: friends and ranks. Friend requests, friendships and stamina gifts are kept as
// players send them; a friendship reaches the game as its player_friend rows (in the accept's reply, to the connected
// requester as a data sync notice, and at each player select), a gift as the friend's stamina (its player row, in a
// notice and at select), the accept-stamina switch and the count of waiting requests as a player_module_status row
// (to the connected receiver as a notice when a request comes in, in the reply to an answer, and at select); the rank
// lists are the player and its friends, scored by what the server has seen of them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>A friend request as FriendRequestSrvData reads it.</summary>
	public class FriendRequest
	{
		public int Id;
		public int From;
		public int To;
	}

	/// <summary>The friend and rank paths of the HTTP API.</summary>
	public static class Friends
	{
		/// <summary>The answer to a friend or rank path, or null for another path.</summary>
		public static JsonNode Answer(Server s, string path, NameValueCollection a, PlayerRecord self, out int ec)
		{
			ec = 0;
			int id;
			int.TryParse(a["id"], out id);
			switch (path)
			{
				case "/friend/request":
					{
						PlayerRecord to;
						if (!s.Players.TryGetValue(id, out to) || to == self)
						{
							ec = HttpApi.EcNoPlayer;
							return null;
						}
						if (!self.Friends.Contains(to.Id) && !s.FriendRequests.Any(r => r.From == self.Id && r.To == to.Id))
						{
							s.FriendRequests.Add(new FriendRequest { Id = s.NewId(), From = self.Id, To = to.Id });
							Notify(s, to.Id, new KeyValuePair<string, Dictionary<string, object>>("player_module_status", ModuleStatus(s, to)));
						}
						return new JsonObject();
					}
				case "/friend/request/list":
					return new JsonArray(s.FriendRequests.Where(r => r.To == self.Id && r.Id > id).Select(r => (JsonNode)new JsonObject
					{
						["id"] = r.Id, ["type"] = 1, ["message"] = "", ["name"] = s.NameOf(r.From), ["icon"] = "", ["from_id"] = r.From,
					}).ToArray());
				case "/friend/request/handle":
					{
						FriendRequest r = s.FriendRequests.FirstOrDefault(x => x.Id == id && x.To == self.Id);
						if (r == null)
						{
							ec = HttpApi.EcNoPlayer;
							return null;
						}
						s.FriendRequests.Remove(r);
						if (a["op"] == "1" && s.Players.ContainsKey(r.From))
						{
							self.Friends.Add(r.From);
							s.Players[r.From].Friends.Add(self.Id);
							// The requester, when connected, gets its new player_friend rows as a data sync notice.
							Notify(s, r.From, Rows(s.Players[r.From]).Select(row => new KeyValuePair<string, Dictionary<string, object>>("player_friend", row)).ToArray());
						}
						return new JsonObject();
					}
				case "/friend/online":
					return new JsonArray(s.Online.Keys.Where(f => self.Friends.Contains(f)).Select(f => (JsonNode)f).ToArray());
				case "/friend/ep":
					{
						PlayerRecord to;
						if (!self.Friends.Contains(id) || !s.Players.TryGetValue(id, out to))
						{
							ec = HttpApi.EcNoPlayer;
							return null;
						}
						// Refused while the friend's switch is off, and within the three hours that the friend's rank row
						// counts down from the last gift.
						long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
						long sent;
						if (to.EpOpen != 1 || self.EpSent.TryGetValue(id, out sent) && now - sent < 10800)
						{
							ec = HttpApi.EcRefused;
							return null;
						}
						self.EpSent[id] = now;
						to.Ep += PlayerRecord.EpGift;
						// The friend, when connected, gets its player row (its stamina) as a data sync notice.
						Notify(s, to.Id, new KeyValuePair<string, Dictionary<string, object>>("player", HttpApi.PlayerRow(s, to, now)));
						return new JsonObject { ["id"] = id, ["time"] = now };
					}
				case "/friend/ep/set":
					// The player's accept-stamina switch, turned over.
					self.EpOpen = 1 - self.EpOpen;
					return new JsonObject { ["ep"] = self.EpOpen };
				case "/rank/friend":
				case "/rank/zone":
					{
						int type;
						int.TryParse(a["type"], out type);
						IEnumerable<PlayerRecord> ranked = path == "/rank/zone" ? s.Players.Values
							: new[] { self }.Concat(self.Friends.Where(s.Players.ContainsKey).Select(f => s.Players[f]));
						return new JsonObject
						{
							["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
							["type"] = type,
							["list"] = new JsonArray(ranked.Select(p => (JsonNode)new JsonObject { ["_rankScoreType"] = 0, ["id"] = p.Id, ["score"] = Score(p, type) }).ToArray()),
						};
					}
			}
			return null;
		}

		/// <summary>A rank list's score (RankListMode): challenge, pk (pvp experience from the matches), cooperation
		/// (co-op stages cleared).</summary>
		static int Score(PlayerRecord p, int mode)
		{
			return mode == 1 ? p.PvpXp : mode == 2 ? p.GveCleared : 0;
		}

		/// <summary>The player's friend module status as its player_module_status row (player_id|type|int1..int6).</summary>
		public static JsonObject StatusRow(Server s, PlayerRecord p)
		{
			return new JsonObject { ["tbl"] = "player_module_status", ["data"] = HttpApi.Row(s, "player_module_status", ModuleStatus(s, p)) };
		}

		/// <summary>The friend module status: the accept-stamina switch (int1) and the requests waiting for the player (int5).</summary>
		static Dictionary<string, object> ModuleStatus(Server s, PlayerRecord p)
		{
			return new Dictionary<string, object> { ["player_id"] = p.Id, ["type"] = 5, ["int1"] = p.EpOpen, ["int5"] = s.FriendRequests.Count(r => r.To == p.Id) };
		}

		/// <summary>Sends the player, when connected, its changed rows as a data sync notice (MessageNtf type 4).</summary>
		static void Notify(Server s, int pid, params KeyValuePair<string, Dictionary<string, object>>[] rows)
		{
			Connection to;
			if (s.Online.TryGetValue(pid, out to))
			{
				HttpApi.SyncRows(s, to, rows);
			}
		}

		/// <summary>The player's player_friend rows (player_id|friend_id|type|ep_time|invite_count|invite_time).</summary>
		public static IEnumerable<Dictionary<string, object>> Rows(PlayerRecord p)
		{
			long sent;
			return p.Friends.Select(f => new Dictionary<string, object>
			{
				["player_id"] = p.Id, ["friend_id"] = f, ["type"] = 0, ["ep_time"] = p.EpSent.TryGetValue(f, out sent) ? sent : 0,
			});
		}
	}
}
