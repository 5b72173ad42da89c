/*
 * Holds one PvP rank row with a score, several integer limits, a name and a float xp_promote.
 * InitWithAttributes fills it and Copy duplicates it.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class PvpRankLevel : SqlDataBase
	{
		public  int    id;
		public  int    score;
		public  int    ladder_xp_limit;
		public  int    rank_xp_limit;
		public  int    pvpgold_match_limit;
		public  int    reward_match_limit;
		public  string    name;
		public  float    xp_promote;

		public PvpRankLevel(){}

		/// <summary>
		/// name is the only reference field, and strings are immutable, so the copy still shares no
		/// mutable state with other.
		/// </summary>
		public static PvpRankLevel Copy(PvpRankLevel other)
		{
			return new PvpRankLevel{
				id = other.id,
				score = other.score,
				ladder_xp_limit = other.ladder_xp_limit,
				rank_xp_limit = other.rank_xp_limit,
				pvpgold_match_limit = other.pvpgold_match_limit,
				reward_match_limit = other.reward_match_limit,
				name = other.name,
				xp_promote = other.xp_promote,
			};
		}

		/// <summary>
		/// Only xp_promote is read with an explicit culture. The integer limits use Convert.ToInt32
		/// without one, so a text cell for them follows the current culture.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			score = Convert.ToInt32(data["score"]);
			ladder_xp_limit = Convert.ToInt32(data["ladder_xp_limit"]);
			rank_xp_limit = Convert.ToInt32(data["rank_xp_limit"]);
			pvpgold_match_limit = Convert.ToInt32(data["pvpgold_match_limit"]);
			reward_match_limit = Convert.ToInt32(data["reward_match_limit"]);
			name = Convert.ToString(data["name"]);
			// A text cell is parsed with the invariant culture, so a point is the decimal separator.
			xp_promote = Convert.ToSingle(data["xp_promote"], System.Globalization.CultureInfo.InvariantCulture);
	
			return this;
		}
	};
}
