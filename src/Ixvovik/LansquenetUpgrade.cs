using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// One mercenary level (id = level): the experience for it, the total up to it, and the diamond
	/// price.
	/// </summary>
	public class LansquenetUpgrade : SqlDataBase
	{
		public int id;
		public int exp;
		public int total_exp;
		public int diamond;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.exp = System.Convert.ToInt32(data["exp"]);
			this.total_exp = System.Convert.ToInt32(data["total_exp"]);
			this.diamond = System.Convert.ToInt32(data["diamond"]);
			return this;
		}
	}
}
