using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A weapon shown in the store preview of one colour.
	/// </summary>
	public class StoreWeaponPreview : SqlDataBase
	{
		public int id;
		public int color;
		public int weapon_id;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.color = System.Convert.ToInt32(data["color"]);
			this.weapon_id = System.Convert.ToInt32(data["weapon_id"]);
			return this;
		}
	}
}
