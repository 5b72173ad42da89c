/*
 * Holds one task row: type, three display strings, unlock level and stage, three generic
 * parameters, an award count, and three reward item triples of id, rev id and count.
 * InitWithAttributes reads each column by name and returns the same object. Copy builds an
 * independent instance with all twenty fields duplicated. The layout matches DailyTask without the
 * series, degree, progress_type and hour columns.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class MainTask : SqlDataBase
	{
		public int id;
	    public int type;
	    public string name;
	    public string description;
	    public string icon;
	    public int unlock_lv;
	    public int unlock_stage;
	    public int param1;
	    public int param2;
	    public int param3;
	    /// <summary>
	    /// award_count is stored separately from the item slots; nothing here checks how many slots
	    /// it covers.
	    /// </summary>
	    public int award_count;
	    public int item1_id;
	    public int item1_rev_id;
	    public int item1_num;
	    public int item2_id;
	    public int item2_rev_id;
	    public int item2_num;
	    public int item3_id;
	    public int item3_rev_id;
	    public int item3_num;

	    public MainTask() {
		}

		/// <summary>
		/// A value copy of each field; the three strings are shared references, which is harmless
		/// because strings are immutable.
		/// </summary>
		public static MainTask Copy(MainTask other) {
			MainTask copy = new MainTask();
			copy.id = other.id;
			copy.type = other.type;
			copy.name = other.name;
			copy.description = other.description;
			copy.icon = other.icon;
			copy.unlock_lv = other.unlock_lv;
			copy.unlock_stage = other.unlock_stage;
			copy.param1 = other.param1;
			copy.param2 = other.param2;
			copy.param3 = other.param3;
			copy.award_count = other.award_count;
			copy.item1_id = other.item1_id;
			copy.item1_rev_id = other.item1_rev_id;
			copy.item1_num = other.item1_num;
			copy.item2_id = other.item2_id;
			copy.item2_rev_id = other.item2_rev_id;
			copy.item2_num = other.item2_num;
			copy.item3_id = other.item3_id;
			copy.item3_rev_id = other.item3_rev_id;
			copy.item3_num = other.item3_num;
			return copy;
		}

	    /// <summary>
	    /// Any missing key throws KeyNotFoundException partway through, leaving this object with a
	    /// mix of new and old values. A null cell becomes 0 for the integer columns.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.type = System.Convert.ToInt32(data["type"]);
	        this.name = System.Convert.ToString(data["name"]);
	        this.description = System.Convert.ToString(data["description"]);
	        this.icon = System.Convert.ToString(data["icon"]);
	        this.unlock_lv = System.Convert.ToInt32(data["unlock_lv"]);
	        this.unlock_stage = System.Convert.ToInt32(data["unlock_stage"]);
	        // param1 to param3 are read as integers whatever their meaning for a given type; a
	        // double cell is rounded to even, so 7.5 becomes 8.
	        this.param1 = System.Convert.ToInt32(data["param1"]);
	        this.param2 = System.Convert.ToInt32(data["param2"]);
	        this.param3 = System.Convert.ToInt32(data["param3"]);
	        this.award_count = System.Convert.ToInt32(data["award_count"]);
	        this.item1_id = System.Convert.ToInt32(data["item1_id"]);
	        this.item1_rev_id = System.Convert.ToInt32(data["item1_rev_id"]);
	        this.item1_num = System.Convert.ToInt32(data["item1_num"]);
	        this.item2_id = System.Convert.ToInt32(data["item2_id"]);
	        this.item2_rev_id = System.Convert.ToInt32(data["item2_rev_id"]);
	        this.item2_num = System.Convert.ToInt32(data["item2_num"]);
	        this.item3_id = System.Convert.ToInt32(data["item3_id"]);
	        this.item3_rev_id = System.Convert.ToInt32(data["item3_rev_id"]);
	        this.item3_num = System.Convert.ToInt32(data["item3_num"]);
	        return this;
	    }
	}
}
