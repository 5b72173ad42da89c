/*
 * Holds one reward row keyed by month and day, with a single item of id, count and rev id plus vip
 * and x values. InitWithAttributes loads all eight integers by column name, and Copy duplicates
 * them.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class SignAward : SqlDataBase
	{
		public int id;
	    public int month;
	    public int days;
	    public int item_id;
	    public int item_num;
	    public int item_rev_id;
	    public int vip;
	    public int x;

	    public SignAward() {
		}

		public static SignAward Copy(SignAward other) {
			SignAward copy =new SignAward();
			copy.id = other.id;
			copy.month = other.month;
			copy.days = other.days;
			copy.item_id = other.item_id;
			copy.item_num = other.item_num;
			copy.item_rev_id = other.item_rev_id;
			copy.vip = other.vip;
			copy.x = other.x;
			return copy;
		}

	    /// <summary>
	    /// Each key, including "x", must be present. Values convert with Convert.ToInt32, so null
	    /// becomes 0 and a double rounds to even.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.month = System.Convert.ToInt32(data["month"]);
	        this.days = System.Convert.ToInt32(data["days"]);
	        this.item_id = System.Convert.ToInt32(data["item_id"]);
	        this.item_num = System.Convert.ToInt32(data["item_num"]);
	        this.item_rev_id = System.Convert.ToInt32(data["item_rev_id"]);
	        this.vip = System.Convert.ToInt32(data["vip"]);
	        this.x = System.Convert.ToInt32(data["x"]);
	        return this;
	    }
	}
}
