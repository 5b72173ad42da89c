/*
 * One ranking reply: its time, its list mode as an int, and the ranked items.
 */
using LitJson;

public class RankSrvData
{
    public int time;
    public int type;
    public RankItem[] list;

    public static RankSrvData CreateWithSrvJsonData(JsonData data)
    {
        RankSrvData info = JsonMapper.ToObject<RankSrvData>(data.ToJson());
        return info;
    }
}
