/*
 * Holds one task row: integer classification fields, three display strings, unlock thresholds,
 * three generic parameters, up to three reward item triples, and a start and end hour.
 * InitWithAttributes reads every column by name from a dictionary, converting numbers with
 * Convert.ToInt32 and text with Convert.ToString, and returns the same object. Copy produces an
 * independent instance with all twenty-five fields duplicated.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class DailyTask : SqlDataBase
	{
		public int id;
	    public int type;
	    public int series;
	    public int degree;
	    public string name;
	    public string description;
	    public string icon;
	    public int unlock_lv;
	    public int unlock_stage;
	    public int param1;
	    public int param2;
	    public int param3;
	    public int progress_type;
	    /// <summary>
	    /// award_count is held apart from the three item slots; nothing in this class ties the
	    /// count to how many slots are filled.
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
	    /// <summary>
	    /// shour and ehour are stored as read; no range or ordering check is made here, so ehour
	    /// may be below shour.
	    /// </summary>
	    public int shour;
	    public int ehour;

	    public DailyTask() {
		}

		/// <summary>
		/// Strings are copied as references. .NET strings are immutable, so sharing them cannot let
		/// one instance change the other's text. Every other field is a value copy.
		/// </summary>
		public static DailyTask Copy(DailyTask other) {
			DailyTask copy = new DailyTask();
			copy.id = other.id;
			copy.type = other.type;
			copy.series = other.series;
			copy.degree = other.degree;
			copy.name = other.name;
			copy.description = other.description;
			copy.icon = other.icon;
			copy.unlock_lv = other.unlock_lv;
			copy.unlock_stage = other.unlock_stage;
			copy.param1 = other.param1;
			copy.param2 = other.param2;
			copy.param3 = other.param3;
			copy.progress_type = other.progress_type;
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
			copy.shour = other.shour;
			copy.ehour = other.ehour;
			return copy;
		}

	    /// <summary>
	    /// A numeric column held as text is parsed, so non-numeric text throws FormatException. A
	    /// double is rounded to even: 2.5 gives 2 and 3.5 gives 4. A null value gives 0.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.type = System.Convert.ToInt32(data["type"]);
	        this.series = System.Convert.ToInt32(data["series"]);
	        this.degree = System.Convert.ToInt32(data["degree"]);
	        // Convert.ToString uses the value's own ToString, so a numeric cell here becomes its
	        // text form instead of failing.
	        this.name = System.Convert.ToString(data["name"]);
	        this.description = System.Convert.ToString(data["description"]);
	        this.icon = System.Convert.ToString(data["icon"]);
	        this.unlock_lv = System.Convert.ToInt32(data["unlock_lv"]);
	        this.unlock_stage = System.Convert.ToInt32(data["unlock_stage"]);
	        this.param1 = System.Convert.ToInt32(data["param1"]);
	        this.param2 = System.Convert.ToInt32(data["param2"]);
	        this.param3 = System.Convert.ToInt32(data["param3"]);
	        this.progress_type = System.Convert.ToInt32(data["progress_type"]);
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
	        this.shour = System.Convert.ToInt32(data["shour"]);
	        this.ehour = System.Convert.ToInt32(data["ehour"]);
	        return this;
	    }
	}
}
