using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A loading-screen tip of one kind (type).
	/// </summary>
	public class LoadTip : SqlDataBase
	{
		public int id;
		public int type;
		public string desc;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.desc = System.Convert.ToString(data["desc"]);
			return this;
		}
	}
}
