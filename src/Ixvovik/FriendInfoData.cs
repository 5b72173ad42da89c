using LitJson;

namespace Ixvovik
{
	/// <summary>
	/// One player of the server's player list (PlayerList): profile, power (ff, fp), pvp rank (prl),
	/// the assist state (ep, ep_time, invites), weapons and best challenge and stage. type is the
	/// FriendPlatformType of the relation.
	/// </summary>
	public class FriendInfoData
	{
		/// <summary>
		/// The best score and the index of the challenge it was made in.
		/// </summary>
		public class ChallengeData
		{
			public int index;
			public int score;
		}

		/// <summary>
		/// The furthest stage reached and its score.
		/// </summary>
		public class StageData
		{
			public int id;
			public int score;
		}

		public int id;
		public string name;
		public string icon;
		public int skin;
		public int vip;
		public int level;
		public int ff;
		public int fp;
		public string p_name;
		public int prl;
		public int ep;
		public int ep_time;
		public int invite_time;
		public int invite_count;
		public int type;
		public FriendWeaponData primary;
		public FriendWeaponData secondary;
		public ChallengeData challenge;
		public StageData stage;

		/// <summary>
		/// The reply is a JSON array of players; the empty object the offline start passes holds none.
		/// </summary>
		public static FriendInfoData[] CreateWithSrvJsonData(JsonData data)
		{
			return data.IsArray ? JsonMapper.ToObject<FriendInfoData[]>(data.ToJson()) : new FriendInfoData[0];
		}
	}
}
