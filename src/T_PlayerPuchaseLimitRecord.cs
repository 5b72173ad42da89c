/*
 * Records a total count and a buy time, as integers, for one player and prop. InitWithAttributes
 * reads them from the player_id, prop_id, total_num and buy_time columns, and ToString writes them
 * back pipe-joined in that order.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class T_PlayerPuchaseLimitRecord : SqlDataBase
{
	public int playerId { get; set; }

	public int propId { get; set; }

	public int totalNum { get; set; }

	public int buyTime { get; set; }

	public override SqlDataBase InitWithAttributes(System.Collections.Generic.Dictionary<string, object> data)
	{
		this.playerId = System.Convert.ToInt32(data["player_id"]);
		this.propId = System.Convert.ToInt32(data["prop_id"]);
		this.totalNum = System.Convert.ToInt32(data["total_num"]);
		this.buyTime = System.Convert.ToInt32(data["buy_time"]);
		return this;
	}

	public override string ToString()
	{
		return playerId + "|" + propId + "|" + totalNum + "|" + buyTime;
	}
}
