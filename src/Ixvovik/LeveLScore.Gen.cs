/*
 * Holds one per-level scoring row. InitWithAttributes fills it from a column dictionary and Copy
 * duplicates it.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class LeveLScore : SqlDataBase 
	{
		public  int    id;
		public  int    iSoldierLevel;
		/// <summary>
		/// The three score fields carry an f prefix but are ints read with Convert.ToInt32, so a
		/// numeric cell of 12.5 is stored as 12.
		/// </summary>
		public  int    fKilledScore;
		public  int    fShootHeadScore;
		public  int    fMultiKilledScore;

		public LeveLScore(){}

		public static LeveLScore Copy(LeveLScore other)
		{
			return new LeveLScore{
				id = other.id,
				iSoldierLevel = other.iSoldierLevel,
				fKilledScore = other.fKilledScore,
				fShootHeadScore = other.fShootHeadScore,
				fMultiKilledScore = other.fMultiKilledScore,
			};
		}

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			iSoldierLevel = Convert.ToInt32(data["iSoldierLevel"]);
			fKilledScore = Convert.ToInt32(data["fKilledScore"]);
			fShootHeadScore = Convert.ToInt32(data["fShootHeadScore"]);
			fMultiKilledScore = Convert.ToInt32(data["fMultiKilledScore"]);
	
			return this;
		}
	};
}
