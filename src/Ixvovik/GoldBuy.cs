using System.Collections.Generic;
using System;

namespace Ixvovik
{
	/// <summary>
	/// One gold purchase tier: the diamond cost and the gold received.
	/// </summary>
	public class GoldBuy : SqlDataBase
	{
		public int id;
	    public int diamond;
	    public int gold;

	    public GoldBuy() {
		}

		/// <summary>
		/// Copies all three ints.
		/// </summary>
		public static GoldBuy Copy(GoldBuy other) {
			GoldBuy copy = new GoldBuy();
			copy.id = other.id;
			copy.diamond = other.diamond;
			copy.gold = other.gold;
			return copy;
		}

	    /// <summary>
	    /// All three columns are required.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.diamond = System.Convert.ToInt32(data["diamond"]);
	        this.gold = System.Convert.ToInt32(data["gold"]);
	        return this;
	    }
	}
}
