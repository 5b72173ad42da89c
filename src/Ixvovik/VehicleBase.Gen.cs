/*
 * Holds one vehicle row of base and growth pairs for speed, HP, damage and armor, plus a hit rate.
 * InitWithAttributes fills it and Copy duplicates it.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class VehicleBase : SqlDataBase 
	{
		public  int    id;
		/// <summary>
		/// Speed is the only pair stored as floats. The HP, damage and armor pairs and iHitRate are
		/// ints, so their fractional cells are rounded on load, with 7.5 becoming 8.
		/// </summary>
		public  float    fBaseSpeed;
		public  float    fGrowSpeed;
		public  int    iBaseHP;
		public  int    iGrowHP;
		public  int    iBaseDamage;
		public  int    iGrowDamage;
		public  int    iBaseArmor;
		public  int    iGrowArmor;
		public  int    iHitRate;

		public VehicleBase(){}

		public static VehicleBase Copy(VehicleBase other)
		{
			return new VehicleBase{
				id = other.id,
				fBaseSpeed = other.fBaseSpeed,
				fGrowSpeed = other.fGrowSpeed,
				iBaseHP = other.iBaseHP,
				iGrowHP = other.iGrowHP,
				iBaseDamage = other.iBaseDamage,
				iGrowDamage = other.iGrowDamage,
				iBaseArmor = other.iBaseArmor,
				iGrowArmor = other.iGrowArmor,
				iHitRate = other.iHitRate,
			};
		}

		/// <summary>
		/// Returns this; a missing column throws before the later fields are set.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			fBaseSpeed = Convert.ToSingle(data["fBaseSpeed"]);
			fGrowSpeed = Convert.ToSingle(data["fGrowSpeed"]);
			iBaseHP = Convert.ToInt32(data["iBaseHP"]);
			iGrowHP = Convert.ToInt32(data["iGrowHP"]);
			iBaseDamage = Convert.ToInt32(data["iBaseDamage"]);
			iGrowDamage = Convert.ToInt32(data["iGrowDamage"]);
			iBaseArmor = Convert.ToInt32(data["iBaseArmor"]);
			iGrowArmor = Convert.ToInt32(data["iGrowArmor"]);
			iHitRate = Convert.ToInt32(data["iHitRate"]);
	
			return this;
		}
	};
}
