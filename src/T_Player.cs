/*
 * Maps a player row onto public fields with matching properties, builds it from a column
 * dictionary, and prints it as a pipe-separated line. addExp adds experience against the
 * ActorUpgrade table. It carries leftover experience across levels, stops at a level equal to the
 * table's row count, and reports a level rise to the achievement service.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class T_Player : SqlDataBase {
	public int id;

	public int uid;

	public int gid;

	public int ot;

	public string name;

	public int skin;
	public int hat;
	public int mask;

	public int level;

	public int exp;

	public int ep;

	public int ep_update;

	public int vip;
	public int diamond_acc;

	public int create_time;

	public int status;

	public string token;

	public int blocked;

	public int last_login;
		
	public int Id{
		set{ id = value; } 
		get{ return id; }
	}

	public int Uid{
		set{ uid = value; } 
		get{ return uid; }
	}

	public int Gid{
		set{ gid = value; } 
		get{ return gid; }
	}

	public int Ot{
		set{ ot = value; } 
		get{ return ot; }
	}

	public string Name{
		set{ name = value; } 
		get{ return name; }
	}

	public int Skin{
		set{ skin = value; } 
		get{ return skin; }
	}

	public int Level{
		set{ level = value; } 
		get{ return level; }
	}

	public int Exp{
		set{ exp = value; } 
		get{ return exp; }
	}

	public int Ep{
		set{ ep = value; } 
		get{ return ep; }
	}

	public int Ep_update{
		set{ ep_update = value; } 
		get{ return ep_update; }
	}

	public int Vip{
		set{ vip = value; } 
		get{ return vip; }
	}
	public int Diamond_acc{
		set{ diamond_acc = value; } 
		get{ return diamond_acc; }
	}

    public int Create_time{
		set{ create_time = value; } 
		get{ return create_time; }
	}

	public int Status{
		set{ status = value; } 
		get{ return status; }
	}

	public string Token{
		set{ token = value; } 
		get{ return token; }
	}

	public int Blocked{
		set{ blocked = value; } 
		get{ return blocked; }
	}

	public int Last_login{
		set{ last_login = value; } 
		get{ return last_login; }
	}

    public int Hat
    {
        set { hat = value; }
        get { return hat; }
    }
    public int Mask
    {
        set { mask = value; }
        get { return mask; }
    }
	public override SqlDataBase InitWithAttributes (Dictionary<string, object> data)
	{
		// Every column must be present and convertible, or the indexer or Convert throws; hat and
		// mask follow skin, matching the ToString order.
		Id = Convert.ToInt32(data["id"]);
		Uid = Convert.ToInt32(data["uid"]);
		Gid = Convert.ToInt32(data["gid"]);
		Ot = Convert.ToInt32(data["ot"]);
		Name = Convert.ToString(data["name"]);
		Skin = Convert.ToInt32(data["skin"]);
        Hat = Convert.ToInt32(data["hat"]);
        Mask = Convert.ToInt32(data["mask"]);
		Level = Convert.ToInt32(data["level"]);
		Exp = Convert.ToInt32(data["exp"]);
		Ep = Convert.ToInt32(data["ep"]);
		Ep_update = Convert.ToInt32(data["ep_update"]);
		Vip = Convert.ToInt32(data["vip"]);
		Diamond_acc = Convert.ToInt32(data["diamond_acc"]);
		Create_time = Convert.ToInt32(data["create_time"]);
		Status = Convert.ToInt32(data["status"]);
		Token = Convert.ToString(data["token"]);
		Blocked = Convert.ToInt32(data["blocked"]);
		Last_login = Convert.ToInt32(data["last_login"]);
	   
		return this; 
	}

	public override string ToString()
	{
		return Id + "|" + Uid + "|" + Gid + "|" + Ot + "|" + Name + "|" +Skin + "|" +Hat + "|" + Mask + "|" + Level + "|" + Exp + "|" + 
			Ep + "|" + Ep_update + "|" + Vip + "|"  + Diamond_acc + "|" + Create_time + "|" + Status + "|" + Token + "|" + Blocked + "|" + Last_login;
	}

    /**
	 * 增加经验值,可能会增加等级，增加的玩家等级不会超过最大等级,最大值时经验值为0
	 * 等级提升时更新角色等级成就
	 * return int 增加的角色等级值
	 */
    public int addExp(int paraExp,List<T_PlayerAchivement> updateAchiveList)
    {
        //参数合法性判断
        if (paraExp < 0)
        {
            // Negative input returns -1 and leaves exp and level unchanged.
            return -1;
        }
        //查询等级表
        exp += paraExp;
        int levelModify = 0;
        // Takes the requirement from the row whose id is the current level and the highest level
        // from the row count; a row must exist for each id fetched.
        ActorUpgrade actorUpgrade = DAO<ActorUpgrade>.GetInfoWithCondition("ActorUpgrade", new object[]{"id", this.level});
        int actorExp = actorUpgrade.exp;
        int maxLevel = DAO<ActorUpgrade>.GetAllInfos("ActorUpgrade").Count;
        // Example: level 3, exp 50, add 200, rows 3 and 4 needing 100 and 150, maximum 10. 250
        // drops to 150 at level 4, then 0 at level 5, and the loop ends below level 5's need,
        // returning 2. Reaching the highest level sets exp to 0.
        while (this.exp >= actorExp)
        {
            if (this.level >= maxLevel)
            {
                this.exp = 0;
                break;
            }
            this.exp = this.exp - actorExp;
            levelModify++;
            actorUpgrade = DAO<ActorUpgrade>.GetInfoWithCondition("ActorUpgrade", new object[] { "id", this.level + levelModify });
            actorExp = actorUpgrade.exp;
            /*最大级判断*/
            if ((this.level + levelModify) >= maxLevel)
            {
                this.exp = 0;
                break;
            }
        }

        Exp = exp;
        // The level field changes before the achievement call, so that call receives the new
        // level.
        Level = this.level + levelModify;
        if (levelModify > 0)
        {
            ServiceUtil.Instance.updateAchivement(Constant.achieve_actor_level, level, 0, id, updateAchiveList);
        }
        return levelModify;    
    }
}
