/*
 * Stores one per-player row with a type value and six integer slots, int1 through int6. Apart from
 * player_id, the backing fields are public, so callers can reach them directly or through the
 * properties; both paths share the same storage. InitWithAttributes fills all eight values, and
 * ToString emits them pipe-joined in the same order.
 */
using System;
using System.Collections.Generic;

using Ixvovik;

public class T_PlayerMouduleStatus : SqlDataBase
{
	private int player_id;

	public int Player_id
	{
		get { return player_id; }
		set { player_id = value; }
	}

	public int type;

	public int Type
	{
		get { return type; }
		set { type = value; }
	}

	public int int1;

	public int Int1
	{
		get { return int1; }
		set { int1 = value; }
	}

	public int int2;

	public int Int2
	{
		get { return int2; }
		set { int2 = value; }
	}

	public int int3;

	public int Int3
	{
		get { return int3; }
		set { int3 = value; }
	}

	public int int4;

	public int Int4
	{
		get { return int4; }
		set { int4 = value; }
	}

	public int int5;

	public int Int5
	{
		get { return int5; }
		set { int5 = value; }
	}

	public int int6;

	public int Int6
	{
		get { return int6; }
		set { int6 = value; }
	}

	public override SqlDataBase InitWithAttributes(System.Collections.Generic.Dictionary<string, System.Object> data)
	{
		this.Player_id = System.Convert.ToInt32(data["player_id"]);
		this.Type = Convert.ToInt32(data["type"]);
		this.Int1 = Convert.ToInt32(data["int1"]);
		this.Int2 = Convert.ToInt32(data["int2"]);
		this.Int3 = Convert.ToInt32(data["int3"]);
		this.Int4 = Convert.ToInt32(data["int4"]);
		this.Int5 = Convert.ToInt32(data["int5"]);
		this.Int6 = Convert.ToInt32(data["int6"]);
		return this;
	}

	public override string ToString()
	{
		return Player_id + "|" + Type + "|" + Int1 + "|" + Int2 + "|" + Int3 + "|" + Int4 + "|" + Int5 + "|" + Int6;
	}
}
