using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A notice: title, label, icon (-1 for none), text and the page its button goes to.
	/// </summary>
	public class Announcement : SqlDataBase
	{
		public int id;
		public int type;
		public string title;
		public string hot;
		public int icon;
		public string content;
		public int gotype;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.title = System.Convert.ToString(data["title"]);
			this.hot = System.Convert.ToString(data["hot"]);
			this.icon = System.Convert.ToInt32(data["icon"]);
			this.content = System.Convert.ToString(data["content"]);
			this.gotype = System.Convert.ToInt32(data["gotype"]);
			return this;
		}
	}
}
