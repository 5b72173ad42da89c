/*
 * Holds one row that names two task ids and two reward item triples of id, rev id and count.
 * InitWithAttributes fills the nine integers by column name, and Copy duplicates them into a new
 * instance.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class NewbieTask : SqlDataBase
	{
		public int id;
	    /// <summary>
	    /// task1 and task2 are kept as raw integers; nothing here checks that rows with those ids
	    /// exist.
	    /// </summary>
	    public int task1;
	    public int task2;
	    public int item1_id;
	    public int item1_rev_id;
	    public int item1_num;
	    public int item2_id;
	    public int item2_rev_id;
	    public int item2_num;

	    public NewbieTask() {
		}

		public static NewbieTask Copy(NewbieTask other) {
			NewbieTask copy = new NewbieTask();
			copy.id = other.id;
			copy.task1 = other.task1;
			copy.task2 = other.task2;
			copy.item1_id = other.item1_id;
			copy.item1_rev_id = other.item1_rev_id;
			copy.item1_num = other.item1_num;
			copy.item2_id = other.item2_id;
			copy.item2_rev_id = other.item2_rev_id;
			copy.item2_num = other.item2_num;
			return copy;
		}

	    /// <summary>
	    /// Each column must exist and convert to an int. A null cell gives 0, and text that is not
	    /// a number throws FormatException.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.task1 = System.Convert.ToInt32(data["task1"]);
	        this.task2 = System.Convert.ToInt32(data["task2"]);
	        this.item1_id = System.Convert.ToInt32(data["item1_id"]);
	        this.item1_rev_id = System.Convert.ToInt32(data["item1_rev_id"]);
	        this.item1_num = System.Convert.ToInt32(data["item1_num"]);
	        this.item2_id = System.Convert.ToInt32(data["item2_id"]);
	        this.item2_rev_id = System.Convert.ToInt32(data["item2_rev_id"]);
	        this.item2_num = System.Convert.ToInt32(data["item2_num"]);
	        return this;
	    }
	}
}
