using Ixvovik;

/// <summary>
/// A stack of one prop the player holds: the prop id, the count and the prop's config row.
/// </summary>
public class PropInfo
{
	public int id;
	public int count;
	public Ixvovik.Props propCfg;

	public PropInfo(int id, int count)
	{
		this.id = id;
		this.count = count;
		this.propCfg = DAO<Ixvovik.Props>.GetById(id);
	}

	public void Update(int count)
	{
		this.count = count;
	}
}
