/*
 * Holds one player's progress on one achievement, a status and three integer parameters, loaded
 * from a row and printed pipe-separated in the same column order.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class T_PlayerAchivement : SqlDataBase{
    private int player_id;

    public int Player_id{
        get{ return player_id; }
        set{ player_id = value; }
    }

    private int achive_id;

    public int Achive_id{
        get{ return achive_id; }
        set{ achive_id = value; }
    }

    private int status;

    public int Status{
        get{ return status; }
        set{ status = value; }
    }

    private int param1;

    public int Param1{
        get{ return param1; }
        set{ param1 = value; }
    }

    private int param2;

    public int Param2{
        get{ return param2; }
        set{ param2 = value; }
    }

    private int param3;

    public int Param3{
        get{ return param3; }
        set{ param3 = value; }
    }

    public override SqlDataBase InitWithAttributes (Dictionary<string, object> data)
    {
        // All six columns must be present; a missing key makes the dictionary indexer throw.
        Player_id = Convert.ToInt32 (data ["player_id"]);

        Achive_id = Convert.ToInt32 (data ["achive_id"]);

        Status = Convert.ToInt32 (data ["status"]);

        Param1 = Convert.ToInt32 (data ["param1"]);

        Param2 = Convert.ToInt32 (data ["param2"]);

        Param3 = Convert.ToInt32 (data ["param3"]);


        return this;
    }

    public override string ToString ()
    {
        // Values are joined by "|" with no escaping, e.g. "5|2|1|0|0|0".
        return Player_id + "|" + Achive_id + "|" + Status + "|" + Param1 + "|" + Param2 + "|" + Param3;
    }
}
