/*
 * Holds a player's challenge record, latest, best and weekly indexes and scores plus gold
 * counters, built from a row and printed as a pipe-separated line.
 */
using System.Collections.Generic;
using Ixvovik;

public class T_PlayerChallenge : SqlDataBase
{
	public int playerId { get; set; }

	public int lastestIndex { get; set; }

	public int lastestScore { get; set; }

	public int maxScore{ get; set;}

	public int updateTime { get; set; }

	public int day { get; set; }

	public int gold { get; set; }

	public int clgGold { get; set; }

	public int maxIndex { get; set; }

	public int week { get; set; }

	public int weekIndex { get; set; }

	public int weekScore { get; set; }

	public override SqlDataBase InitWithAttributes (Dictionary<string, object> data)
	{
		// snake_case columns map onto camelCase properties, e.g. lastest_index to lastestIndex and
		// clg_gold to clgGold; each key must exist in data.
		this.playerId = System.Convert.ToInt32(data["player_id"]);
		this.lastestIndex = System.Convert.ToInt32(data["lastest_index"]);
		this.lastestScore = System.Convert.ToInt32(data["lastest_score"]);
		this.maxScore= System.Convert.ToInt32(data["max_score"]);
		this.updateTime = System.Convert.ToInt32(data["update_time"]);
		this.day = System.Convert.ToInt32(data["day"]);
		this.gold = System.Convert.ToInt32(data["gold"]);
		this.clgGold = System.Convert.ToInt32(data["clg_gold"]);
		this.maxIndex = System.Convert.ToInt32(data["max_index"]);
		this.week = System.Convert.ToInt32(data["week"]);
		this.weekIndex = System.Convert.ToInt32(data["week_index"]);
		this.weekScore = System.Convert.ToInt32(data["week_score"]);
		return this;
	}

	public override string ToString ()
	{
		// Prints the twelve values in the order InitWithAttributes reads them, separated by "|".
		return playerId + "|" + lastestIndex + "|" + lastestScore + "|" + maxScore +  "|" + updateTime + "|" + day + "|" + gold + "|" + clgGold + "|" + maxIndex + "|" + week + "|" + weekIndex + "|" + weekScore;
	}


}
