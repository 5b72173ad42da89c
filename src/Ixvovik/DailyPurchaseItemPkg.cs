/*
 * Holds one package row of id, type and count. InitWithAttributes loads it by column name from a
 * dictionary, and Copy clones it field by field.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class DailyPurchaseItemPkg : SqlDataBase
	{
		public int id;
	    public int type;
	    public int count;

	    public DailyPurchaseItemPkg() {
		}

		public static DailyPurchaseItemPkg Copy(DailyPurchaseItemPkg other) {
			DailyPurchaseItemPkg copy = new DailyPurchaseItemPkg();
			copy.id = other.id;
			copy.type = other.type;
			copy.count = other.count;
			return copy;
		}

	    /// <summary>
	    /// The declared return type is SqlDataBase, so a caller that needs this type must cast the
	    /// returned object.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.type = System.Convert.ToInt32(data["type"]);
	        this.count = System.Convert.ToInt32(data["count"]);
	        return this;
	    }
	}
}
