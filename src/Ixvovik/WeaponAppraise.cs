using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A weapon grade (id): its label, the star-exp ratio, the stars it takes off the top, and stat
	/// factors.
	/// </summary>
	public class WeaponAppraise : SqlDataBase
	{
		public int id;
		public string appraise;
		public float appraise_ratio;
		public int decrease_Maxstar;
		public float fire_factor;
		public float hurt_factor;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.appraise = System.Convert.ToString(data["appraise"]);
			this.appraise_ratio = System.Convert.ToSingle(data["appraise_ratio"]);
			this.decrease_Maxstar = System.Convert.ToInt32(data["decrease_Maxstar"]);
			this.fire_factor = System.Convert.ToSingle(data["fire_factor"]);
			this.hurt_factor = System.Convert.ToSingle(data["hurt_factor"]);
			return this;
		}
	}
}
