using System.Collections.Generic;
using System;

namespace Ixvovik
{
	/// <summary>
	/// Links a package (pkg_id) to a sub-package (spkg_id). This is the middle step of the gacha
	/// chain.
	/// </summary>
	public class GachaSubPkg : SqlDataBase
	{
		public int id;
	    public int pkg_id;
	    public int spkg_id;

	    public GachaSubPkg() {
		}

		/// <summary>
		/// Copies all three ints.
		/// </summary>
		public static GachaSubPkg Copy(GachaSubPkg other) {
			GachaSubPkg copy = new GachaSubPkg();
			copy.id = other.id;
			copy.pkg_id = other.pkg_id;
			copy.spkg_id = other.spkg_id;
			return copy;
		}

	    /// <summary>
	    /// All three columns are required.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.pkg_id = System.Convert.ToInt32(data["pkg_id"]);
	        this.spkg_id = System.Convert.ToInt32(data["spkg_id"]);
	        return this;
	    }
	}
}
