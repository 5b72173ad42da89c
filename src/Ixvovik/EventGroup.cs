/*
 * Copies one event row into fields by column name, numbers with ToInt32 and texts with ToString,
 * and returns itself.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// An event: its name, sort order, time span, display kind, tag, picture and go-to button.
	/// </summary>
	public class EventGroup : SqlDataBase
	{
		public int id;
		public string name;
		public int sort;
		public int stime;
		public int etime;
		public int special;
		public int disp_type;
		public string disp_date;
		public int tag_time;
		public string tag_txt;
		public int tag_color;
		public string adv;
		public string txt1;
		public int go_type;
		public string go_txt;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			// A null text column becomes an empty string instead of null.
			this.name = System.Convert.ToString(data["name"]);
			this.sort = System.Convert.ToInt32(data["sort"]);
			// stime and etime are 32-bit ints, so a stored value beyond 2147483647 makes ToInt32
			// throw OverflowException.
			this.stime = System.Convert.ToInt32(data["stime"]);
			this.etime = System.Convert.ToInt32(data["etime"]);
			this.special = System.Convert.ToInt32(data["special"]);
			this.disp_type = System.Convert.ToInt32(data["disp_type"]);
			// disp_date is kept as text next to the numeric times and is not parsed here.
			this.disp_date = System.Convert.ToString(data["disp_date"]);
			this.tag_time = System.Convert.ToInt32(data["tag_time"]);
			this.tag_txt = System.Convert.ToString(data["tag_txt"]);
			// tag_color is read as a plain int; nothing here splits it into channels.
			this.tag_color = System.Convert.ToInt32(data["tag_color"]);
			this.adv = System.Convert.ToString(data["adv"]);
			this.txt1 = System.Convert.ToString(data["txt1"]);
			this.go_type = System.Convert.ToInt32(data["go_type"]);
			this.go_txt = System.Convert.ToString(data["go_txt"]);
			return this;
		}
	}
}
