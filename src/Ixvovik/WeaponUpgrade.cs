using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// One weapon level (id = level): the experience for it and the total up to it. The row count
	/// is the level cap.
	/// </summary>
	public class WeaponUpgrade : SqlDataBase
	{
		public int id;
		public int level;
		public int exp;
		public int acc_exp;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.level = System.Convert.ToInt32(data["level"]);
			this.exp = System.Convert.ToInt32(data["exp"]);
			this.acc_exp = System.Convert.ToInt32(data["acc_exp"]);
			return this;
		}
	}
}
