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
		/// <summary>Error codes: the token names no account, the id no player, the invited friend is not connected.</summary>
		public const int EcBadToken = 1001;
		public const int EcNoPlayer = 1002;
		public const int EcOffline = 1003;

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
					// One server (group) in one region: this stand-in's TCP port.
					return Ok(new JsonObject
					{
						["ts"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
						["cdn"] = s.HttpBase + "/cdn",
						["loading"] = new JsonArray(),
						["groups"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "127.0.0.1", ["rid"] = 1, ["state"] = 1 }),
						["regions"] = new JsonArray(new JsonObject { ["id"] = 1, ["host"] = "127.0.0.1", ["port"] = s.TcpPort }),
					});
				case "/account/login":
					return Login(s, a);
				case "/account/bind":
					return s.Accounts.ContainsKey(a["token"] ?? "") ? Ok() : Error(EcBadToken);
				case "/player/select":
					return Select(s, a);
				case "/player/list":
					{
						JsonArray list = new JsonArray();
						foreach (string id in (a["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
						{
							PlayerRecord p;
							if (s.Players.TryGetValue(Int(id), out p)) list.Add(Info(p));
						}
						return Ok(list);
					}
				case "/player/detail":
					{
						PlayerRecord p;
						return s.Players.TryGetValue(Int(a["id"]), out p) ? Ok(Info(p)) : Error(EcNoPlayer);
					}
				case "/friend/online":
					return Ok(new JsonArray(s.Online.Keys.Where(id => id != self).Select(id => (JsonNode)id).ToArray()));
				case "/friend/request/list":
				case "/broadcast/list":
					return Ok(new JsonArray());
				case "/rank/friend":
				case "/rank/zone":
					return Ok(new JsonObject { ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["type"] = Int(a["type"]), ["list"] = new JsonArray() });
				case "/friend/request":
				case "/friend/request/handle":
				case "/friend/ep":
				case "/friend/ep/set":
					return Ok();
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
				p = new PlayerRecord { Id = s.NewId(), AccountId = acc.Id, Gid = sid, Name = a["name"] ?? "" };
				acc.Players[sid] = p;
				s.Players[p.Id] = p;
			}
			Reply r = Ok();
			r.Sync = new JsonObject
			{
				["update"] = new JsonArray(new JsonObject { ["tbl"] = "player", ["data"] = PlayerRow(s, p, acc) }),
				["delete"] = new JsonArray(),
			};
			r.Cookie = new Cookie("pid", p.Id.ToString(), "/");
			return r;
		}

		/// <summary>The player table's row, its columns in the schema's order (PlayerTableSchame), joined by '|'.</summary>
		static string PlayerRow(Server s, PlayerRecord p, Account acc)
		{
			JsonNode schema = JsonNode.Parse(File.ReadAllText(Path.Combine(s.AssetsDir, "Resources", "PlayerTableSchame.json")));
			JsonObject cols = schema["data"].AsArray().First(t => (string)t["tbl"] == "player")["cols"].AsObject();
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Dictionary<string, object> known = new Dictionary<string, object>
			{
				["id"] = p.Id, ["uid"] = acc.Id, ["gid"] = p.Gid, ["name"] = p.Name, ["level"] = p.Level,
				["token"] = acc.Token, ["create_time"] = now, ["last_login"] = now,
			};
			return string.Join("|", cols.Select(c => known.ContainsKey(c.Key) ? known[c.Key].ToString() : ((int)c.Value == 2 ? "" : "0")));
		}

		static JsonObject Info(PlayerRecord p)
		{
			return new JsonObject { ["id"] = p.Id, ["name"] = p.Name, ["level"] = p.Level };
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
			return Ok();
		}
	}
}
