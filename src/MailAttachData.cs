/// <summary>
/// One attachment of a mail: the item's type, id and count.
/// </summary>
public class MailAttachData
{
	public int type;
	public int itemid;
	public int num;
}
