using System;
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A costume, read from the props table: its slot (sub_type) and icon; lists of them sort by id.
	/// </summary>
	public class Decoration : SqlDataBase, IComparable<Decoration>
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

		public int CompareTo(Decoration other)
		{
			return id.CompareTo(other.id);
		}
	}
}
