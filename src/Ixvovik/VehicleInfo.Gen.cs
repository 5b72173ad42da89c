/*
 * Holds one vehicle row: level, prefab path, unit and attribute types, display name, move speed,
 * weapon and skill resource ids, and combat and reward factors. It also holds camera display
 * settings, a team number and level increment settings. InitWithAttributes fills the fields from a
 * column dictionary and returns the same instance. Copy duplicates them, sharing only the
 * immutable strings.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class VehicleInfo : SqlDataBase 
	{
		public  int    id;
		public  int    iLevel;
		public  string    szPrefabPath;
		public  int    iUnitType;
		public  string    szDisplayName;
		public  int    iAttrType;
		public  float    fMoveSpeed;
		public  int    iMainWeaponResId;
		public  int    iSkillResId;
		/// <summary>
		/// The six factors are floats read with Convert.ToSingle. A text cell uses the current
		/// culture's separators, so a cell such as 1.5 may be read differently under a culture that
		/// uses a comma for decimals.
		/// </summary>
		public  float    fHealthFactor;
		public  float    fDamageFactor;
		public  float    fHitRateFactor;
		public  float    fRewardScoreFactor;
		public  float    fRewardGoldFactor;
		public  float    fRewardDiamondFactor;
		public  int    iTag;
		/// <summary>
		/// iIsShowCamera and iIsUseIncLevel are ints rather than bools, loaded with
		/// Convert.ToInt32, so any integer in the cell is kept as is rather than reduced to 0 or 1.
		/// </summary>
		public  int    iIsShowCamera;
		public  float    fShowCameraTime;
		public  string    szShowCameraText;
		public  int    iTeamNum;
		public  int    iIsUseIncLevel;
		/// <summary>
		/// iIncLevelDelta is read independently of iIsUseIncLevel, so it is stored whatever the
		/// flag says.
		/// </summary>
		public  int    iIncLevelDelta;

		public VehicleInfo(){}

		public static VehicleInfo Copy(VehicleInfo other)
		{
			return new VehicleInfo{
				id = other.id,
				iLevel = other.iLevel,
				szPrefabPath = other.szPrefabPath,
				iUnitType = other.iUnitType,
				szDisplayName = other.szDisplayName,
				iAttrType = other.iAttrType,
				fMoveSpeed = other.fMoveSpeed,
				iMainWeaponResId = other.iMainWeaponResId,
				iSkillResId = other.iSkillResId,
				fHealthFactor = other.fHealthFactor,
				fDamageFactor = other.fDamageFactor,
				fHitRateFactor = other.fHitRateFactor,
				fRewardScoreFactor = other.fRewardScoreFactor,
				fRewardGoldFactor = other.fRewardGoldFactor,
				fRewardDiamondFactor = other.fRewardDiamondFactor,
				iTag = other.iTag,
				iIsShowCamera = other.iIsShowCamera,
				fShowCameraTime = other.fShowCameraTime,
				szShowCameraText = other.szShowCameraText,
				iTeamNum = other.iTeamNum,
				iIsUseIncLevel = other.iIsUseIncLevel,
				iIncLevelDelta = other.iIncLevelDelta,
			};
		}

		/// <summary>
		/// Strings are converted with Convert.ToString, so a numeric cell for szDisplayName arrives
		/// as its text form.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			iLevel = Convert.ToInt32(data["iLevel"]);
			szPrefabPath = Convert.ToString(data["szPrefabPath"]);
			iUnitType = Convert.ToInt32(data["iUnitType"]);
			szDisplayName = Convert.ToString(data["szDisplayName"]);
			iAttrType = Convert.ToInt32(data["iAttrType"]);
			fMoveSpeed = Convert.ToSingle(data["fMoveSpeed"]);
			iMainWeaponResId = Convert.ToInt32(data["iMainWeaponResId"]);
			iSkillResId = Convert.ToInt32(data["iSkillResId"]);
			fHealthFactor = Convert.ToSingle(data["fHealthFactor"]);
			fDamageFactor = Convert.ToSingle(data["fDamageFactor"]);
			fHitRateFactor = Convert.ToSingle(data["fHitRateFactor"]);
			fRewardScoreFactor = Convert.ToSingle(data["fRewardScoreFactor"]);
			fRewardGoldFactor = Convert.ToSingle(data["fRewardGoldFactor"]);
			fRewardDiamondFactor = Convert.ToSingle(data["fRewardDiamondFactor"]);
			iTag = Convert.ToInt32(data["iTag"]);
			iIsShowCamera = Convert.ToInt32(data["iIsShowCamera"]);
			fShowCameraTime = Convert.ToSingle(data["fShowCameraTime"]);
			szShowCameraText = Convert.ToString(data["szShowCameraText"]);
			iTeamNum = Convert.ToInt32(data["iTeamNum"]);
			iIsUseIncLevel = Convert.ToInt32(data["iIsUseIncLevel"]);
			iIncLevelDelta = Convert.ToInt32(data["iIncLevelDelta"]);
	
			return this;
		}
	};
}
