namespace Ixvovik
{
	/// <summary>
	/// A weapon a friend carries, as the player list sends it.
	/// </summary>
	public class FriendWeaponData
	{
		public int weapon_id;
		public int level;
		public int star;
		public int appraise;
	}
}
