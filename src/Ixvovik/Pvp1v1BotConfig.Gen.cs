/*
 * Holds one row with a rate and six numbered pvp_lvl columns. InitWithAttributes fills it and Copy
 * duplicates it.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class Pvp1v1BotConfig : SqlDataBase 
	{
		public  int    id;
		public  int    rate;
		/// <summary>
		/// The six level values are separate fields, not an array, so reading the nth one needs an
		/// explicit choice among pvp_lvl_1 to pvp_lvl_6.
		/// </summary>
		public  int    pvp_lvl_1;
		public  int    pvp_lvl_2;
		public  int    pvp_lvl_3;
		public  int    pvp_lvl_4;
		public  int    pvp_lvl_5;
		public  int    pvp_lvl_6;

		public Pvp1v1BotConfig(){}

		public static Pvp1v1BotConfig Copy(Pvp1v1BotConfig other)
		{
			return new Pvp1v1BotConfig{
				id = other.id,
				rate = other.rate,
				pvp_lvl_1 = other.pvp_lvl_1,
				pvp_lvl_2 = other.pvp_lvl_2,
				pvp_lvl_3 = other.pvp_lvl_3,
				pvp_lvl_4 = other.pvp_lvl_4,
				pvp_lvl_5 = other.pvp_lvl_5,
				pvp_lvl_6 = other.pvp_lvl_6,
			};
		}

		/// <summary>
		/// Every column goes in as an int, and a null cell becomes 0.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			rate = Convert.ToInt32(data["rate"]);
			pvp_lvl_1 = Convert.ToInt32(data["pvp_lvl_1"]);
			pvp_lvl_2 = Convert.ToInt32(data["pvp_lvl_2"]);
			pvp_lvl_3 = Convert.ToInt32(data["pvp_lvl_3"]);
			pvp_lvl_4 = Convert.ToInt32(data["pvp_lvl_4"]);
			pvp_lvl_5 = Convert.ToInt32(data["pvp_lvl_5"]);
			pvp_lvl_6 = Convert.ToInt32(data["pvp_lvl_6"]);
	
			return this;
		}
	};
}
