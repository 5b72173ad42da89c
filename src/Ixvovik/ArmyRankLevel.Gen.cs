/*
 * Holds one rank row of an id, an xp value and a name. InitWithAttributes loads it from a column
 * dictionary and Copy duplicates it.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class ArmyRankLevel : SqlDataBase 
	{
		public  int    id;
		public  int    xp;
		public  string    name;

		public ArmyRankLevel(){}

		public static ArmyRankLevel Copy(ArmyRankLevel other)
		{
			return new ArmyRankLevel{
				id = other.id,
				xp = other.xp,
				name = other.name,
			};
		}

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			xp = Convert.ToInt32(data["xp"]);
			name = Convert.ToString(data["name"]);
	
			return this;
		}
	};
}
