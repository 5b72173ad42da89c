using System.Collections.Generic;
using System;

namespace Ixvovik
{
	/// <summary>
	/// Maps a gacha package to a shop offer through purchase_item_id.
	/// </summary>
	public class GachaPkg : SqlDataBase
	{
		public int id;
	    public int purchase_item_id;

	    public GachaPkg() {
		}

		/// <summary>
		/// Copies both ints.
		/// </summary>
		public static GachaPkg Copy(GachaPkg other) {
			GachaPkg copy = new GachaPkg();
			copy.id = other.id;
			copy.purchase_item_id = other.purchase_item_id;
			return copy;
		}

	    /// <summary>
	    /// Both columns must exist in the row.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.purchase_item_id = System.Convert.ToInt32(data["purchase_item_id"]);
	        return this;
	    }
	}
}
