/*
 * Holds one row of five integer columns and a text description. InitWithAttributes fills it from a
 * column dictionary and Copy duplicates it.
 */
namespace Ixvovik
{
	using System; 
	using System.Collections.Generic;
	
	public class BlessItem : SqlDataBase 
	{
		public  int    id;
		public  int    scope;
		public  int    type;
		public  string    desc;
		public  int    buff_id;
		public  int    target;

		public BlessItem(){}

		public static BlessItem Copy(BlessItem other)
		{
			return new BlessItem{
				id = other.id,
				scope = other.scope,
				type = other.type,
				desc = other.desc,
				buff_id = other.buff_id,
				target = other.target,
			};
		}

		/// <summary>
		/// Returns this, so a caller can create and fill an instance in one expression; desc is the
		/// only column not converted to int.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			id = Convert.ToInt32(data["id"]);
			scope = Convert.ToInt32(data["scope"]);
			type = Convert.ToInt32(data["type"]);
			desc = Convert.ToString(data["desc"]);
			buff_id = Convert.ToInt32(data["buff_id"]);
			target = Convert.ToInt32(data["target"]);
	
			return this;
		}
	};
}
