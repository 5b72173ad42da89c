/*
 * Holds one refresh-cost row of id, type, count, price type and price, all integers. It is loaded
 * by column name and copied by Copy.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class ShopRefresh : SqlDataBase
	{
		public int id;
	    public int type;
	    public int count;
	    public int price_type;
	    public int price;

	    public ShopRefresh() {
		}

		public static ShopRefresh Copy(ShopRefresh other) {
			ShopRefresh copy = new ShopRefresh();
			copy.id = other.id;
			copy.type = other.type;
			copy.count = other.count;
			copy.price_type = other.price_type;
			copy.price = other.price;
			return copy;
		}

	    /// <summary>
	    /// Every value passes through Convert.ToInt32. Non-numeric text throws FormatException, a
	    /// double rounds to even (1.5 becomes 2), and null gives 0.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.type = System.Convert.ToInt32(data["type"]);
	        this.count = System.Convert.ToInt32(data["count"]);
	        this.price_type = System.Convert.ToInt32(data["price_type"]);
	        this.price = System.Convert.ToInt32(data["price"]);
	        return this;
	    }
	}
}
