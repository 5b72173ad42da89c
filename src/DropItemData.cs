/// <summary>
/// One item that a challenge enemy drops: its type (1 for a battle pickup), item id and rev id.
/// </summary>
public class DropItemData
{
	public int itemType;
	public int itemId;
	public int revId;
}
