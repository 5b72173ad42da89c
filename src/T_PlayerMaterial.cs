/*
 * Holds how many of one prop a player owns. InitWithAttributes loads the three integers from a
 * column dictionary, and ToString writes them back as player, prop and count joined by pipes, for
 * example 7|1001|3.
 */
using System;
using System.Collections.Generic;
using Ixvovik;


public class T_PlayerMaterial : SqlDataBase
{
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
		this.Player_id = System.Convert.ToInt32(data["player_id"]);
		this.Prop_id = System.Convert.ToInt32(data["prop_id"]);
		this.Count = Convert.ToInt32(data["count"]);
		return this;
	}

	public override string ToString()
	{
		return Player_id + "|" + Prop_id + "|" + Count;
	}
}
