/// <summary>
/// 亲友排行榜数据
/// </summary>
public class FriendScoreData 
{
	/// <summary>
	/// Plain data with no checks: any value, including null strings or negative numbers, is kept as
	/// given.
	/// </summary>
	public string icon;   //icon
	public int vip;       //vip等级
	public string name;   //名字
	public int score;     //分数
}
