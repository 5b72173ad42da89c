using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A team slot (id) and the player level or VIP level that opens it.
	/// </summary>
	public class LansquenetUnlock : SqlDataBase
	{
		public int id;
		public int unlock_lv;
		public int unlock_vip;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.unlock_lv = System.Convert.ToInt32(data["unlock_lv"]);
			this.unlock_vip = System.Convert.ToInt32(data["unlock_vip"]);
			return this;
		}
	}
}
