using System.Collections.Generic;
using System;

namespace Ixvovik
{
	/// <summary>
	/// One co-op (GVE) stage: its name and description keys, difficulty mode (1 to 3), the player
	/// level and earlier stage it needs, and the energy it costs.
	/// </summary>
	public class GveStage : SqlDataBase
	{
		public int id;
		public string name;
		public string desc;
		public int mode;
		public int unlock_lv;
		public int pre_stage;
		public int ep;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = Convert.ToInt32(data["id"]);
			this.name = Convert.ToString(data["name"]);
			this.desc = Convert.ToString(data["desc"]);
			this.mode = Convert.ToInt32(data["mode"]);
			this.unlock_lv = Convert.ToInt32(data["unlock_lv"]);
			this.pre_stage = Convert.ToInt32(data["pre_stage"]);
			this.ep = Convert.ToInt32(data["ep"]);
			return this;
		}
	}
}
