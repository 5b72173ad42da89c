/*
 * Holds the player's data as read from the local store. UserRoleSrvData.CreateWithPlayerDB joins
 * the player, force, team, user, pvp rank and money rows into one role record and builds its
 * UserRankData. Init on that object looks up the current and next rows of the PvpRankLevel and
 * ArmyRankLevel tables to fill rank names, thresholds and daily caps. SkillSrvData reuses the
 * weapon record's fields but reads its weapon_id from the skill_id column. The row readers take
 * the first row of each query and cast columns directly, so an empty result or a column of another
 * type throws.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillSrvData : WeaponSrvData
{
	public SkillSrvData()
    {
    }

    public static SkillSrvData CreateWithSrvJsonData(JsonData data)
    {
        SkillSrvData info = JsonMapper.ToObject<SkillSrvData>(data.ToJson());
        return info;
    }

    /// <summary>
    /// Same column layout as WeaponSrvData.InitWithDB except that weapon_id is read from skill_id;
    /// the two readers must stay in step.
    /// </summary>
    public void InitWithDB(Dictionary<string, object> data)
    {
        id = (int)data["id"];
        weapon_id = (int)data["skill_id"];
        lv = (int)data["level"];
        star = (int)data["star"];
        exp = (int)data["exp"];
        star_exp = (int)data["star_exp"];
        appraise = (int)data["appraise"];
        expire = (int)data["expire"];
        locked = (int)data["locked"];
        rev_id = (int)data["rev_id"];
		//修改配件旧数据
		if (rev_id == 0)
		{
			rev_id = 1011;
		}
        create_time = (int)data["create_time"];
		// Widget order matches WeaponSrvData: crit, rof, ammo, precise, penetrate, recoil.
		widgets = new int[]{(int)data["lv_crit"], (int)data["lv_rof"], 
							(int)data["lv_ammo"], (int)data["lv_precise"],
		                    (int)data["lv_penetrate"], (int)data["lv_recoil"]};
        equiped = (int)data["equiped"];
    }
	
	public SkillSrvData DeepCopy()
	{
		// MemberwiseClone would share the widgets array with this object, hence the fresh copy
		// below. The cast holds because the clone keeps the runtime type SkillSrvData.
		SkillSrvData skill = (SkillSrvData)this.MemberwiseClone();
		int[] widgetsClone = new int[widgets.Length];
		for (int i = 0; i < widgets.Length; i++)
		{
			widgetsClone[i] = widgets[i];
		}
		skill.widgets = widgetsClone;
		return skill;
	}
}

public class PlayerDailyStats
{
	public PlayerDailyStats()
	{
	}
	
	public int day;
	public int ep_bought;
}

//用户每日刷新的东西
public class UserRankData
{
    public int pvpXp;
    public int pvpRank;
	public int pvpRank1;		//当前pvpRank+1，如果pvpRank达到最高级，则等于pvpRank
    public int rankXp;
    public int rankLevel;
	/// <summary>
	/// Works like pvpRank1 for the army rank: it is rankLevel + 1 when a next ArmyRankLevel row
	/// exists, else rankLevel.
	/// </summary>
	public int rankLevel1;
    public int todayPvpRankXp;
    public int todayRankXp;
    public int todayWinTime;
    public int totalWinTime;
    public int killCount;
    public int deadCount;
    /// <summary>
    /// Comma-separated results of recent matches. Each "1" counts as a win and any other entry as a
    /// loss.
    /// </summary>
    public string last20;    
    
    private string _pvpRankName = string.Empty;
    private int _nextPvpRankLv;
	private string _nextPvpRankName = string.Empty;

    private string _rankName = string.Empty;
    private int _nextRankLv;
	private string _nextRankName = string.Empty;
    
    /// <summary>
    /// Daily caps taken from the next pvp rank's row, or from the current row at the top rank. The
    /// DescT methods show progress against them.
    /// </summary>
    private int todayFullPvpxp;
    private int todayFullRankxp;
    private int todayWinTimesMax;
    private float winRate;

    public UserRankData()
    {
    }

    public string PvpRankName { get { return _pvpRankName; } }
    public string RankName { get { return _rankName; } }
    public int NextPvpRankLv { get { return _nextPvpRankLv; } }
	public string NextPvpRankName { get { return _nextPvpRankName; } }
    public int NextRankLv { get { return _nextRankLv; } }
	public string NextRankName { get { return _nextRankName; } }

    public void Init()
    {
        UpdateData();
    }

    /// <summary>
    /// 在服务器更新数据的时候更新
    /// </summary>
    public void UpdateData()
    {
        // A pvpXp of 0 is treated as unset and becomes 1000 before the lookups below.
        if (pvpXp == 0)
        {
            pvpXp = 1000;
        }
        // Fetches the current and next pvp rank rows ordered by id, so index 0 is the current
        // rank. Example: pvpRank 3 asks for ids 3 and 4. Two rows mean a next rank exists; one row
        // is taken as the top rank.
        List<Ixvovik.PvpRankLevel> pvpRankInfos = Ixvovik.DAO<Ixvovik.PvpRankLevel>.GetInfosWithSql(string.Format("select * from PvpRankLevel where id={0} or id={1} order by id", pvpRank, pvpRank + 1));
        pvpRank1 = pvpRank;
        // The daily caps come from the next rank's row, not the current one.
        if (pvpRankInfos.Count == 2)
        {
            _pvpRankName = Ixvovik.Localization.Instance.GetText(pvpRankInfos[0].name);
            _nextPvpRankName = Ixvovik.Localization.Instance.GetText(pvpRankInfos[1].name);
            _nextPvpRankLv = pvpRankInfos[1].score;
            
            todayFullPvpxp = pvpRankInfos[1].ladder_xp_limit;
            todayFullRankxp = pvpRankInfos[1].rank_xp_limit;
            todayWinTimesMax = pvpRankInfos[1].reward_match_limit;
            pvpRank1 = pvpRank + 1;
        }
        else if (pvpRankInfos.Count == 1)
        {
            // At the top rank, the next name and threshold repeat the current row, and pvpRank1
            // stays equal to pvpRank.
            _pvpRankName = Ixvovik.Localization.Instance.GetText(pvpRankInfos[0].name);
            _nextPvpRankName = Ixvovik.Localization.Instance.GetText(pvpRankInfos[0].name);
            _nextPvpRankLv = pvpRankInfos[0].score;
            
            todayFullPvpxp = pvpRankInfos[0].ladder_xp_limit;
            todayFullRankxp = pvpRankInfos[0].rank_xp_limit;
            todayWinTimesMax = pvpRankInfos[0].reward_match_limit;
        }
        else
        {
            // With no rows, the names, threshold and caps keep whatever values they held before.
            Debug.Log("UserRankData UpdateData pvpRank=" + pvpRank + " error");
        }

        // Same two-row lookup for the army rank. _nextRankLv is the next row's xp, which
        // DescRankLv shows as the target.
        List<Ixvovik.ArmyRankLevel> rankInfos = Ixvovik.DAO<Ixvovik.ArmyRankLevel>.GetInfosWithSql(string.Format("select * from ArmyRankLevel where id={0} or id={1} order by id", rankLevel, rankLevel + 1));
        rankLevel1 = rankLevel;
        if (rankInfos.Count == 2)
        {
            _rankName = Ixvovik.Localization.Instance.GetText(rankInfos[0].name);
            _nextRankLv = rankInfos[1].xp;
			_nextRankName = Ixvovik.Localization.Instance.GetText(rankInfos[1].name);
            rankLevel1 = rankLevel + 1;
        }
        else if (rankInfos.Count == 1)
        {
            _rankName = Ixvovik.Localization.Instance.GetText(rankInfos[0].name);
            _nextRankLv = rankInfos[0].xp;
            _nextRankName = Ixvovik.Localization.Instance.GetText(rankInfos[0].name);
        }
        else
        {
            Debug.Log("UserRankData UpdateData rankLevel=" + rankLevel + " error");
        }

        // Reset first, so a null or empty last20 leaves a 0 win rate.
        winRate = 0;
        if (last20 != null && last20 != string.Empty)
        {
            // Example: "1,0,1,1" splits into 4 entries with 3 wins, giving 0.75.
            string[] last20pvp = last20.Split(new char[] { ',' });
            int total = 0;
            int win = 0;
            for (int i = 0; i < last20pvp.Length; i++)
            {
                if (last20pvp[i] == "1")
                {
                    win++;
                }
                total++;
            }
            if (total == 0)
            {
                winRate = 0;
            }
            else
            {
                winRate = (float)win / total;
            }
        }
    }

    public string KDRate()
    {
        // Adding 1 to deaths keeps the division defined at zero deaths. Example: 6 kills and 3
        // deaths give 6 / 4, shown as 1.5.
        return string.Format("{0:f1}", (float)killCount / (deadCount + 1));
    }

    public string WinRate()
    {
        // winRate is a fraction from 0 to 1, so 0.75 prints as 75.0%.
        return string.Format("{0:f1}%", winRate * 100);
    }

    public string DescPvpRankLv()
    {
        return string.Format("({0}/{1})", pvpXp, _nextPvpRankLv);
    }

    public string DescRankLv()
    {
        return string.Format("({0}/{1})", rankXp, _nextRankLv);
    }

    public string DescTPvpRankLv()
    {
        return string.Format("({0}/{1})", todayPvpRankXp, todayFullPvpxp);
    }

    public string DescTRankLv()
    {
        return string.Format("({0}/{1})", todayRankXp, todayFullRankxp);
    }

    public string DescTWinLimit()
    {
        // Also clamps the stored todayWinTime to the cap, so the field itself changes, not just
        // the text. Example: 7 wins with a cap of 5 shows (5/5) and leaves todayWinTime at 5.
        if (todayWinTime > todayWinTimesMax)
        {
            todayWinTime = todayWinTimesMax;
        }
        return string.Format("({0}/{1})", todayWinTime, todayWinTimesMax);
    }
}

public class UserRoleSrvData
{
    public int id;
    public int skin;
    public int hat;
    public int mask;
    public string name;
    public string icon;
    public int lv;
    public int exp;
    public int ep;
    public int gold;
    public int diamond;
    public int pvpgold;
	public int clggold;
    public int vip;
    public int primary;
    public int secondary;
	public int diamond_acc;
    /// <summary>
    /// Five equipment levels in the order helmet, vest, uniform, boot, glove.
    /// </summary>
    public int[] equips;
    public int[] slots;
    public int pvp_xp;
    public int tz;
    public int create_time;
    public int gid;

    /// <summary>
    /// Built and initialised by CreateWithPlayerDB.
    /// </summary>
    public UserRankData rankData;

    /// <summary>
    /// CreateWithPlayerDB does not set this field, so it stays null on records built there.
    /// </summary>
    public PlayerDailyStats dailyStats;

    public UserRoleSrvData()
    {

    }

    /// <summary>
    /// Only the first row is read. The query links each table by player id and the user by uid.
    /// </summary>
    public static UserRoleSrvData CreateWithPlayerDB()
    {
        UserRoleSrvData info = new UserRoleSrvData();
        List<Dictionary<string, object>> data = DataStore.Instance.Query("select p.*, u.icon, u.tz, pf.*, pt.*, pm.*, ppr.* from player as p, player_force as pf, player_team as pt, user as u, player_pvp_rank as ppr, player_money as pm where p.id=pf.player_id and p.id=pt.player_id and p.uid = u.id and pm.player_id=p.id and p.id=ppr.player_id");
        info.id = (int)data[0]["id"];
        info.skin = (int)data[0]["skin"];
        // A skin of 0 is replaced by 205001, so a role with no stored skin still gets one.
        if (info.skin == 0)
        {
            info.skin = 205001;
        }
        info.hat = (int)data[0]["hat"];
        info.mask = (int)data[0]["mask"];
        info.name = (string)data[0]["name"];
		info.icon = (string)data[0]["icon"];
        info.lv = (int)data[0]["level"];
        info.exp = (int)data[0]["exp"];
        info.ep = (int)data[0]["ep"];
        info.gold = (int)data[0]["gold"];
        info.diamond = (int)data[0]["diamond"];
        info.pvpgold = (int)data[0]["pvp_gold"];
		info.clggold = (int)data[0]["clg_gold"];
        info.vip = (int)data[0]["vip"];
        info.primary = (int)data[0]["primary"];
        info.secondary = (int)data[0]["secondary"];
		info.diamond_acc = (int)data[0]["diamond_acc"];
        info.create_time = (int)data[0]["create_time"];
        info.equips = new int[] { (int)data[0]["lv_helmet"], (int)data[0]["lv_vest"], (int)data[0]["lv_uniform"], (int)data[0]["lv_boot"], (int)data[0]["lv_glove"] };
        info.slots = new int[] { (int)data[0]["slot1"], (int)data[0]["slot2"], (int)data[0]["slot3"], (int)data[0]["slot4"], (int)data[0]["slot5"], (int)data[0]["slot6"] };
        info.pvp_xp = (int)data[0]["pvp_xp"];
		//用户的时区
		info.tz = (int)data[0]["tz"];
		// Saving the time zone is a side effect of building the record; every call writes it to
		// local data again.
		LocalDataManager.Instance.SaveUserTimeZone(info.tz);
		info.gid = (int)data[0]["gid"];
        info.rankData = new UserRankData();
        // pvp_xp is copied both to the role and to its rank data. Init may then raise a 0 in the
        // rank data to 1000, while the role's pvp_xp stays 0.
        info.rankData.pvpXp = (int)data[0]["pvp_xp"];
        info.rankData.pvpRank = (int)data[0]["pvp_rank"];
        info.rankData.rankXp = (int)data[0]["rank_xp"];
        info.rankData.rankLevel = (int)data[0]["rank_level"];
        info.rankData.todayRankXp = (int)data[0]["today_rank_xp"];
        info.rankData.todayPvpRankXp = (int)data[0]["today_pvp_xp"];
        info.rankData.todayWinTime = (int)data[0]["today_gold_match_count"];
        info.rankData.totalWinTime = (int)data[0]["won_count"];
        info.rankData.killCount = (int)data[0]["kills"];
        info.rankData.deadCount = (int)data[0]["death"];
        info.rankData.last20 = (string)data[0]["last20"];
        // Init must run after every rank field is set, because it reads pvpRank, rankLevel and
        // last20.
        info.rankData.Init();

        // pvp_gold is read a second time, directly from player_money by player id, and overwrites
        // the value from the join.
        data = DataStore.Instance.Query("select pvp_gold from player_money where player_id=?", info.id);
        info.pvpgold = (int)data[0]["pvp_gold"];
        return info;
    }
    
    /// <summary>
    /// Reads only the first player row into a T_Player, including status, token and login fields
    /// that the role record does not keep.
    /// </summary>
    public static T_Player SelectPlayerTableData() 
    {
        List<Dictionary<string, object>> data = DataStore.Instance.Query("select p.* from player as p ");
        
        return new T_Player {
			Id = (int)data[0]["id"], 
			Uid = (int)data[0]["uid"],
			Gid = (int)data[0]["gid"], 
			Ot = (int)data[0]["ot"],
			Name = (string)data[0]["name"],
			Skin = (int)data[0]["skin"],
			Level = (int)data[0]["level"],
			Exp = (int)data[0]["exp"],
			Ep = (int)data[0]["ep"],
			Ep_update = (int)data[0]["ep_update"],
			Vip = (int)data[0]["vip"],
			Diamond_acc = (int)data[0]["diamond_acc"],
			Create_time = (int)data[0]["create_time"],
			Status = (int)data[0]["status"],
			Token = (string)data[0]["token"], 
			Blocked = (int)data[0]["blocked"],
			Last_login = (int)data[0]["last_login"]};
    }   
}
