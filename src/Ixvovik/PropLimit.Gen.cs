/*
 * Holds one row of per-mode integer limits keyed by id. InitWithAttributes fills it from a column
 * dictionary and Copy duplicates it.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class PropLimit : SqlDataBase 
	{
		public  int    id;
		/// <summary>
		/// Each limit is its own column, so adding a mode means adding a field here, a line in Copy
		/// and a key read in InitWithAttributes. If the key read is left out, the field stays 0
		/// after loading.
		/// </summary>
		public  int    chlg_limit;
		public  int    pvp_limit;
		public  int    pve_limit;
		public  int    pve_h_limit;
		public  int    pve_n_limit;
		public  int    gve_limit;
		public  int    gve_h_limit;
		public  int    gve_n_limit;
		public  int    gve_x_limit;

		public PropLimit(){}

		public static PropLimit Copy(PropLimit other)
		{
			return new PropLimit{
				id = other.id,
				chlg_limit = other.chlg_limit,
				pvp_limit = other.pvp_limit,
				pve_limit = other.pve_limit,
				pve_h_limit = other.pve_h_limit,
				pve_n_limit = other.pve_n_limit,
				gve_limit = other.gve_limit,
				gve_h_limit = other.gve_h_limit,
				gve_n_limit = other.gve_n_limit,
				gve_x_limit = other.gve_x_limit,
			};
		}

		/// <summary>
		/// A text cell that is not a whole number, such as 3.0, makes Convert.ToInt32 throw
		/// FormatException.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			chlg_limit = Convert.ToInt32(data["chlg_limit"]);
			pvp_limit = Convert.ToInt32(data["pvp_limit"]);
			pve_limit = Convert.ToInt32(data["pve_limit"]);
			pve_h_limit = Convert.ToInt32(data["pve_h_limit"]);
			pve_n_limit = Convert.ToInt32(data["pve_n_limit"]);
			gve_limit = Convert.ToInt32(data["gve_limit"]);
			gve_h_limit = Convert.ToInt32(data["gve_h_limit"]);
			gve_n_limit = Convert.ToInt32(data["gve_n_limit"]);
			gve_x_limit = Convert.ToInt32(data["gve_x_limit"]);
	
			return this;
		}
	};
}
