/*
 * Holds one skill row: prefab and icon names, cooldowns and durations, base damages and factors
 * for player, Lansquenet and enemy, and kill values. It also holds event, range, angle and timing
 * settings and several ids. InitWithAttributes reads each column from a dictionary into its field
 * and returns the same instance, and Copy duplicates every field. Column keys match the field
 * names except for one, so a rename must keep that field and its key in step.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class SkillBase : SqlDataBase 
	{
		public  int    id;
		public  string    szPrefab;
		public  string    szIconName;
		public  int    iItemResId;
		public  float    fInitCoolDown;
		public  float    fCoolDown;
		public  float    fDuration;
		/// <summary>
		/// Damage comes in three pairs, one each for player, Lansquenet and enemy. Each base value
		/// is an int and each factor a float, read with the matching Convert call.
		/// </summary>
		public  int    iPlayerBaseDamage;
		public  float    fPlayerSkillFactor;
		public  int    iLansquenetBaseDamage;
		public  float    fLansquenetSkillFactor;
		public  int    iEnemyBaseDamage;
		public  float    fEnemySkillFactor;
		public  float    fKillCommonSolider;
		public  float    fKillEliteSolider;
		public  float    fKillBossSolider;
		public  int    iUnlimitedCase;
		public  int    iCallUnitEventID;
		public  float    fCallUnitEventDelayTime;
		public  float    fSkillRange;
		public  float    fSkillDamageRange;
		public  float    fSkillDamageAngle;
		public  float    fStayTime;
		/// <summary>
		/// fStayTime and fTick are loaded independently, and nothing here checks that fTick is
		/// positive or smaller than fStayTime.
		/// </summary>
		public  float    fTick;
		/// <summary>
		/// multiAttack is loaded from the column multi_attack, not multiAttack. Renaming the field
		/// or the column must keep that key string in InitWithAttributes matching the data.
		/// </summary>
		public  int    multiAttack;
		public  int    bulletId;
		public int weaponId;
		public  int    skill_attribute;
		public  float    skill_attribute_factor;

		public SkillBase(){}

		/// <summary>
		/// The two string fields are shared with other, which is harmless because strings cannot
		/// change. All remaining fields are values, so the copy is independent.
		/// </summary>
		public static SkillBase Copy(SkillBase other)
		{
			return new SkillBase{
				id = other.id,
				szPrefab = other.szPrefab,
				szIconName = other.szIconName,
				iItemResId = other.iItemResId,
				fInitCoolDown = other.fInitCoolDown,
				fCoolDown = other.fCoolDown,
				fDuration = other.fDuration,
				iPlayerBaseDamage = other.iPlayerBaseDamage,
				fPlayerSkillFactor = other.fPlayerSkillFactor,
				iLansquenetBaseDamage = other.iLansquenetBaseDamage,
				fLansquenetSkillFactor = other.fLansquenetSkillFactor,
				iEnemyBaseDamage = other.iEnemyBaseDamage,
				fEnemySkillFactor = other.fEnemySkillFactor,
				fKillCommonSolider = other.fKillCommonSolider,
				fKillEliteSolider = other.fKillEliteSolider,
				fKillBossSolider = other.fKillBossSolider,
				iUnlimitedCase = other.iUnlimitedCase,
				iCallUnitEventID = other.iCallUnitEventID,
				fCallUnitEventDelayTime = other.fCallUnitEventDelayTime,
				fSkillRange = other.fSkillRange,
				fSkillDamageRange = other.fSkillDamageRange,
				fSkillDamageAngle = other.fSkillDamageAngle,
				fStayTime = other.fStayTime,
				fTick = other.fTick,
				multiAttack = other.multiAttack,
				bulletId = other.bulletId,
				weaponId = other.weaponId,
				skill_attribute = other.skill_attribute,
				skill_attribute_factor = other.skill_attribute_factor,
			};
		}

		/// <summary>
		/// A missing key throws KeyNotFoundException and leaves the fields read before it already
		/// overwritten. A fractional int cell, such as an iPlayerBaseDamage of 10.5, becomes 10
		/// because halves round to even.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			szPrefab = Convert.ToString(data["szPrefab"]);
			szIconName = Convert.ToString(data["szIconName"]);
			iItemResId = Convert.ToInt32(data["iItemResId"]);
			fInitCoolDown = Convert.ToSingle(data["fInitCoolDown"]);
			fCoolDown = Convert.ToSingle(data["fCoolDown"]);
			fDuration = Convert.ToSingle(data["fDuration"]);
			iPlayerBaseDamage = Convert.ToInt32(data["iPlayerBaseDamage"]);
			fPlayerSkillFactor = Convert.ToSingle(data["fPlayerSkillFactor"]);
			iLansquenetBaseDamage = Convert.ToInt32(data["iLansquenetBaseDamage"]);
			fLansquenetSkillFactor = Convert.ToSingle(data["fLansquenetSkillFactor"]);
			iEnemyBaseDamage = Convert.ToInt32(data["iEnemyBaseDamage"]);
			fEnemySkillFactor = Convert.ToSingle(data["fEnemySkillFactor"]);
			fKillCommonSolider = Convert.ToSingle(data["fKillCommonSolider"]);
			fKillEliteSolider = Convert.ToSingle(data["fKillEliteSolider"]);
			fKillBossSolider = Convert.ToSingle(data["fKillBossSolider"]);
			iUnlimitedCase = Convert.ToInt32(data["iUnlimitedCase"]);
			iCallUnitEventID = Convert.ToInt32(data["iCallUnitEventID"]);
			fCallUnitEventDelayTime = Convert.ToSingle(data["fCallUnitEventDelayTime"]);
			fSkillRange = Convert.ToSingle(data["fSkillRange"]);
			fSkillDamageRange = Convert.ToSingle(data["fSkillDamageRange"]);
			fSkillDamageAngle = Convert.ToSingle(data["fSkillDamageAngle"]);
			fStayTime = Convert.ToSingle(data["fStayTime"]);
			fTick = Convert.ToSingle(data["fTick"]);
			multiAttack = Convert.ToInt32(data["multi_attack"]);
			bulletId = Convert.ToInt32(data["bulletId"]);
			weaponId = Convert.ToInt32(data["weaponId"]);
			skill_attribute = Convert.ToInt32(data["skill_attribute"]);
			// The value is read with Convert.ToSingle and stored in a float field, so a cell of
			// 1.5 stays 1.5.
			skill_attribute_factor = Convert.ToSingle(data["skill_attribute_factor"]);
	
			return this;
		}
	};
}
