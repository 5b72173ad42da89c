using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// The skill of a mercenary (skill_id = its id) at one star, with up to three values.
	/// </summary>
	public class LansquenetSkill : SqlDataBase
	{
		public int id;
		public int skill_id;
		public int star;
		public int can_cast;
		public int param1_type;
		public float param1;
		public float param2;
		public float param3;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.skill_id = System.Convert.ToInt32(data["skill_id"]);
			this.star = System.Convert.ToInt32(data["star"]);
			this.can_cast = System.Convert.ToInt32(data["can_cast"]);
			this.param1_type = System.Convert.ToInt32(data["param1_type"]);
			this.param1 = System.Convert.ToSingle(data["param1"]);
			this.param2 = System.Convert.ToSingle(data["param2"]);
			this.param3 = System.Convert.ToSingle(data["param3"]);
			return this;
		}
	}
}
