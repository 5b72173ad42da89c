/*
 * Carries one row of a player's skill table: ids, star and level progress, six per-stat upgrade
 * levels, then revId, createTime, locked, equiped and expire. InitWithAttributes copies all
 * nineteen columns into auto-properties, and ToString prints them in the same order, pipe-joined.
 * The shape matches T_PlayerWeapon, with skillId in place of weaponId.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;


public class T_PlayerSkill : SqlDataBase
{
	public int id { get; set; }

	public int playerId { get; set; }

	public int skillId { get; set; }

	public int star { get; set; }

	public int level { get; set; }

	public int exp { get; set; }

	public int starExp { get; set; }

	public int appraise { get; set; }

	public int lvCrit { get; set; }

	public int lvRof { get; set; }

	public int lvAmmo { get; set; }

	public int lvPrecise { get; set; }

	public int lvPenetrate { get; set; }

	public int lvRecoil { get; set; }

	public int revId { get; set; }

	/// <summary>
	/// createTime and expire go through Convert.ToInt32 like every other column, so the stored
	/// values must fit a 32-bit int.
	/// </summary>
	public int createTime { get; set; }

	public int locked { get; set; }

	public int equiped { get; set; }

	public int expire { get; set; }

	/// <summary>
	/// All nineteen keys must be present. The first absent or unconvertible column throws and
	/// leaves the instance partly filled.
	/// </summary>
	public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	{
		this.id = System.Convert.ToInt32(data["id"]);
		this.playerId = System.Convert.ToInt32(data["player_id"]);
		this.skillId = System.Convert.ToInt32(data["skill_id"]);
		this.star = System.Convert.ToInt32(data["star"]);
		this.level = System.Convert.ToInt32(data["level"]);
		this.exp = System.Convert.ToInt32(data["exp"]);
		this.starExp = System.Convert.ToInt32(data["star_exp"]);
		this.appraise = System.Convert.ToInt32(data["appraise"]);
		this.lvCrit = System.Convert.ToInt32(data["lv_crit"]);
		this.lvRof = System.Convert.ToInt32(data["lv_rof"]);
		this.lvAmmo = System.Convert.ToInt32(data["lv_ammo"]);
		this.lvPrecise = System.Convert.ToInt32(data["lv_precise"]);
		this.lvPenetrate = System.Convert.ToInt32(data["lv_penetrate"]);
		this.lvRecoil = System.Convert.ToInt32(data["lv_recoil"]);
		this.revId = System.Convert.ToInt32(data["rev_id"]);
		this.createTime = System.Convert.ToInt32(data["create_time"]);
		this.locked = System.Convert.ToInt32(data["locked"]);
		this.equiped = System.Convert.ToInt32(data["equiped"]);
		this.expire = System.Convert.ToInt32(data["expire"]);
		return this;
	}

	public override string ToString()
	{
		return id + "|" + playerId + "|" + skillId + "|" + star + "|" + level + "|" + exp + "|" + starExp + "|" +
			appraise + "|" + lvCrit + "|" + lvRof + "|" + lvAmmo + "|" + lvPrecise + "|" + lvPenetrate + "|" + lvRecoil +
			"|" + revId + "|" + createTime + "|" + locked + "|" + equiped + "|" + expire;
	}
}
