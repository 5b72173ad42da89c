/*
 * Holds one reward row for a day count, with up to five item slots of id, count and rev id.
 * InitWithAttributes fills all seventeen integers by column name and returns the same object, and
 * Copy duplicates them into a fresh instance.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class SignAccAward : SqlDataBase
	{
		public int id;
	    /// <summary>
	    /// days is the only non-slot value besides id; it is stored as read, with no check on range
	    /// or uniqueness across rows.
	    /// </summary>
	    public int days;
	    /// <summary>
	    /// Slots list id, num, rev_id. Each slot has its own named columns, so all five must be
	    /// present in the dictionary even when a slot is unused.
	    /// </summary>
	    public int item1_id;
	    public int item1_num;
	    public int item1_rev_id;
	    public int item2_id;
	    public int item2_num;
	    public int item2_rev_id;
	    public int item3_id;
	    public int item3_num;
	    public int item3_rev_id;
	    public int item4_id;
	    public int item4_num;
	    public int item4_rev_id;
	    public int item5_id;
	    public int item5_num;
	    public int item5_rev_id;

	    public SignAccAward() {
		}

		/// <summary>
		/// Every field is an int, so the copy is fully independent of other; a null other throws.
		/// </summary>
		public static SignAccAward Copy(SignAccAward other) {
			SignAccAward copy =new SignAccAward();
			copy.id = other.id;
			copy.days = other.days;
			copy.item1_id = other.item1_id;
			copy.item1_num = other.item1_num;
			copy.item1_rev_id = other.item1_rev_id;
			copy.item2_id = other.item2_id;
			copy.item2_num = other.item2_num;
			copy.item2_rev_id = other.item2_rev_id;
			copy.item3_id = other.item3_id;
			copy.item3_num = other.item3_num;
			copy.item3_rev_id = other.item3_rev_id;
			copy.item4_id = other.item4_id;
			copy.item4_num = other.item4_num;
			copy.item4_rev_id = other.item4_rev_id;
			copy.item5_id = other.item5_id;
			copy.item5_num = other.item5_num;
			copy.item5_rev_id = other.item5_rev_id;
			return copy;
		}

	    /// <summary>
	    /// A missing slot column throws KeyNotFoundException after earlier slots are already
	    /// written. A null cell gives 0, which leaves that slot at zero.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.days = System.Convert.ToInt32(data["days"]);
	        this.item1_id = System.Convert.ToInt32(data["item1_id"]);
	        this.item1_num = System.Convert.ToInt32(data["item1_num"]);
	        this.item1_rev_id = System.Convert.ToInt32(data["item1_rev_id"]);
	        this.item2_id = System.Convert.ToInt32(data["item2_id"]);
	        this.item2_num = System.Convert.ToInt32(data["item2_num"]);
	        this.item2_rev_id = System.Convert.ToInt32(data["item2_rev_id"]);
	        this.item3_id = System.Convert.ToInt32(data["item3_id"]);
	        this.item3_num = System.Convert.ToInt32(data["item3_num"]);
	        this.item3_rev_id = System.Convert.ToInt32(data["item3_rev_id"]);
	        this.item4_id = System.Convert.ToInt32(data["item4_id"]);
	        this.item4_num = System.Convert.ToInt32(data["item4_num"]);
	        this.item4_rev_id = System.Convert.ToInt32(data["item4_rev_id"]);
	        this.item5_id = System.Convert.ToInt32(data["item5_id"]);
	        this.item5_num = System.Convert.ToInt32(data["item5_num"]);
	        this.item5_rev_id = System.Convert.ToInt32(data["item5_rev_id"]);
	        return this;
	    }
	}
}
