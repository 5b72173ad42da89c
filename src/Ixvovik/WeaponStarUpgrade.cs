using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// What a weapon of one star (id) needs to go up a star: how many materials of which star, and
	/// the star colour.
	/// </summary>
	public class WeaponStarUpgrade : SqlDataBase
	{
		public int id;
		public int need_mat_num;
		public int need_mat_star;
		public int star_color;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.need_mat_num = System.Convert.ToInt32(data["need_mat_num"]);
			this.need_mat_star = System.Convert.ToInt32(data["need_mat_star"]);
			this.star_color = System.Convert.ToInt32(data["star_color"]);
			return this;
		}
	}
}
