/*
 * Holds one row that pairs an id with a pkg_id. InitWithAttributes reads it by column name, and
 * Copy puts it into a fresh instance.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class DailyPurchaseItemWeight : SqlDataBase
	{
		public int id;
	    public int pkg_id;

	    public DailyPurchaseItemWeight() {
		}

		public static DailyPurchaseItemWeight Copy(DailyPurchaseItemWeight other) {
			DailyPurchaseItemWeight copy = new DailyPurchaseItemWeight();
			copy.id = other.id;
			copy.pkg_id = other.pkg_id;
			return copy;
		}

	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        // pkg_id is stored as a plain integer; nothing here checks that a matching package row
	        // exists.
	        this.pkg_id = System.Convert.ToInt32(data["pkg_id"]);
	        return this;
	    }
	}
}
