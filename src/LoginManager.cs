using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using Ixvovik;

public class ClientPart
{
    public string latest;
    public string min;
    public string url;
};

public class GroupPart
{
    public int id;
    public string name;
    public int rid;
    public int state;
};

public class RegionPart
{
    public int id;
    public string host;
    public int port;
};

public class GameVersionSrvData
{
    public ClientPart client;
    public int ts;
    public GroupPart[] groups;
    public int f;
    public int f1;
    public string cdn;
    public string game;
    public string[] loading;
    public RegionPart[] regions;

    public GameVersionSrvData()
    {
    }

    /// <summary>
    /// LitJson maps JSON keys onto fields by name, so field names must match the server keys.
    /// </summary>
    public static GameVersionSrvData CreateWithSrvJsonData(JsonData data)
    {
        GameVersionSrvData info = JsonMapper.ToObject<GameVersionSrvData>(data.ToJson());
        return info;
    }
}

public class PlayerPart
{
    public int id;
    public string name;
    public int level;
    public int gid;
};

public class AccountLoginSrvData
{
    public string token;
    public int type;
    public string fb_id;
    public string gc_id;
    public string gp_id;
    public int pid;
    public PlayerPart[] players;

    public AccountLoginSrvData()
    {
    }

    /// <summary>
    /// The players array lists the account's player entries.
    /// </summary>
    public static AccountLoginSrvData CreateWithSrvJsonData(JsonData data)
    {
        AccountLoginSrvData info = JsonMapper.ToObject<AccountLoginSrvData>(data.ToJson());
        return info;
    }
}

/// <summary>
/// The account and server side of logging in (online mode): the saved account, the version
/// check with its server list and CDN, the account login with the account's players per server,
/// binding a Facebook account, selecting or creating the player on a server, and the loading
/// backgrounds the version names.
/// </summary>
public class LoginManager : MonoBehaviour
{
	const string UrlVersion = "/version";
	const string UrlAccountLogin = "/account/login";
	const string UrlAccountBind = "/account/bind";
	const string UrlPlayerSelect = "/player/select";
	const string PrefsLastServer = "LDK_LastLoginServer";

	GameVersionSrvData _versionData;
	Dictionary<int, ServerInfo> _servers = new Dictionary<int, ServerInfo>();
	Dictionary<int, PlayerInfo> _players = new Dictionary<int, PlayerInfo>();

	public static LoginManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.loginManager : null;
		}
	}

	public void Init()
	{
	}

	#region account
	public AccountInfo GetAccountInfo()
	{
		return LocalDataManager.Instance.GetAccountInfo();
	}

	public AccountType GetAccountType()
	{
		return GetAccountInfo().type;
	}

	public void SaveFaceBookToken(string token)
	{
		LocalDataManager.Instance.SaveFaceBookToken(token);
	}

	public void UpdateAccountInfo(AccountType type, string token)
	{
		LocalDataManager.Instance.SaveAccount(type, token);
	}

	/// <summary>
	/// Logs the account in. The reply's token is saved as the account's (a device login becomes
	/// an anonymous account, other types keep theirs) and its players are listed by server.
	/// </summary>
	public int AccountLoginRequest(AccountType type, string token, string name, string extra, Action succ, Action<int, string> fail)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("type", ((int)type).ToString());
		param.Add("token", token ?? string.Empty);
		param.Add("name", name ?? string.Empty);
		param.Add("extra", extra ?? string.Empty);
		return HttpManager.Instance.Send(UrlAccountLogin, "post", param, (JsonData data) =>
		{
			AccountLoginSrvData info = AccountLoginSrvData.CreateWithSrvJsonData(data);
			AccountType saved = type == AccountType.Device ? AccountType.Anonymous : type;
			if (type == AccountType.Anonymous)
			{
				saved = GetAccountType() == AccountType.NoAccount ? AccountType.Anonymous : GetAccountType();
			}
			// A device login leaves a platform account saved before it, which the auto-login replays.
			if (type != AccountType.Device || GetAccountType() < AccountType.FaceBook)
			{
				UpdateAccountInfo(saved, info.token);
			}
			_players.Clear();
			if (info.players != null)
			{
				foreach (PlayerPart p in info.players)
				{
					PlayerInfo pi = new PlayerInfo();
					pi.id = p.id;
					pi.lv = p.level;
					pi.name = p.name;
					pi.atServerId = p.gid;
					_players[p.gid] = pi;
				}
			}
			if (succ != null) succ();
		}, (int ec) =>
		{
			if (fail != null) fail(ec, Localization.Instance.GetText(ec.ToString()));
		}, (int ec) =>
		{
			if (fail != null) fail(ec, Localization.Instance.GetText(ec.ToString()));
		});
	}

	/// <summary>
	/// Binds the platform account (its token) to the logged-in account; the callback gets 0 on
	/// success, otherwise the error code.
	/// </summary>
	public void ReqUserBind(BindType type, string token, string bindToken, string bindId, string bindName, Action<int> callback)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("type", ((int)type).ToString());
		param.Add("token", token ?? string.Empty);
		param.Add("bind_token", bindToken ?? string.Empty);
		param.Add("bind_id", bindId ?? string.Empty);
		param.Add("bind_name", bindName ?? string.Empty);
		Action<int> onError = (int ec) => { if (callback != null) callback(ec); };
		HttpManager.Instance.SendPopError(UrlAccountBind, "post", param, (JsonData data) =>
		{
			if (callback != null) callback(0);
		}, onError, onError);
	}

	/// <summary>
	/// Forgets the account, its players and the session.
	/// </summary>
	public void LogOut()
	{
		LogOutCurPlayer();
		LocalDataManager.Instance.ClearAccount();
		_players.Clear();
	}

	/// <summary>
	/// Ends the current player's session; the account stays saved.
	/// </summary>
	public void LogOutCurPlayer()
	{
		HttpManager.Instance.ClearCookie();
		if (NetworkManager.Instance != null)
		{
			NetworkManager.Instance.ResetNetworkState();
		}
	}
	#endregion

	#region version and servers
	/// <summary>
	/// Asks the server for the game version, the server list, the CDN and the loading
	/// backgrounds; the game server and CDN addresses follow the reply when it names them.
	/// </summary>
	public int GameVersionInfoRequest(Action<JsonData> succ, Action<int, string> fail)
	{
		return HttpManager.Instance.Send(UrlVersion, "get", null, (JsonData data) =>
		{
			_versionData = GameVersionSrvData.CreateWithSrvJsonData(data);
			if (_versionData.ts > 0)
			{
				TimeUtil.SetServerTS(_versionData.ts);
			}
			if (!string.IsNullOrEmpty(_versionData.game))
			{
				HttpManager.Instance.ServerBase = _versionData.game.TrimEnd('/');
			}
			if (!string.IsNullOrEmpty(_versionData.cdn))
			{
				HttpManager.Instance.CdnBase = _versionData.cdn.TrimEnd('/');
			}
			_servers.Clear();
			if (_versionData.groups != null)
			{
				foreach (GroupPart g in _versionData.groups)
				{
					ServerInfo si = new ServerInfo();
					si.serverId = g.id;
					si.regionId = g.rid;
					si.serverName = g.name;
					si.serverState = g.state;
					_servers[g.id] = si;
				}
			}
			if (succ != null) succ(data);
		}, (int ec) =>
		{
			if (fail != null) fail(ec, Localization.Instance.GetText(ec.ToString()));
		}, (int ec) =>
		{
			if (fail != null) fail(ec, Localization.Instance.GetText(ec.ToString()));
		});
	}

	/// <summary>
	/// Below the minimum version the player must upgrade, below the latest one may; a changed
	/// data flag (f) asks for a data update.
	/// </summary>
	public GameUpdateType GetGameUpdateType()
	{
		if (_versionData == null || _versionData.client == null)
		{
			return GameUpdateType.DontNeedUpdate;
		}
		string local = LocalDataManager.Instance.GetLocalGameVersion();
		if (CompareVersion(local, _versionData.client.min) < 0)
		{
			return GameUpdateType.ForceUpgrade;
		}
		if (CompareVersion(local, _versionData.client.latest) < 0)
		{
			return GameUpdateType.NormalUpgrade;
		}
		return _versionData.f != 0 ? GameUpdateType.UpdateData : GameUpdateType.DontNeedUpdate;
	}

	public string GetGameUpdateMsg()
	{
		return string.Format("{0} -> {1}", LocalDataManager.Instance.GetLocalGameVersion(), GetLatestVersion());
	}

	public string GetGameUpdateUrl()
	{
		return _versionData != null && _versionData.client != null ? _versionData.client.url : string.Empty;
	}

	public string GetLatestVersion()
	{
		return _versionData != null && _versionData.client != null ? _versionData.client.latest : LocalDataManager.Instance.GetLocalGameVersion();
	}

	/// <summary>
	/// Compares dotted versions part by part as numbers ("1.10" is above "1.9").
	/// </summary>
	static int CompareVersion(string a, string b)
	{
		string[] pa = (a ?? string.Empty).Split('.');
		string[] pb = (b ?? string.Empty).Split('.');
		for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
		{
			int va, vb;
			int.TryParse(i < pa.Length ? pa[i] : "0", out va);
			int.TryParse(i < pb.Length ? pb[i] : "0", out vb);
			if (va != vb)
			{
				return va.CompareTo(vb);
			}
		}
		return 0;
	}

	public Dictionary<int, ServerInfo> GetAllServerInfos()
	{
		return _servers;
	}

	public ServerInfo GetServerInfoById(int serverId)
	{
		ServerInfo si;
		return _servers.TryGetValue(serverId, out si) ? si : null;
	}

	public ServerInfo GetLastLoginServer()
	{
		return GetServerInfoById(PlayerPrefs.GetInt(PrefsLastServer, 0));
	}

	/// <summary>
	/// The first server in the smooth state (1), else the first one not under maintenance (0).
	/// </summary>
	public ServerInfo GetServerRecommended()
	{
		ServerInfo open = null;
		foreach (ServerInfo si in _servers.Values)
		{
			if (si.serverState == 1)
			{
				return si;
			}
			if (open == null && si.serverState != 0)
			{
				open = si;
			}
		}
		return open;
	}

	/// <summary>
	/// The servers on which the account has a player.
	/// </summary>
	public List<int> GetMyServerList()
	{
		return new List<int>(_players.Keys);
	}

	/// <summary>
	/// The TCP host and port of the server's region.
	/// </summary>
	public RegionPart GetServerRegionPart(int serverId)
	{
		ServerInfo si = GetServerInfoById(serverId);
		if (si == null || _versionData == null || _versionData.regions == null)
		{
			return null;
		}
		return Array.Find(_versionData.regions, r => r.id == si.regionId);
	}
	#endregion

	#region players
	public PlayerInfo GetPlayerInfoByServerId(int serverId)
	{
		PlayerInfo pi;
		return _players.TryGetValue(serverId, out pi) ? pi : null;
	}

	public PlayerInfo GetLastLoginedPlayerInfo()
	{
		return GetPlayerInfoByServerId(PlayerPrefs.GetInt(PrefsLastServer, 0));
	}

	/// <summary>
	/// Selects ("select") or creates ("create") the account's player on the server. The reply
	/// syncs the player's tables into the local store, from which the user data is loaded; the
	/// server becomes the last login server and the main TCP session to it opens.
	/// </summary>
	public void PlayerSelectRequest(int serverId, string name, string type, Action succ, Action<int, string> fail)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("sid", serverId.ToString());
		param.Add("name", name ?? string.Empty);
		param.Add("type", type);
		param.Add("token", GetAccountInfo().token ?? string.Empty);
		HttpManager.Instance.Send(UrlPlayerSelect, "post", param, (JsonData data) =>
		{
			PlayerPrefs.SetInt(PrefsLastServer, serverId);
			DataStore.Instance.Ready();
			UserDataManager.Instance.InitAllUserData(data);
			UserRoleSrvData role = UserRoleManager.Instance.userRoleInfo.srvData;
			PlayerInfo pi = new PlayerInfo();
			pi.id = role.id;
			pi.lv = role.lv;
			pi.name = role.name;
			pi.atServerId = serverId;
			_players[serverId] = pi;
			NetworkManager.CreateInstance(serverId, role.id, GetAccountInfo().token);
			// The friends (the player_friend rows), then the friend rank lists, which the friend and rank pages read.
			FriendManager.Instance.SyncFrinedList(() => RankManager.Instance.SyncRankFriend(() => EventDispatcher.SendEvent(UIEventKeyDef.UI_RW_Friend_Change), true));
			if (succ != null) succ();
		}, (int ec) =>
		{
			if (fail != null) fail(ec, Localization.Instance.GetText(ec.ToString()));
		}, (int ec) =>
		{
			if (fail != null) fail(ec, Localization.Instance.GetText(ec.ToString()));
		});
	}
	#endregion

	#region loading backgrounds
	static string LoadingBgDir
	{
		get { return Path.Combine(Application.persistentDataPath, "loading"); }
	}

	/// <summary>
	/// Downloads from the CDN the loading backgrounds that the version names and that are not yet
	/// on disk.
	/// </summary>
	public void DownloadLoadingBgs()
	{
		if (_versionData == null || _versionData.loading == null || string.IsNullOrEmpty(HttpManager.Instance.CdnBase))
		{
			return;
		}
		Directory.CreateDirectory(LoadingBgDir);
		foreach (string name in _versionData.loading)
		{
			if (!File.Exists(Path.Combine(LoadingBgDir, name)))
			{
				RADownloadMgr.Instance().AddDownloadTask(HttpManager.Instance.CdnBase + "/loading/" + name, LoadingBgDir, name, null, null);
			}
		}
	}

	/// <summary>
	/// Full paths of the loading backgrounds already downloaded.
	/// </summary>
	public List<string> GetGameLoadingBgFullPathsDownloaded()
	{
		List<string> paths = new List<string>();
		if (Directory.Exists(LoadingBgDir))
		{
			// A download in progress is a .tmp file beside its target.
			paths.AddRange(Array.FindAll(Directory.GetFiles(LoadingBgDir), f => !f.EndsWith(".tmp")));
		}
		return paths;
	}
	#endregion
}
