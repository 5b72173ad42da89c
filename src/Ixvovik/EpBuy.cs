using System.Collections.Generic;
using System;

namespace Ixvovik
{
	/// <summary>
	/// One ep purchase tier: the diamond cost and the ep received.
	/// </summary>
	public class EpBuy : SqlDataBase
	{
		public int id;
	    public int diamond;
	    public int ep;

	    public EpBuy() {
		}

		/// <summary>
		/// Copies all three ints.
		/// </summary>
		public static EpBuy Copy(EpBuy other) {
			EpBuy copy =new EpBuy();
			copy.id = other.id;
			copy.diamond = other.diamond;
			copy.ep = other.ep;
			return copy;
		}

	    /// <summary>
	    /// All three columns are required.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.diamond = System.Convert.ToInt32(data["diamond"]);
	        this.ep = System.Convert.ToInt32(data["ep"]);
	        return this;
	    }
	}
}
