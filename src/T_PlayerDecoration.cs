/*
 * Holds a player's count of one decoration prop, keyed by player_id and prop_id, loaded from a row
 * and printed as "player|prop|count".
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class T_PlayerDecoration : SqlDataBase {
    private int player_id;

    public int Player_id
    {
        get { return player_id; }
        set { player_id = value; }
    }

    private int prop_id;

    public int Prop_id
    {
        get { return prop_id; }
        set { prop_id = value; }
    }

    private int count;

    public int Count
    {
        get { return count; }
        set { count = value; }
    }

    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
    {
        // All three columns must be present and convertible to int, or loading throws.
        Player_id = Convert.ToInt32(data["player_id"]);

        Prop_id = Convert.ToInt32(data["prop_id"]);

        Count = Convert.ToInt32(data["count"]);

        return this;
    }

    public override string ToString()
    {

        return Player_id + "|" + Prop_id + "|" + Count;
    }
}
