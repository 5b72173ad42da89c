/*
 * Wraps decoded match messages into NTCommonData records stamped with a channel number and the
 * message's type code. Most codes pass the decoded object through unchanged. Broadcasts (code 104)
 * get a second decoding step: ParseBroadcast reads the broadcast's own inner type code and has
 * DataParser turn its body into the matching unit or player event. It returns the result as a
 * BroadcastData holding both. For code 104 the input must be the MatchBroadcastNtf that
 * CommonDataMapping.ToObject yields for the same code.
 */
using UnityEngine;
using Ixvovik;
public class GVEDataMapping
{
    private DataParser parser;
    public GVEDataMapping()
    {
        parser = new DataParser();
    }

    /// <summary>
    /// Every code, listed or not, yields a record; _netID starts at 4 and only code 102 changes it,
    /// to 2.
    /// </summary>
    public NTCommonData ToCommonData(int dtype, object data)
    {
        NTCommonData protocol = new NTCommonData();
        protocol._netID     = 4;
        protocol._dataID    = dtype;

        switch (dtype)
        {
            case 104:
            {
                // Precondition: data must be a MatchBroadcastNtf here, because any other object
                // becomes null through the as cast and ParseBroadcast then reads its dtype.
                Ixvovik.Protocol.MatchBroadcastNtf ntf   = data as Ixvovik.Protocol.MatchBroadcastNtf;
                // _data ends up null when the inner broadcast code is not one ParseBroadcast
                // knows.
                protocol._data      = ParseBroadcast(ntf);
                return protocol;
            }
            case 102:
            {
                protocol._data  = data;
                // This is the only case that moves the record to channel 2; every other code keeps
                // 4.
                protocol._netID = 2;
                return protocol;
            }
            case 108:
            {
                // Codes 108 and 25 store the object unchanged, exactly as the default branch does
                // for unlisted codes.
                protocol._data = data;
                return protocol;
            }
            case 25:
            {
                protocol._data = data;
                return protocol;
            }
            default:
                protocol._data = data;
                return protocol;
        }
    }

    /// <summary>
    /// Picks the decode target from the broadcast's inner dtype. 900 gives GVELoadProgress and
    /// 1000-range codes give GVEUnit types. 2000-range codes give GVEPlayer types, except 2017,
    /// which gives GVERevivalUseCoin; for example dtype 2005 yields a GVEPlayerReload.
    /// </summary>
    private BroadcastData ParseBroadcast(Ixvovik.Protocol.MatchBroadcastNtf data)
    {
        BroadcastData broadcastData = new BroadcastData();
        // dtype is copied before the switch so the record keeps the inner code even when no body
        // is decoded.
        broadcastData.dtype = data.dtype;
        switch (data.dtype)
        {
            case 1000:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitSpawn>(data.body);
                return broadcastData;
            case 1006:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitIdle>(data.body);
                return broadcastData;
            case 1001:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitMovePath>(data.body);
                return broadcastData;
            case 1002:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitMovePos>(data.body);
                return broadcastData;
            case 1003:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitRotateToTarget>(data.body);
                return broadcastData;
            case 1004:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitUseSkill>(data.body);
                return broadcastData;
            // Code 1005 returns the record with its data left unset, without reading the body.
            case 1005:
                return broadcastData;
            case 1100:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitDead>(data.body);
                return broadcastData;
            case 2003:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerCrounch>(data.body);
                return broadcastData;
            case 2005:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerReload>(data.body);
                return broadcastData;
            case 2009:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerReloadEnd>(data.body);
                return broadcastData;
            case 2008:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerSendShoot>(data.body);
                return broadcastData;
            case 2004:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerStand>(data.body);
                return broadcastData;
            case 2001:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerSwitchCover>(data.body);
                return broadcastData;
            case 2006:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerSwitchWeapon>(data.body);
                return broadcastData;
            case 2007:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerUseSkill>(data.body);
                return broadcastData;
            case 2012:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerSkillFire>(data.body);
                return broadcastData;
            case 2010:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerHealthSync>(data.body);
                return broadcastData;
            case 2013:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerRotate>(data.body);
                return broadcastData;
            case 2014:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerScore>(data.body);
                return broadcastData;
            case 2015:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerDead>(data.body);
                return broadcastData;
            case 2011:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerReSpawn>(data.body);
                return broadcastData;
            case 2016:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEPlayerTeamOver>(data.body);
                return broadcastData;
            case 1101:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVEUnitAllDead>(data.body);
                return broadcastData;
            case 900:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVELoadProgress>(data.body);
                return broadcastData;
            case 2017:
                broadcastData.data = parser.ToObject<Ixvovik.Protocol.GVERevivalUseCoin>(data.body);
                return broadcastData;
			default:
                // Unknown inner codes return null instead of a record, which reaches
                // ToCommonData's caller as a null _data.
                Ixvovik.Log.W("[GVEDataMapping] can't parse Broadcast data with type {0}", data.dtype);
                return null;
        }
    }
}
