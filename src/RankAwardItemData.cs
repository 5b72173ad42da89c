/// <summary>
/// One item of a rank reward: prop id, rev id and count.
/// </summary>
public class RankAwardItemData
{
	public int id;
	public int rev;
	public int count;
}
