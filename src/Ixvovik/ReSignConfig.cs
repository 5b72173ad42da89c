/*
 * Holds one row with an id, a price type and a price amount. It is loaded by column name and
 * cloned by Copy.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class ReSignConfig : SqlDataBase
	{
		public int id;
	    public int price_type;
	    public int price_num;

	    public ReSignConfig() {
		}

		public static ReSignConfig Copy(ReSignConfig other) {
			ReSignConfig copy = new ReSignConfig();
			copy.id = other.id;
			copy.price_type = other.price_type;
			copy.price_num = other.price_num;
			return copy;
		}

	    /// <summary>
	    /// Each of the three columns must exist and convert to an int; null becomes 0.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.price_type = System.Convert.ToInt32(data["price_type"]);
	        this.price_num = System.Convert.ToInt32(data["price_num"]);
	        return this;
	    }
	}
}
