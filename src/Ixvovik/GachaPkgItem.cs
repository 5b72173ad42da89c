using System.Collections.Generic;
using System;

namespace Ixvovik
{
	/// <summary>
	/// One entry in a sub-package, pointing at an item through prop_id.
	/// </summary>
	public class GachaPkgItem : SqlDataBase
	{
		public int id;
	    public int spkg_id;
	    public int prop_id;

	    public GachaPkgItem() {
		}

		/// <summary>
		/// Copies all three ints.
		/// </summary>
		public static GachaPkgItem Copy(GachaPkgItem other) {
			GachaPkgItem copy = new GachaPkgItem();
			copy.id = other.id;
			copy.spkg_id = other.spkg_id;
			copy.prop_id = other.prop_id;
			return copy;
		}

	    /// <summary>
	    /// All three columns must be present.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.spkg_id = System.Convert.ToInt32(data["spkg_id"]);
	        this.prop_id = System.Convert.ToInt32(data["prop_id"]);
	        return this;
	    }
	}
}
