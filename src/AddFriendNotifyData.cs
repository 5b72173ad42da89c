/*
 * Holds a friend-add notification read from JSON by LitJson, which fills each public field from
 * the JSON key of the same name.
 */
using LitJson;

public class AddFriendNotifyData
{
    public int player_id;
    public int friend_id;

    public AddFriendNotifyData()
    {
    }

    public static AddFriendNotifyData CreateWithJson(string json)
    {
        AddFriendNotifyData data = JsonMapper.ToObject<AddFriendNotifyData>(json);
        return data;
    }
}
