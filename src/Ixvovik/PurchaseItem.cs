/*
 * Holds one shop entry: store and shop type, a purchase limit, start and end values, display text,
 * a float discount, mutex and order values, a price with its price type, and six item slots of id,
 * count and rev id. InitWithAttributes reads all thirty-two columns by name and returns the same
 * object. Copy builds an independent instance with every field duplicated.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class PurchaseItem : SqlDataBase
	{
		public int id;
	    public int store_type;
	    public int shop_type;
	    /// <summary>
	    /// limit is stored as read; nothing here enforces it.
	    /// </summary>
	    public int limit;
	    /// <summary>
	    /// start and end are plain integers; no check that start is before end is made here.
	    /// </summary>
	    public int start;
	    public int end;
	    public string name;
	    public string desc;
	    public string icon;
	    /// <summary>
	    /// discount is the only float in this class and is read with Convert.ToSingle, unlike the
	    /// int price beside it.
	    /// </summary>
	    public float discount;
	    /// <summary>
	    /// mutex and order are stored as raw integers with no validation.
	    /// </summary>
	    public int mutex;
	    public int order;
	    public int price_type;
	    public int price;

	    /// <summary>
	    /// Each slot lists id, then num, then rev_id. The columns are read by name, so this
	    /// ordering, which differs from the id, rev_id, num order in some other row types, has no
	    /// effect on loading.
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

	    public int item6_id;
	    public int item6_num;
	    public int item6_rev_id;

	    public PurchaseItem() {
		}

		/// <summary>
		/// All thirty-two fields are copied by value, and the three strings are shared. Adding a
		/// field means adding a line here as well as in InitWithAttributes, or the copy silently
		/// keeps the default.
		/// </summary>
		public static PurchaseItem Copy(PurchaseItem other) {
			PurchaseItem copy = new PurchaseItem();
			copy.id = other.id;
			copy.store_type = other.store_type;
			copy.shop_type = other.shop_type;
			copy.limit = other.limit;
			copy.start = other.start;
			copy.end = other.end;
			copy.name = other.name;
			copy.desc = other.desc;
			copy.icon = other.icon;
			copy.discount = other.discount;
			copy.mutex = other.mutex;
			copy.order = other.order;
			copy.price_type = other.price_type;
			copy.price = other.price;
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
			copy.item6_id = other.item6_id;
			copy.item6_num = other.item6_num;
			copy.item6_rev_id = other.item6_rev_id;
			return copy;
		}

	    /// <summary>
	    /// A missing key throws KeyNotFoundException and leaves earlier fields already updated.
	    /// Integer cells holding doubles round to even: 4.5 becomes 4 and 5.5 becomes 6.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.store_type = System.Convert.ToInt32(data["store_type"]);
	        this.shop_type = System.Convert.ToInt32(data["shop_type"]);
	        this.limit = System.Convert.ToInt32(data["limit"]);
	        this.start = System.Convert.ToInt32(data["start"]);
	        this.end = System.Convert.ToInt32(data["end"]);
	        this.name = System.Convert.ToString(data["name"]);
	        this.desc = System.Convert.ToString(data["desc"]);
	        this.icon = System.Convert.ToString(data["icon"]);
	        // A double cell narrows to the nearest float, so 0.85 becomes 0.85f. A string cell is
	        // parsed with the current culture's number format.
	        this.discount = System.Convert.ToSingle(data["discount"]);
	        this.mutex = System.Convert.ToInt32(data["mutex"]);
	        this.order = System.Convert.ToInt32(data["order"]);
	        this.price_type = System.Convert.ToInt32(data["price_type"]);
	        this.price = System.Convert.ToInt32(data["price"]);

	        // Empty slots need a value that converts; a null cell gives 0, but a missing column
	        // throws.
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

	        this.item6_id = System.Convert.ToInt32(data["item6_id"]);
	        this.item6_num = System.Convert.ToInt32(data["item6_num"]);
	        this.item6_rev_id = System.Convert.ToInt32(data["item6_rev_id"]);
	        return this;
	    }
	}
}
