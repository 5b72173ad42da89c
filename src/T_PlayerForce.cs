/*
 * Holds a player's primary and secondary weapon values and five level values for helmet, vest,
 * uniform, boot and glove. It is loaded from a row and printed pipe-separated in the order it is
 * read.
 */
using System;
using System.Collections.Generic;
using Ixvovik;

public class T_PlayerForce : SqlDataBase{
	private int playerId;

	public int PlayerId{
		get { return playerId; }
		set { playerId = value; }
	}

	private int primaryWeapon;

	public int PrimaryWeapon{
		get { return primaryWeapon; }
		set { primaryWeapon = value; }
	}

	private int secondaryWeapon;

	public int SecondaryWeapon{
		get { return secondaryWeapon; }
		set { secondaryWeapon = value; }
	}

	private int lvHelmet;

	public int LvHelmet{
		get { return lvHelmet; }
		set { lvHelmet = value; }
	}

	private int lvVest;

	public int LvVest{
		get { return lvVest; }
		set { lvVest = value; }
	}

	private int lvUniform;

	public int LvUniform{
		get { return lvUniform; }
		set { lvUniform = value; }
	}

	private int lvBoot;

	public int LvBoot{
		get { return lvBoot; }
		set { lvBoot = value; }
	}

	private int lvGlove;

	public int LvGlove{
		get { return lvGlove; }
		set { lvGlove = value; }
	}
		
	public override SqlDataBase InitWithAttributes (Dictionary<string, object> data)
	{
		PlayerId = Convert.ToInt32(data["player_id"]);

		// The weapon columns are named primary and secondary rather than after the properties,
		// while the level columns use the lv_ prefix; every key must be present or loading throws.
		PrimaryWeapon = Convert.ToInt32(data["primary"]);

		SecondaryWeapon = Convert.ToInt32(data["secondary"]);

		LvHelmet = Convert.ToInt32(data["lv_helmet"]);

		LvVest = Convert.ToInt32(data["lv_vest"]);

		LvUniform = Convert.ToInt32(data["lv_uniform"]);

		LvBoot = Convert.ToInt32(data["lv_boot"]);

		LvGlove = Convert.ToInt32(data["lv_glove"]);
	 
		return this; 
	}

	public override string ToString()
	{
		// Prints eight values joined by "|", e.g. "5|101|202|1|1|1|1|1".
		return PlayerId + "|" + PrimaryWeapon + "|" + SecondaryWeapon + "|" + LvHelmet + "|" + LvVest + "|" + LvUniform + "|" + LvBoot + "|" + LvGlove;
	}
}
