/*
 * Mirrors one row that links a player's lansq to two weapon slots and five gear levels. Each
 * property wraps a private backing field. InitWithAttributes fills all nine from a column
 * dictionary, and ToString emits them pipe-joined in the same order.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;


public class T_PlayerLansqForce : SqlDataBase
{
	private int playerLansqId;

	public int PlayerLansqId
	{
		get { return playerLansqId; }
		set { playerLansqId = value; }
	}

	private int playerId;

	public int PlayerId
	{
		get { return playerId; }
		set { playerId = value; }
	}

	private int primaryWeapon;

	public int PrimaryWeapon
	{
		get { return primaryWeapon; }
		set { primaryWeapon = value; }
	}

	private int secondaryWeapon;

	public int SecondaryWeapon
	{
		get { return secondaryWeapon; }
		set { secondaryWeapon = value; }
	}

	private int lvHelmet;

	public int LvHelmet
	{
		get { return lvHelmet; }
		set { lvHelmet = value; }
	}

	private int lvVest;

	public int LvVest
	{
		get { return lvVest; }
		set { lvVest = value; }
	}

	private int lvUniform;

	public int LvUniform
	{
		get { return lvUniform; }
		set { lvUniform = value; }
	}

	private int lvBoot;

	public int LvBoot
	{
		get { return lvBoot; }
		set { lvBoot = value; }
	}

	private int lvGlove;

	public int LvGlove
	{
		get { return lvGlove; }
		set { lvGlove = value; }
	}

	public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	{
		// Some column names differ from the property names: the weapon slots come from the
		// "primary" and "secondary" keys. Every key must be present, because the dictionary
		// indexer throws on an absent one.
		this.PlayerLansqId = System.Convert.ToInt32(data["player_lansq_id"]);
		this.PlayerId = System.Convert.ToInt32(data["player_id"]);
		this.PrimaryWeapon = System.Convert.ToInt32(data["primary"]);
		this.SecondaryWeapon = System.Convert.ToInt32(data["secondary"]);
		this.LvHelmet = System.Convert.ToInt32(data["lv_helmet"]);
		this.LvVest = System.Convert.ToInt32(data["lv_vest"]);
		this.LvUniform = System.Convert.ToInt32(data["lv_uniform"]);
		this.LvBoot = System.Convert.ToInt32(data["lv_boot"]);
		this.LvGlove = System.Convert.ToInt32(data["lv_glove"]);
		return this;
	}

	public override string ToString()
	{
		// The first value is read from the backing field and the rest from properties. Both hold
		// the same number, so the output is the same either way.
		return playerLansqId + "|" + PlayerId + "|" + PrimaryWeapon + "|" + SecondaryWeapon + "|" + LvHelmet + "|" +
		       LvVest + "|" + LvUniform + "|" + LvBoot + "|" + LvGlove;
	}
}
