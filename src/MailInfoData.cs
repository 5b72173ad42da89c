/// <summary>
/// One mail message; items lists the attachments the player can claim.
/// </summary>
public class MailInfoData
{
	public int id;

	/// <summary>
	/// 邮件类型
	/// </summary>
	public int type;

    /// <summary>
    /// Mail subtype, qualifying type.
    /// </summary>
    public int stype;

	/// <summary>
	/// 系统ID
	/// </summary>
	public int from_id;

	/// <summary>
	/// 时间戳
	/// </summary>
	public int time;
	/// <summary>
	/// 物品列表{“type”, “itemid”, “num”}
	/// </summary>
	public MailAttachData[] items;
}
