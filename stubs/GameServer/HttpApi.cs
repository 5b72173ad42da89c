// Stand-in for the game's server: the HTTP API of the online mode. Every reply is the game's envelope
// {"ec", "data", "sync"} that DataManager.handleData reads; ec 0 is success. Paths are LoginManager's and
// UIURLDefs'; a path this stand-in does not serve answers 404 (the game's sysFail).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;
using Ixvovik.Protocol;

namespace GameServer
{
	/// <summary>Answers one HTTP request from the server's accounts, players and connected clients.</summary>
	public static class HttpApi
	{
		/// <summary>Error codes: the token names no account, the id no player (the game's), the invited friend is not
		/// connected, the request is refused (the game's invalid request).</summary>
		public const int EcBadToken = 1;
		public const int EcNoPlayer = (int)Protocol.error_code.PLAYER_NOT_EXIST;
		public const int EcOffline = 1005;
		public const int EcRefused = (int)Protocol.error_code.ILLEGAL_PARAMETERS;

		class Reply
		{
			public int Ec;
			public JsonNode Data;
			public JsonObject Sync;
			public Cookie Cookie;
		}

		public static void Handle(Server s, HttpListenerContext ctx)
		{
			try
			{
				NameValueCollection args = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
				if (ctx.Request.HasEntityBody)
				{
					using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					{
						args.Add(HttpUtility.ParseQueryString(r.ReadToEnd()));
					}
				}
				Cookie cookie = ctx.Request.Cookies["pid"];
				int self = cookie != null ? Int(cookie.Value) : 0;
				if (ctx.Request.Url.AbsolutePath.StartsWith("/cdn/"))
				{
					byte[] file = s.Cdn.Read(ctx.Request.Url.AbsolutePath.Substring(5));
					ctx.Response.StatusCode = file != null ? 200 : 404;
					if (file != null) ctx.Response.OutputStream.Write(file, 0, file.Length);
					ctx.Response.Close();
					return;
				}
				Reply reply;
				lock (s.Sync)
				{
					reply = Answer(s, ctx.Request.Url.AbsolutePath.TrimEnd('/'), args, self);
				}
				if (reply == null)
				{
					ctx.Response.StatusCode = 404;
					ctx.Response.Close();
					return;
				}
				JsonObject body = new JsonObject { ["ec"] = reply.Ec };
				if (reply.Ec == 0)
				{
					body["data"] = reply.Data;
					if (reply.Sync != null) body["sync"] = reply.Sync;
				}
				if (reply.Cookie != null) ctx.Response.SetCookie(reply.Cookie);
				byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
			{
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[GameServer] {0}: {1}", ctx.Request.Url.AbsolutePath, e.Message);
				ctx.Response.StatusCode = 500;
				ctx.Response.Close();
			}
		}

		static int Int(string s)
		{
			int v;
			return int.TryParse(s, out v) ? v : 0;
		}

		static Reply Ok(JsonNode data = null)
		{
			return new Reply { Data = data };
		}

		static Reply Error(int ec)
		{
			return new Reply { Ec = ec };
		}

		static Reply Answer(Server s, string path, NameValueCollection a, int self)
		{
			switch (path)
			{
				case "/version":
					// One server (group) in one region: this stand-in's TCP port; the CDN's loading backgrounds and the
					// update group that DynamicResManager.BeginUpdateDB reads (language packs; no plot tables).
					return Ok(new JsonObject
					{
						["ts"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
						["cdn"] = s.HttpBase + "/cdn",
						["loading"] = new JsonArray(s.Cdn.Loading.Select(n => (JsonNode)n).ToArray()),
						["lang"] = s.Cdn.LangGroup(),
						["plot"] = new JsonObject { ["ver"] = "0", ["data"] = new JsonObject() },
						["groups"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "127.0.0.1", ["rid"] = 1, ["state"] = 1 }),
						["regions"] = new JsonArray(new JsonObject { ["id"] = 1, ["host"] = "127.0.0.1", ["port"] = s.TcpPort }),
					});
				case "/account/login":
					return Login(s, a);
				case "/account/bind":
					{
						// The platform account's token logs in to this account from now on.
						Account acc;
						if (!s.Accounts.TryGetValue(a["token"] ?? "", out acc))
						{
							return Error(EcBadToken);
						}
						if (!string.IsNullOrEmpty(a["bind_token"]))
						{
							s.Accounts[a["bind_token"]] = acc;
						}
						return Ok();
					}
				case "/player/select":
					return Select(s, a);
				case "/player/list":
					{
						JsonArray list = new JsonArray();
						PlayerRecord me;
						foreach (string id in (a["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
						{
							PlayerRecord p;
							if (s.Players.TryGetValue(Int(id), out p))
							{
								// ep_time: when the caller last sent this player stamina (its friend row's countdown).
								JsonObject info = Info(p);
								long sent;
								if (s.Players.TryGetValue(self, out me) && me.EpSent.TryGetValue(p.Id, out sent)) info["ep_time"] = sent;
								list.Add(info);
							}
						}
						return Ok(list);
					}
				case "/player/detail":
					{
						// The parts of a player's page (DetailInfoData) kept here: profile, pvp ranks, the weapon in hand, the
						// weapons had (that one) and the mercenaries had (none); no campaign or survival record is kept.
						PlayerRecord p;
						if (!s.Players.TryGetValue(Int(a["id"]), out p))
						{
							return Error(EcNoPlayer);
						}
						return Ok(new JsonObject
						{
							["player"] = new JsonObject { ["id"] = p.Id, ["name"] = p.Name, ["icon"] = "", ["level"] = p.Level },
							["pvp"] = new JsonObject { ["rank_lv1"] = p.RankLevel, ["rank_lv2"] = p.PvpRank },
							["primary"] = new JsonObject { ["id"] = p.WeaponRowId, ["weapon_id"] = p.Weapon, ["lv"] = 1, ["star"] = 1 },
							["weapons"] = new JsonArray(p.Weapon),
							["lansqs"] = new JsonArray(),
						});
					}
				case "/broadcast/list":
					return Ok(new JsonArray());
				case "/friend/online":
				case "/friend/request/list":
				case "/rank/friend":
				case "/rank/zone":
				case "/friend/request":
				case "/friend/request/handle":
				case "/friend/ep":
				case "/friend/ep/set":
					{
						PlayerRecord me;
						if (!s.Players.TryGetValue(self, out me) && path != "/rank/zone")
						{
							return Error(EcBadToken);
						}
						int ec;
						JsonNode data = Friends.Answer(s, path, a, me, out ec);
						if (ec != 0)
						{
							return Error(ec);
						}
						Reply r = Ok(data);
						if (path == "/friend/request/handle" || path == "/friend/ep")
						{
							// An accepted request reaches the game as its player_friend row, a gift as the row's ep_time.
							r.Sync = new JsonObject { ["update"] = new JsonArray(Friends.Rows(me).Select(row => (JsonNode)new JsonObject { ["tbl"] = "player_friend", ["data"] = Row(s, "player_friend", row) }).ToArray()) };
						}
						if (path == "/friend/request/handle")
						{
							// The answered request no longer counts among the waiting ones.
							r.Sync["update"].AsArray().Add(Friends.StatusRow(s, me));
						}
						if (path == "/friend/ep/set")
						{
							r.Sync = new JsonObject { ["update"] = new JsonArray(Friends.StatusRow(s, me)) };
						}
						return r;
					}
				case "/pvp/invite":
					return Invite(s, a, self, 1);
				case "/gve/invite":
					return Invite(s, a, self, 2);
			}
			return null;
		}

		/// <summary>The account of the token: the platform's (device, Facebook, ...) or the account token this server
		/// gave, which the game keeps and logs in with later; a new account for an unknown token. Its players by server.</summary>
		static Reply Login(Server s, NameValueCollection a)
		{
			string token = a["token"] ?? "";
			Account acc;
			if (token.Length == 0 || !s.Accounts.TryGetValue(token, out acc))
			{
				acc = new Account();
				acc.Id = s.NewId();
				acc.Type = Int(a["type"]);
				acc.Token = Guid.NewGuid().ToString("N");
				s.Accounts[acc.Token] = acc;
				if (token.Length > 0)
				{
					s.Accounts[token] = acc;
				}
			}
			JsonArray players = new JsonArray();
			foreach (PlayerRecord p in acc.Players.Values)
			{
				players.Add(new JsonObject { ["id"] = p.Id, ["name"] = p.Name, ["level"] = p.Level, ["gid"] = p.Gid });
			}
			return Ok(new JsonObject { ["token"] = acc.Token, ["type"] = acc.Type, ["pid"] = acc.Id, ["players"] = players });
		}

		/// <summary>Selects the account's player on the server, or creates it; the reply syncs its player row and
		/// the session cookie names it.</summary>
		static Reply Select(Server s, NameValueCollection a)
		{
			Account acc;
			if (!s.Accounts.TryGetValue(a["token"] ?? "", out acc))
			{
				return Error(EcBadToken);
			}
			int sid = Int(a["sid"]);
			PlayerRecord p;
			if (!acc.Players.TryGetValue(sid, out p))
			{
				if (a["type"] != "create")
				{
					return Error(EcNoPlayer);
				}
				p = new PlayerRecord { Id = s.NewId(), AccountId = acc.Id, Gid = sid, Name = a["name"] ?? "", WeaponRowId = s.NewId(), SubWeaponRowId = s.NewId() };
				acc.Players[sid] = p;
				s.Players[p.Id] = p;
			}
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JsonArray update = new JsonArray();
			// The rows the game's player load joins (UserRoleSrvData.CreateWithPlayerDB): the player, its account, money,
			// equipment levels (1 for a new player, as the player database's defaults), team and pvp rank; and the weapon
			// in hand that the hub shows and the sub-weapon that the weapon pages show beside it.
			foreach (KeyValuePair<string, Dictionary<string, object>> row in new Dictionary<string, Dictionary<string, object>>
			{
				["player"] = PlayerRow(s, p, now),
				["user"] = new Dictionary<string, object> { ["id"] = acc.Id },
				["player_money"] = p.MoneyRow(),
				["player_force"] = new Dictionary<string, object> { ["player_id"] = p.Id, ["primary"] = p.WeaponRowId, ["secondary"] = p.SubWeaponRowId, ["lv_helmet"] = 1, ["lv_vest"] = 1, ["lv_uniform"] = 1, ["lv_boot"] = 1, ["lv_glove"] = 1 },
				["player_team"] = new Dictionary<string, object> { ["player_id"] = p.Id },
				["player_pvp_rank"] = p.PvpRankRow(),
				["player_weapon"] = new Dictionary<string, object> { ["id"] = p.WeaponRowId, ["player_id"] = p.Id, ["weapon_id"] = p.Weapon, ["star"] = 1, ["level"] = 1, ["appraise"] = 1, ["lv_crit"] = 1, ["lv_rof"] = 1, ["lv_ammo"] = 1, ["lv_precise"] = 1, ["lv_penetrate"] = 1, ["lv_recoil"] = 1, ["rev_id"] = 1011, ["create_time"] = now, ["equiped"] = 1 },
				["player_skill"] = new Dictionary<string, object> { ["id"] = p.SubWeaponRowId, ["player_id"] = p.Id, ["skill_id"] = PlayerRecord.StartSubWeapon, ["star"] = 1, ["level"] = 1, ["appraise"] = 1, ["rev_id"] = 1011, ["create_time"] = now, ["equiped"] = 1 },
			})
			{
				update.Add(new JsonObject { ["tbl"] = row.Key, ["data"] = Row(s, row.Key, row.Value) });
			}
			foreach (Dictionary<string, object> row in Friends.Rows(p))
			{
				update.Add(new JsonObject { ["tbl"] = "player_friend", ["data"] = Row(s, "player_friend", row) });
			}
			foreach (KeyValuePair<int, int> c in p.Consumables)
			{
				update.Add(new JsonObject { ["tbl"] = "player_consumable", ["data"] = Row(s, "player_consumable", ConsumableRow(p, c.Key)) });
			}
			update.Add(Friends.StatusRow(s, p));
			Reply r = Ok();
			r.Sync = new JsonObject { ["update"] = update, ["delete"] = new JsonArray() };
			r.Cookie = new Cookie("pid", p.Id.ToString(), "/");
			return r;
		}

		/// <summary>The player's player row: its account, name, level and stamina.</summary>
		internal static Dictionary<string, object> PlayerRow(Server s, PlayerRecord p, long now)
		{
			Account acc = s.Accounts.Values.First(a => a.Id == p.AccountId);
			return new Dictionary<string, object> { ["id"] = p.Id, ["uid"] = acc.Id, ["gid"] = p.Gid, ["name"] = p.Name, ["level"] = p.Level, ["ep"] = p.Ep, ["token"] = acc.Token, ["create_time"] = now, ["last_login"] = now };
		}

		/// <summary>A player table's row, its columns in the schema's order (PlayerTableSchame), joined by '|': the
		/// values given, else 0 (text: empty).</summary>
		internal static string Row(Server s, string tbl, Dictionary<string, object> known)
		{
			JsonNode schema = JsonNode.Parse(File.ReadAllText(Path.Combine(s.AssetsDir, "Resources", "PlayerTableSchame.json")));
			JsonObject cols = schema["data"].AsArray().First(t => (string)t["tbl"] == tbl)["cols"].AsObject();
			return string.Join("|", cols.Select(c => known.ContainsKey(c.Key) ? known[c.Key].ToString() : ((int)c.Value == 2 ? "" : "0")));
		}

		internal static Dictionary<string, object> ConsumableRow(PlayerRecord p, int prop)
		{
			return new Dictionary<string, object> { ["player_id"] = p.Id, ["prop_id"] = prop, ["count"] = p.Consumables[prop] };
		}

		/// <summary>Tells the connected player its changed rows (table, row) as a data sync notice: MessageNtf type 4.</summary>
		internal static void SyncRows(Server s, Connection to, IEnumerable<KeyValuePair<string, Dictionary<string, object>>> rows)
		{
			MessageNtf ntf = new MessageNtf();
			ntf.type = 4;
			ntf.data = new JsonObject
			{
				["update"] = new JsonArray(rows.Select(r => (JsonNode)new JsonObject { ["tbl"] = r.Key, ["data"] = Row(s, r.Key, r.Value) }).ToArray()),
				["delete"] = new JsonArray(),
			}.ToJsonString();
			to.Send(5, (int)DataMapping.CMessageNtf, ntf);
		}

		static JsonObject Info(PlayerRecord p)
		{
			// The weapons in hand as the match's icons, the friend list and the co-op room read them.
			JsonObject weapon = new JsonObject { ["id"] = p.WeaponRowId, ["weapon_id"] = p.Weapon, ["lv"] = 1, ["level"] = 1, ["star"] = 1, ["appraise"] = 1 };
			JsonObject sub = new JsonObject { ["id"] = p.SubWeaponRowId, ["weapon_id"] = PlayerRecord.StartSubWeapon, ["lv"] = 1, ["level"] = 1, ["star"] = 1, ["appraise"] = 1 };
			return new JsonObject { ["id"] = p.Id, ["name"] = p.Name, ["level"] = p.Level, ["icon"] = "", ["prl"] = p.PvpRank, ["ep"] = p.EpOpen, ["primary"] = weapon, ["secondary"] = sub };
		}

		/// <summary>Tells the friend (fid) over its TCP session: MessageNtf of the type, its data the invitation.</summary>
		static Reply Invite(Server s, NameValueCollection a, int self, int type)
		{
			PlayerRecord from;
			if (!s.Players.TryGetValue(self, out from))
			{
				return Error(EcBadToken);
			}
			Connection to;
			if (!s.Online.TryGetValue(Int(a["fid"]), out to))
			{
				return Error(EcOffline);
			}
			JsonObject invite = new JsonObject { ["type"] = type, ["room"] = Int(a["room"]), ["from_id"] = from.Id, ["gid"] = from.Gid };
			if (type == 2)
			{
				invite["stage"] = Int(a["stage"]);
			}
			MessageNtf ntf = new MessageNtf();
			ntf.type = type;
			ntf.data = invite.ToJsonString();
			to.Send(5, (int)DataMapping.CMessageNtf, ntf);
			return Ok(invite);
		}
	}
}
