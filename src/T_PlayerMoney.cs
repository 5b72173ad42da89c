/*
 * Keeps four currency balances for one player, loaded from a column dictionary. ToString prints
 * them pipe-joined in load order, and addGold is the one mutator.
 */
using System;
using System.Collections.Generic;
using Ixvovik;


public class T_PlayerMoney : SqlDataBase
{
	private int player_id;

	public int Player_id
	{
		get { return player_id; }
		set { player_id = value; }
	}

	private int gold;

	public int Gold
	{
		get { return gold; }
		set { gold = value; }
	}

	private int diamond;

	public int Diamond
	{
		get { return diamond; }
		set { diamond = value; }
	}

	private int pvp_gold;

	public int Pvp_gold
	{
		get { return pvp_gold; }
		set { pvp_gold = value; }
	}

	private int clg_gold;

	public int Clg_gold
	{
		get { return clg_gold; }
		set { clg_gold = value; }
	}

	public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	{
		this.Player_id = System.Convert.ToInt32(data["player_id"]);
		this.Gold = Convert.ToInt32(data["gold"]);
		this.Diamond = Convert.ToInt32(data["diamond"]);
		this.Pvp_gold = Convert.ToInt32(data["pvp_gold"]);
		this.Clg_gold = Convert.ToInt32(data["clg_gold"]);
		return this;
	}

	public override string ToString()
	{
		return Player_id + "|" + Gold + "|" + Diamond + "|" + Pvp_gold + "|" + Clg_gold;
	}

	/// <summary>
	/// Returns -1 and leaves gold unchanged when the amount is negative; otherwise it adds the
	/// amount and returns 0. Zero is accepted and changes nothing. For example, gold 100 with
	/// addGold(50) becomes 150 and the call returns 0.
	/// </summary>
	public int addGold(int addGold)
	{
		if( addGold < 0 )
		{
			return -1;
		}
		this.gold = this.gold + addGold;
		return 0;
	}
}
