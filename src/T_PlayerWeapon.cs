/*
 * Carries one row of a player's weapon table as nineteen integer columns: ids, star and level
 * progress, six stat upgrade levels, then revId, createTime, locked, equiped and expire. ToString
 * and InitWithAttributes use the same column order. The shape matches T_PlayerSkill, with weaponId
 * in place of skillId.
 */
using System;
using System.Collections.Generic;
using Ixvovik;


public class T_PlayerWeapon:SqlDataBase
{
	public int id { get; set;}
	public int playerId { get; set;}
	public int weaponId { get; set;}
	public int star { get; set;}
	public int level { get; set;}
	public int exp { get; set;}
	public int starExp { get; set;}
	public int appraise { get; set;}
	public int lvCrit { get; set;}
	public int lvRof { get; set;}
	public int lvAmmo { get; set;}
	public int lvPrecise { get; set;}
	public int lvPenetrate { get; set;}
	public int lvRecoil { get; set;}
	public int revId { get; set;}
	public int createTime { get; set;}
	public int locked { get; set;}
	public int equiped { get; set;}
	public int expire { get; set;}

	/// <summary>
	/// Values appear in declaration order, so star is the fourth pipe-separated field and expire is
	/// the nineteenth.
	/// </summary>
	public override string ToString()
	{
		return id+"|"+playerId+"|"+weaponId+"|"+star+"|"+level+"|"+exp+"|"
			+starExp+"|"+appraise+"|"+lvCrit+"|"+lvRof+"|"+lvAmmo+"|"+lvPrecise+"|"
			+lvPenetrate+"|"+lvRecoil+"|"+revId+"|"+createTime+"|"+locked+"|"
			+equiped+"|"+expire;
	}

	/// <summary>
	/// Keys are snake_case, such as star_exp for starExp and lv_penetrate for lvPenetrate. Each key
	/// must exist, and a failed conversion stops partway with the earlier properties already
	/// assigned.
	/// </summary>
	public override SqlDataBase InitWithAttributes(Dictionary<string,object> data)
	{
		this.id = System.Convert.ToInt32(data["id"]);
		this.playerId = System.Convert.ToInt32(data["player_id"]);
		this.weaponId = System.Convert.ToInt32(data["weapon_id"]);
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
}
