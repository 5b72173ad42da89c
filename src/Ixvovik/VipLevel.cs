/*
 * Holds one VIP level row: diamond, ep_count, bc_count and vehicle_point amounts, five reward item
 * triples of id, rev id and count, a description, three integer allowances, and two float factors.
 * InitWithAttributes reads all twenty-six columns by name and returns the same object. Copy
 * produces an independent instance with every field duplicated.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class VipLevel : SqlDataBase
	{
		public int id;
	    public int diamond;
	    public int ep_count;
	    public int bc_count;
	    public int vehicle_point;
	    /// <summary>
	    /// Each triple lists id, rev_id, num. The columns are read by name, so the declaration
	    /// order does not matter for loading.
	    /// </summary>
	    public int item1_id;
	    public int item1_rev_id;
	    public int item1_num;
	    public int item2_id;
	    public int item2_rev_id;
	    public int item2_num;
	    public int item3_id;
	    public int item3_rev_id;
	    public int item3_num;
	    public int item4_id;
	    public int item4_rev_id;
	    public int item4_num;
	    public int item5_id;
	    public int item5_rev_id;
	    public int item5_num;
	    /// <summary>
	    /// desc is the only string field and is shared by reference in Copy, which is harmless
	    /// because strings are immutable.
	    /// </summary>
	    public string desc;
	    /// <summary>
	    /// pve_reset, friend_help and chlg_reborn are stored as raw integers; no range is enforced
	    /// here.
	    /// </summary>
	    public int pve_reset;
	    public int friend_help;
	    public int chlg_reborn;
	    /// <summary>
	    /// The two factors are floats, unlike every other numeric field in this class.
	    /// </summary>
	    public float pvp_xp_factor;
	    public float pvp_rank_factor;

	    public VipLevel() {
		}

		/// <summary>
		/// Adding a field means updating both this method and InitWithAttributes; a field left out
		/// here keeps its default in the copy.
		/// </summary>
		public static VipLevel Copy(VipLevel other) {
			VipLevel copy = new VipLevel();
			copy.id = other.id;
			copy.diamond = other.diamond;
			copy.ep_count = other.ep_count;
			copy.bc_count = other.bc_count;
			copy.vehicle_point = other.vehicle_point;
			copy.item1_id = other.item1_id;
			copy.item1_rev_id = other.item1_rev_id;
			copy.item1_num = other.item1_num;
			copy.item2_id = other.item2_id;
			copy.item2_rev_id = other.item2_rev_id;
			copy.item2_num = other.item2_num;
			copy.item3_id = other.item3_id;
			copy.item3_rev_id = other.item3_rev_id;
			copy.item3_num = other.item3_num;
			copy.item4_id = other.item4_id;
			copy.item4_rev_id = other.item4_rev_id;
			copy.item4_num = other.item4_num;
			copy.item5_id = other.item5_id;
			copy.item5_rev_id = other.item5_rev_id;
			copy.item5_num = other.item5_num;
			copy.desc = other.desc;
			copy.pve_reset = other.pve_reset;
			copy.friend_help = other.friend_help;
			copy.chlg_reborn = other.chlg_reborn;
			copy.pvp_xp_factor = other.pvp_xp_factor;
			copy.pvp_rank_factor = other.pvp_rank_factor;
			return copy;
		}

	    /// <summary>
	    /// A missing key throws KeyNotFoundException partway through, leaving a partly updated
	    /// object. Integer columns round doubles to even, so 2.5 becomes 2.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.diamond = System.Convert.ToInt32(data["diamond"]);
	        this.ep_count = System.Convert.ToInt32(data["ep_count"]);
	        this.bc_count = System.Convert.ToInt32(data["bc_count"]);
	        this.vehicle_point = System.Convert.ToInt32(data["vehicle_point"]);
	        this.item1_id = System.Convert.ToInt32(data["item1_id"]);
	        this.item1_rev_id = System.Convert.ToInt32(data["item1_rev_id"]);
	        this.item1_num = System.Convert.ToInt32(data["item1_num"]);
	        this.item2_id = System.Convert.ToInt32(data["item2_id"]);
	        this.item2_rev_id = System.Convert.ToInt32(data["item2_rev_id"]);
	        this.item2_num = System.Convert.ToInt32(data["item2_num"]);
	        this.item3_id = System.Convert.ToInt32(data["item3_id"]);
	        this.item3_rev_id = System.Convert.ToInt32(data["item3_rev_id"]);
	        this.item3_num = System.Convert.ToInt32(data["item3_num"]);
	        this.item4_id = System.Convert.ToInt32(data["item4_id"]);
	        this.item4_rev_id = System.Convert.ToInt32(data["item4_rev_id"]);
	        this.item4_num = System.Convert.ToInt32(data["item4_num"]);
	        this.item5_id = System.Convert.ToInt32(data["item5_id"]);
	        this.item5_rev_id = System.Convert.ToInt32(data["item5_rev_id"]);
	        this.item5_num = System.Convert.ToInt32(data["item5_num"]);
	        this.desc = System.Convert.ToString(data["desc"]);
	        this.pve_reset = System.Convert.ToInt32(data["pve_reset"]);
	        this.friend_help = System.Convert.ToInt32(data["friend_help"]);
	        this.chlg_reborn = System.Convert.ToInt32(data["chlg_reborn"]);
	        // Convert.ToSingle narrows a double cell to float, so 1.1 is stored as the nearest
	        // float rather than exactly; null gives 0.
	        this.pvp_xp_factor = System.Convert.ToSingle(data["pvp_xp_factor"]);
	        this.pvp_rank_factor = System.Convert.ToSingle(data["pvp_rank_factor"]);
	        return this;
	    }
	}
}
