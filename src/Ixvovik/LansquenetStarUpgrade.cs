using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// One mercenary star (id): the level cap at that star, its colour and what the next star
	/// costs.
	/// </summary>
	public class LansquenetStarUpgrade : SqlDataBase
	{
		public int id;
		public int need_lv_max;
		public int star_color;
		public int need_mat_star;
		public int need_mat_num;
		public int cost_diamond;
		public int cost_gold;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.need_lv_max = System.Convert.ToInt32(data["need_lv_max"]);
			this.star_color = System.Convert.ToInt32(data["star_color"]);
			this.need_mat_star = System.Convert.ToInt32(data["need_mat_star"]);
			this.need_mat_num = System.Convert.ToInt32(data["need_mat_num"]);
			this.cost_diamond = System.Convert.ToInt32(data["cost_diamond"]);
			this.cost_gold = System.Convert.ToInt32(data["cost_gold"]);
			return this;
		}
	}
}
