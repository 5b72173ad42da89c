/// <summary>
/// A rank reward the server grants: the rank list's type, the rank reached and the items.
/// </summary>
public class RankAwardData
{
	public int type;
	public int rank;
	public RankAwardItemData[] items;
}
