/*
 * Holds one row of bot tuning values as public fields of a SqlDataBase subclass: reaction times,
 * probabilities, accuracy, health thresholds and intervals. InitWithAttributes fills the fields
 * from a dictionary keyed by column name and returns the same instance. Copy builds a new,
 * independent instance field by field. Neither method checks ranges, so values arrive exactly as
 * the row and the Convert calls give them.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class AiOfflineConfig : SqlDataBase 
	{
		public  int    id;
		public  float    fAvoidGrenadeReactionTime;
		public  float    fAvoidGrenadeProbability;
		public  float    fAvoidRocketReactionTime;
		public  float    fAvoidRocketProbability;
		public  float    fAvoidAimingReactionTime;
		public  float    fAvoidAimingProbability;
		public  float    fSeekEnemyTime;
		public  float    fAvoidShootReactionTime;
		public  float    fAvoidShootProbability;
		public  float    fAimmingTime;
		/// <summary>
		/// The two crouch bounds are read from separate columns and nothing here compares them, so
		/// a row whose min is above its max is stored as is.
		/// </summary>
		public  float    fCrouchTimeMin;
		public  float    fCrouchTimeMax;
		public  int    iMinBulletNum;
		public  float    fShootingAccuracy;
		public  float    fHeadShootRate;
		public  float    fHealth1Pre;
		public  float    fHealth2Pre;
		public  float    fHealth3Pre;
		public  float    fEnemyLowHealthPre;
		/// <summary>
		/// This interval and the next carry the float prefix but are ints, so InitWithAttributes
		/// converts them with Convert.ToInt32. A numeric cell of 2.5 becomes 2 and 3.5 becomes 4,
		/// because that call rounds halves to the even neighbour.
		/// </summary>
		public  int    fThrowGrenadeInterval;
		public  int    fLaunchRocketInterval;
		public  int    iMinELO;

		public AiOfflineConfig(){}

		/// <summary>
		/// Every field is a value type, so the new object shares no state with other; a null
		/// argument throws NullReferenceException on the first field read.
		/// </summary>
		public static AiOfflineConfig Copy(AiOfflineConfig other)
		{
			return new AiOfflineConfig{
				id = other.id,
				fAvoidGrenadeReactionTime = other.fAvoidGrenadeReactionTime,
				fAvoidGrenadeProbability = other.fAvoidGrenadeProbability,
				fAvoidRocketReactionTime = other.fAvoidRocketReactionTime,
				fAvoidRocketProbability = other.fAvoidRocketProbability,
				fAvoidAimingReactionTime = other.fAvoidAimingReactionTime,
				fAvoidAimingProbability = other.fAvoidAimingProbability,
				fSeekEnemyTime = other.fSeekEnemyTime,
				fAvoidShootReactionTime = other.fAvoidShootReactionTime,
				fAvoidShootProbability = other.fAvoidShootProbability,
				fAimmingTime = other.fAimmingTime,
				fCrouchTimeMin = other.fCrouchTimeMin,
				fCrouchTimeMax = other.fCrouchTimeMax,
				iMinBulletNum = other.iMinBulletNum,
				fShootingAccuracy = other.fShootingAccuracy,
				fHeadShootRate = other.fHeadShootRate,
				fHealth1Pre = other.fHealth1Pre,
				fHealth2Pre = other.fHealth2Pre,
				fHealth3Pre = other.fHealth3Pre,
				fEnemyLowHealthPre = other.fEnemyLowHealthPre,
				fThrowGrenadeInterval = other.fThrowGrenadeInterval,
				fLaunchRocketInterval = other.fLaunchRocketInterval,
				iMinELO = other.iMinELO,
			};
		}

		/// <summary>
		/// Each key is looked up with the dictionary indexer, so a missing column throws
		/// KeyNotFoundException. By then the fields read before it have already been overwritten,
		/// leaving this instance half-updated. A null numeric cell becomes 0.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			fAvoidGrenadeReactionTime = Convert.ToSingle(data["fAvoidGrenadeReactionTime"]);
			fAvoidGrenadeProbability = Convert.ToSingle(data["fAvoidGrenadeProbability"]);
			fAvoidRocketReactionTime = Convert.ToSingle(data["fAvoidRocketReactionTime"]);
			fAvoidRocketProbability = Convert.ToSingle(data["fAvoidRocketProbability"]);
			fAvoidAimingReactionTime = Convert.ToSingle(data["fAvoidAimingReactionTime"]);
			fAvoidAimingProbability = Convert.ToSingle(data["fAvoidAimingProbability"]);
			fSeekEnemyTime = Convert.ToSingle(data["fSeekEnemyTime"]);
			fAvoidShootReactionTime = Convert.ToSingle(data["fAvoidShootReactionTime"]);
			fAvoidShootProbability = Convert.ToSingle(data["fAvoidShootProbability"]);
			fAimmingTime = Convert.ToSingle(data["fAimmingTime"]);
			fCrouchTimeMin = Convert.ToSingle(data["fCrouchTimeMin"]);
			fCrouchTimeMax = Convert.ToSingle(data["fCrouchTimeMax"]);
			iMinBulletNum = Convert.ToInt32(data["iMinBulletNum"]);
			fShootingAccuracy = Convert.ToSingle(data["fShootingAccuracy"]);
			fHeadShootRate = Convert.ToSingle(data["fHeadShootRate"]);
			fHealth1Pre = Convert.ToSingle(data["fHealth1Pre"]);
			fHealth2Pre = Convert.ToSingle(data["fHealth2Pre"]);
			fHealth3Pre = Convert.ToSingle(data["fHealth3Pre"]);
			fEnemyLowHealthPre = Convert.ToSingle(data["fEnemyLowHealthPre"]);
			fThrowGrenadeInterval = Convert.ToInt32(data["fThrowGrenadeInterval"]);
			fLaunchRocketInterval = Convert.ToInt32(data["fLaunchRocketInterval"]);
			iMinELO = Convert.ToInt32(data["iMinELO"]);
	
			return this;
		}
	};
}
