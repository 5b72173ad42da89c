/*
 * Holds one player's team layout as nine slot integers. InitWithAttributes reads slot1 through
 * slot9 from the matching columns. ToString writes player_id followed by the slots in order,
 * giving ten pipe-separated values.
 */
using System;
using System.Collections.Generic;
using Ixvovik;


public class T_PlayerTeam : SqlDataBase
{
	public int player_id { get; set; }

	public int slot1 { get; set; }

	public int slot2 { get; set; }

	public int slot3 { get; set; }

	public int slot4 { get; set; }

	public int slot5 { get; set; }

	public int slot6 { get; set; }

	public int slot7 { get; set; }

	public int slot8 { get; set; }

	public int slot9 { get; set; }

	/// <summary>
	/// The slots are separate properties rather than an array. Adding another slot therefore needs
	/// a new property, a new line here and a new term in ToString.
	/// </summary>
	public override SqlDataBase InitWithAttributes(System.Collections.Generic.Dictionary<string, System.Object> data)
	{
		this.player_id = System.Convert.ToInt32(data["player_id"]);
		this.slot1 = Convert.ToInt32(data["slot1"]);
		this.slot2 = Convert.ToInt32(data["slot2"]);
		this.slot3 = Convert.ToInt32(data["slot3"]);
		this.slot4 = Convert.ToInt32(data["slot4"]);
		this.slot5 = Convert.ToInt32(data["slot5"]);
		this.slot6 = Convert.ToInt32(data["slot6"]);
		this.slot7 = Convert.ToInt32(data["slot7"]);
		this.slot8 = Convert.ToInt32(data["slot8"]);
		this.slot9 = Convert.ToInt32(data["slot9"]);
		return this;
	}

	public override string ToString()
	{
		return player_id + "|" + slot1 + "|" + slot2 + "|" + slot3 + "|" + slot4 + "|" + slot5 + "|" + slot6 + "|" +
		       slot7 + "|" + slot8 + "|" + slot9;
	}
}
