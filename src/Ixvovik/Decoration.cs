using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A costume, read from the props table: its slot (sub_type) and icon.
	/// </summary>
	public class Decoration : SqlDataBase
	{
		public int id;
		public int sub_type;
		public string icon;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.sub_type = System.Convert.ToInt32(data["sub_type"]);
			this.icon = System.Convert.ToString(data["icon"]);
			return this;
		}
	}
}
