/*
 * Holds one row of id, type, a text description and two integer parameters. It is loaded by column
 * name from a dictionary and cloned by Copy.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class NewbieTaskItem : SqlDataBase
	{
		public int id;
	    public int type;
	    public string desc;
	    public int param1;
	    public int param2;

	    public NewbieTaskItem() {
		}

		public static NewbieTaskItem Copy(NewbieTaskItem other) {
			NewbieTaskItem copy = new NewbieTaskItem();
			copy.id = other.id;
			copy.type = other.type;
			copy.desc = other.desc;
			copy.param1 = other.param1;
			copy.param2 = other.param2;
			return copy;
		}

	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.type = System.Convert.ToInt32(data["type"]);
	        // desc is the only text column and is converted with Convert.ToString, so a numeric
	        // cell still loads as its text form.
	        this.desc = System.Convert.ToString(data["desc"]);
	        this.param1 = System.Convert.ToInt32(data["param1"]);
	        this.param2 = System.Convert.ToInt32(data["param2"]);
	        return this;
	    }
	}
}
