using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// A costume the player owns (a player_decoration row) and the slot it is worn in, which is its
/// props sub_type.
/// </summary>
public class DecorationData
{
	public int props_id;
	public int count;
	public FashionType type;

	public void init(Dictionary<string, object> data)
	{
		props_id = (int)data["prop_id"];
		count = (int)data["count"];
		Decoration cfg = DAO<Decoration>.GetInfoWithSqlPrepare("select * from props where id=?", props_id);
		if (cfg != null)
		{
			type = (FashionType)cfg.sub_type;
		}
	}
}
