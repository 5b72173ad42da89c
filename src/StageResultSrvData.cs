/*
 * Holds a player's result for one stage level, read from a local table row.
 */
using LitJson;
using System.Collections.Generic;

public class StageResultSrvData
{
    public int id;
    public int status;
    public Dictionary<string, int> stars;
    public int times;
    public int days;
    public int score;
    public int reset;

    public StageResultSrvData()
    {

    }

    public void InitWithDB(Dictionary<string, object> data)
    {
        id = (int)data["stage_level_id"];
        status = (int)data["status"];
        times = (int)data["times"];
        score = (int)data["score"];
        days = (int)data["day"];
        reset = (int)data["reset"];
        // The stars column holds a JSON object mapping string keys to int counts. When it is null
        // or empty, stars stays null, so readers must check for null.
        string starsStr = (string)data["stars"];
        if (starsStr != null && starsStr != string.Empty)
        {
            stars = JsonMapper.ToObject<Dictionary<string, int>>(starsStr);
        }
    }
}
