/*
 * Holds one item definition: id, name, type and sub-type with a text label for each, price, exp,
 * two icon strings, color, a description and a condition. InitWithAttributes reads each of the
 * thirteen columns by name and returns the same object. Copy duplicates every field into a new
 * instance.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class Props : SqlDataBase
	{
		public int id;
	    public string name;
	    public int type;
	    /// <summary>
	    /// tname is read independently of type, as stname is of sub_type; no consistency between a
	    /// code and its label is checked here.
	    /// </summary>
	    public string tname;

	    public int sub_type;
	    public string stname;

	    public int price;
	    public int exp;

	    public string icon;
	    public string icon_special;

	    /// <summary>
	    /// color is stored as an integer code as read.
	    /// </summary>
	    public int color;
	    public string desc;
	    public int condition;

	    public Props() {
		}

		public static Props Copy(Props other) {
			Props copy = new Props();
			copy.id = other.id;
			copy.name = other.name;
			copy.type = other.type;
			copy.tname = other.tname;
			copy.sub_type = other.sub_type;
			copy.stname = other.stname;
			copy.price = other.price;
			copy.exp = other.exp;
			copy.icon = other.icon;
			copy.icon_special = other.icon_special;
			copy.color = other.color;
			copy.desc = other.desc;
			copy.condition = other.condition;
			return copy;
		}

	    /// <summary>
	    /// The text columns pass through Convert.ToString and the rest through Convert.ToInt32. A
	    /// missing key throws KeyNotFoundException after earlier fields are already overwritten.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
			this.name = System.Convert.ToString(data["name"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.tname = System.Convert.ToString(data["tname"]);
			this.sub_type = System.Convert.ToInt32(data["sub_type"]);
			this.stname = System.Convert.ToString(data["stname"]);
			this.price = System.Convert.ToInt32(data["price"]);
			this.exp = System.Convert.ToInt32(data["exp"]);
			this.icon = System.Convert.ToString(data["icon"]);
			this.icon_special = System.Convert.ToString(data["icon_special"]);
			this.color = System.Convert.ToInt32(data["color"]);
			this.desc = System.Convert.ToString(data["desc"]);
			this.condition = System.Convert.ToInt32(data["condition"]);
	        return this;
	    }
	}
}
