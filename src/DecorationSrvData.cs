/*
 * Holds one decoration record from the server. CreateWithSrvJsonData lets LitJson fill the public
 * fields whose names match the JSON keys.
 */
using UnityEngine;
using LitJson;

public class DecorationSrvData
{
    public int ID;
    public string name;
    public int Quality;
    public int isEquip;
    public DecorationSrvData()
    {

    }

    public static DecorationSrvData CreateWithSrvJsonData(JsonData data)
    {
        DecorationSrvData info = JsonMapper.ToObject<DecorationSrvData>(data.ToJson());
        return info;
    }
}
