namespace Ixvovik
{
	/// <summary>
	/// A weapon as another player's detail shows it: its weapon id, level and stars.
	/// </summary>
	public class DetailWeaponInfoData
	{
		public int id;
		public int weapon_id;
		public int lv;
		public int star;
	}
}
