/*
 * Holds one row of bunker and barrel hit-point values as five integers. InitWithAttributes fills
 * them by column name from a dictionary, and Copy duplicates them into a fresh instance.
 */
using System.Collections.Generic;
using System;

namespace Ixvovik
{
	public class BunkerConfig : SqlDataBase
	{
		public int id;
	    public int iPlayerBunkerHP;
	    public int iEnemyBunkerHP;
	    public int iBarrelHP;
	    public int iBarrelDemage;

	    public BunkerConfig() {
		}

		public static BunkerConfig Copy(BunkerConfig other) {
			BunkerConfig copy = new BunkerConfig();
			copy.id = other.id;
			copy.iPlayerBunkerHP = other.iPlayerBunkerHP;
			copy.iEnemyBunkerHP = other.iEnemyBunkerHP;
			copy.iBarrelHP = other.iBarrelHP;
			copy.iBarrelDemage = other.iBarrelDemage;
			return copy;
		}

	    /// <summary>
	    /// Each key must be present, or the dictionary indexer throws KeyNotFoundException. Fields
	    /// assigned before the missing key stay overwritten. A null value converts to 0.
	    /// </summary>
	    public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
	    {
			this.id = System.Convert.ToInt32(data["id"]);
	        this.iPlayerBunkerHP = System.Convert.ToInt32(data["iPlayerBunkerHP"]);
	        this.iEnemyBunkerHP = System.Convert.ToInt32(data["iEnemyBunkerHP"]);
	        this.iBarrelHP = System.Convert.ToInt32(data["iBarrelHP"]);
	        this.iBarrelDemage = System.Convert.ToInt32(data["iBarrelDemage"]);
	        return this;
	    }
	}
}
