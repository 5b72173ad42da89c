using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A campaign chapter: its name key and the hint shown while it is locked.
	/// </summary>
	public class Chapter : SqlDataBase
	{
		public int id;
		public string name;
		public string lock_tip;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.name = System.Convert.ToString(data["name"]);
			this.lock_tip = System.Convert.ToString(data["lock_tip"]);
			return this;
		}
	}
}
