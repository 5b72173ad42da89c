namespace Ixvovik
{
	/// <summary>
	/// The profile part of a player's detail: name, icon, level and experience, VIP level, power (ff)
	/// and fire power (fp).
	/// </summary>
	public class DetailPlayerInfoData
	{
		public int id;
		public string name;
		public string icon;
		public int level;
		public int exp;
		public int vip;
		public int ff;
		public int fp;
	}
}
