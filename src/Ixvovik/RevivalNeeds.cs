using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// The diamond price of the n-th revival (times) in a challenge.
	/// </summary>
	public class RevivalNeeds : SqlDataBase
	{
		public int id;
		public int times;
		public int price;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.times = System.Convert.ToInt32(data["times"]);
			this.price = System.Convert.ToInt32(data["price"]);
			return this;
		}
	}
}
