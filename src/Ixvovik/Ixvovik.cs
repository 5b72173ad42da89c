/*
 * Keeps a role's combat attributes and lets role classes add or take away one equipment level's
 * bonuses, field by field. RoleBase owns one RoleAttribute. AddEquipment and RemoveEquipment apply
 * the same ten sums in opposite directions, so changing a level means removing the old level's
 * bonuses before adding the new ones. Level bonuses come from the EquipmentLevel table, looked up
 * by role type, equipment type and level.
 */
using UnityEngine;

namespace Ixvovik
{
	public class RoleAttribute {
	    public float battlePower;
	    public int maxHp;
	    public float defense;
	    public float critRate;
	    public float reloadSpeedFactor;
	    public float propCdFactor;
	    public int propStrength;
	    public float moveSpeedFactor;
	    public float hitRate;
	    public float hurtAvoid;
	    public float atkInterval;
		public float lans_avoid_skill;
	    public RoleAttribute() {
	    }
	    /// <summary>
	    /// Zeroes every field, including battlePower and lans_avoid_skill, which the equipment sums
	    /// below never touch.
	    /// </summary>
	    public void ResetData() {
	        battlePower = 0;
	        maxHp = 0;
	        defense = 0;
	        critRate = 0;
	        reloadSpeedFactor = 0;
	        propCdFactor = 0;
	        propStrength = 0;
	        moveSpeedFactor = 0;
	        hitRate = 0;
	        hurtAvoid = 0;
	        atkInterval = 0;
			lans_avoid_skill = 0;
	    }
	}
	
	public class RoleBase
	{
		public RoleType roleType;
		public RoleAttribute roleAttr = new RoleAttribute();
	
		/// <summary>
		/// Does nothing here; as a virtual method it is the hook a derived role overrides.
		/// </summary>
		public virtual void UpgradeEquipment(EquipmentType et, int toLv)
		{
				
		}
		
		/// <summary>
		/// RoleAttribute is a class, so the sums land on the caller's object whether or not it is
		/// passed by ref.
		/// </summary>
		protected void AddEquipment(ref RoleAttribute roleAttrRef, EquipmentLevel equip)
		{
			roleAttrRef.maxHp += equip.hp;
			roleAttrRef.defense += equip.def;
			roleAttrRef.critRate += equip.crit;
			roleAttrRef.reloadSpeedFactor += equip.reload_speed;
			roleAttrRef.propCdFactor += equip.prop_cold;
			roleAttrRef.propStrength += equip.prop_strength;
			roleAttrRef.moveSpeedFactor += equip.move_speed;
			roleAttrRef.hitRate += equip.hit_ratio;
			roleAttrRef.hurtAvoid += equip.hurt_avoid;
			roleAttrRef.atkInterval += equip.atk_interval;
		}
		
		protected void RemoveEquipment(ref RoleAttribute roleAttrRef, EquipmentLevel equip)
		{
			roleAttrRef.maxHp -= equip.hp;
			roleAttrRef.defense -= equip.def;
			roleAttrRef.critRate -= equip.crit;
			roleAttrRef.reloadSpeedFactor -= equip.reload_speed;
			roleAttrRef.propCdFactor -= equip.prop_cold;
			roleAttrRef.propStrength -= equip.prop_strength;
			roleAttrRef.moveSpeedFactor -= equip.move_speed;
			roleAttrRef.hitRate -= equip.hit_ratio;
			roleAttrRef.hurtAvoid -= equip.hurt_avoid;
			roleAttrRef.atkInterval -= equip.atk_interval;
		}
		
		/// <summary>
		/// Filters on role type as well as equipment type and level, so the same equipment level
		/// can give different bonuses to different role types.
		/// </summary>
		protected EquipmentLevel GetEquipmentLevelInfo(EquipmentType equipType, int equipLv)
		{
			EquipmentLevel equipLevel = DAO<EquipmentLevel>.GetInfoWithCondition("EquipmentLevel", "user_type", (int)this.roleType, "type", (int)equipType, "lv", equipLv);
			return equipLevel;
		}

		/// <summary>
		/// The base returns 0; battlePower is not derived here.
		/// </summary>
		protected virtual float CalcBattlePower() {
			return 0;
		}
	}
}
