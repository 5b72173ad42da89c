/*
 * Carries a co-op invite notification parsed from JSON by LitJson; each public int field is filled
 * from the matching JSON key.
 */
using LitJson;

public class GvEInviteFriendNotifyData
{
    public int type;
    public int room;
    public int from_id;
    public int gid;
    public int stage;

    public GvEInviteFriendNotifyData()
    {
    }

    public static GvEInviteFriendNotifyData CreateWithJson(string json)
    {
        GvEInviteFriendNotifyData data = JsonMapper.ToObject<GvEInviteFriendNotifyData>(json);
        return data;
    }
}
