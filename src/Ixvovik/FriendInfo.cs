namespace Ixvovik
{
	/// <summary>
	/// A player known to the friend and rank screens, holding the server's record of it.
	/// </summary>
	public class FriendInfo
	{
		public FriendInfoData InfoData { get; private set; }

		public void Init(FriendInfoData data)
		{
			InfoData = data;
		}
	}
}
