using System.Security.Cryptography;
using UnityEngine;
using LitJson;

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
