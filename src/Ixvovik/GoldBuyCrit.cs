using System.Collections.Generic;
using System;

namespace Ixvovik
{
	/// <summary>
	/// One crit entry for gold purchases. It holds id and crit.
	/// </summary>
	public class GoldBuyCrit : SqlDataBase
	{
		public int id;
	    public int crit;

	    public GoldBuyCrit() {
		}

		/// <summary>
		/// Copies both ints.
		/// </summary>
		public static GoldBuyCrit Copy(GoldBuyCrit other) {
			GoldBuyCrit copy =new GoldBuyCrit();
			copy.id = other.id;
			copy.crit = other.crit;
			return copy;
		}

	    /// <summary>
	    /// Both columns must be present.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.crit = System.Convert.ToInt32(data["crit"]);
	        return this;
	    }
	}
}
