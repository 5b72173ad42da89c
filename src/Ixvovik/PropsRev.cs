/*
 * Holds one row of per-item values: star, appraise, level, widget_level, lease, and six bIsDisable
 * switches. InitWithAttributes reads all twelve as integers by column name, and Copy duplicates
 * them into a new instance.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class PropsRev : SqlDataBase
	{
		public int id;
	    public int star;
	    public int appraise;
	    public int level;
	    public int widget_level;
	    public int lease;
	    /// <summary>
	    /// The bIsDisable fields are ints, not bools, so any non-zero value is kept as read.
	    /// Callers compare against a number rather than testing a bool.
	    /// </summary>
	    public int bIsDisableUpgrade;
	    public int bIsDisablePromote;
	    public int bIsDisableUpgradePart;
	    public int bIsDisableAsMaterial;
	    public int bIsDisableSell;
	    public int bIsDisableMaxAttrInShop;

	    public PropsRev() {
		}

		/// <summary>
		/// Each field is a value type, so the copy shares no state with other.
		/// </summary>
		public static PropsRev Copy(PropsRev other) {
			PropsRev copy = new PropsRev();
			copy.id = other.id;
			copy.star = other.star;
			copy.appraise = other.appraise;
			copy.level = other.level;
			copy.widget_level = other.widget_level;
			copy.lease = other.lease;
			copy.bIsDisableUpgrade = other.bIsDisableUpgrade;
			copy.bIsDisablePromote = other.bIsDisablePromote;
			copy.bIsDisableUpgradePart = other.bIsDisableUpgradePart;
			copy.bIsDisableAsMaterial = other.bIsDisableAsMaterial;
			copy.bIsDisableSell = other.bIsDisableSell;
			copy.bIsDisableMaxAttrInShop = other.bIsDisableMaxAttrInShop;
			return copy;
		}

	    /// <summary>
	    /// Convert.ToInt32 accepts boolean cells as well: true loads as 1 and false as 0, so the
	    /// switches load whether the column holds numbers or booleans. A null cell gives 0.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.star = System.Convert.ToInt32(data["star"]);
	        this.appraise = System.Convert.ToInt32(data["appraise"]);
	        this.level = System.Convert.ToInt32(data["level"]);
	        this.widget_level = System.Convert.ToInt32(data["widget_level"]);
	        this.lease = System.Convert.ToInt32(data["lease"]);
	        this.bIsDisableUpgrade = System.Convert.ToInt32(data["bIsDisableUpgrade"]);
	        this.bIsDisablePromote = System.Convert.ToInt32(data["bIsDisablePromote"]);
	        this.bIsDisableUpgradePart = System.Convert.ToInt32(data["bIsDisableUpgradePart"]);
	        this.bIsDisableAsMaterial = System.Convert.ToInt32(data["bIsDisableAsMaterial"]);
	        this.bIsDisableSell = System.Convert.ToInt32(data["bIsDisableSell"]);
	        this.bIsDisableMaxAttrInShop = System.Convert.ToInt32(data["bIsDisableMaxAttrInShop"]);
	        return this;
	    }
	}
}
