/*
 * Holds one recharge row: id, a float price, a group, a diamond amount, and two store identifier
 * strings. InitWithAttributes reads it by column name, and Copy clones it into a new instance.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class Recharge : SqlDataBase
	{
		public int id;
	    /// <summary>
	    /// price is a float read through Convert.ToSingle, so a double cell such as 0.99 narrows to
	    /// the nearest float.
	    /// </summary>
	    public float price;
	    public int group;
	    public int diamond;
	    /// <summary>
	    /// app_store and google_play are kept as text exactly as converted; no format check is made
	    /// here.
	    /// </summary>
	    public string app_store;
	    public string google_play;

	    public Recharge () {
		}

		public static Recharge Copy(Recharge other) {
			Recharge copy = new Recharge();
			copy.id = other.id;
			copy.price = other.price;
			copy.group = other.group;
			copy.diamond = other.diamond;
			copy.app_store = other.app_store;
			copy.google_play = other.google_play;
			return copy;
		}

	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.price = System.Convert.ToSingle(data["price"]);
	        this.group = System.Convert.ToInt32(data["group"]);
	        this.diamond = System.Convert.ToInt32(data["diamond"]);
	        this.app_store = System.Convert.ToString(data["app_store"]);
	        this.google_play = System.Convert.ToString(data["google_play"]);
	        return this;
	    }
	}
}
