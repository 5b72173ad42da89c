/*
 * Holds one row of battle-preparation settings as integers: an id, a goods count and six goods
 * slots. InitWithAttributes fills the fields by column name from a dictionary and returns the same
 * object, and Copy builds a separate instance with all eight fields duplicated.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class BattlePrepareCfg : SqlDataBase
	{
		public int id;
	    public int goods_count;
	    public int goods_1;
	    public int goods_2;
	    public int goods_3;
	    public int goods_4;
	    public int goods_5;
	    public int goods_6;

	    public BattlePrepareCfg() {
		}

		/// <summary>
		/// Returns a new instance with each field copied by value; a null other throws on the first
		/// read.
		/// </summary>
		public static BattlePrepareCfg Copy(BattlePrepareCfg other) {
			BattlePrepareCfg copy = new BattlePrepareCfg();
			copy.id = other.id;
			copy.goods_count = other.goods_count;
			copy.goods_1 = other.goods_1;
			copy.goods_2 = other.goods_2;
			copy.goods_3 = other.goods_3;
			copy.goods_4 = other.goods_4;
			copy.goods_5 = other.goods_5;
			copy.goods_6 = other.goods_6;
			return copy;
		}

	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        // goods_count is read on its own; nothing here checks it against how many of goods_1
	        // to goods_6 are non-zero.
	        this.goods_count = System.Convert.ToInt32(data["goods_count"]);
	        this.goods_1 = System.Convert.ToInt32(data["goods_1"]);
	        this.goods_2 = System.Convert.ToInt32(data["goods_2"]);
	        this.goods_3 = System.Convert.ToInt32(data["goods_3"]);
	        this.goods_4 = System.Convert.ToInt32(data["goods_4"]);
	        this.goods_5 = System.Convert.ToInt32(data["goods_5"]);
	        this.goods_6 = System.Convert.ToInt32(data["goods_6"]);
	        return this;
	    }
	}
}
