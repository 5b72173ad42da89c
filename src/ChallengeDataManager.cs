using UnityEngine;
using Ixvovik;

/// <summary>
/// The player's challenge record as the challenge pages show it: best score and stage, this
/// week's tier and score, the gold and challenge coins earned today, and the level and experience
/// the player entered with. Init reads it again from the player's challenge row.
/// </summary>
public class ChallengeDataManager : MonoBehaviour
{
	public int maxScore;
	public int maxStage;
	public int maxIndex;
	public int weekScore;
	public int gold;
	public int goldLimit;
	public int clgGold;
	public int clgGoldLimit;
	public int oldLevel;
	public float oldExpPercent;

	public static ChallengeDataManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.challengeDataManager : null;
		}
	}

	/// <summary>
	/// True until the player has a challenge record, i.e. before the first challenge ends.
	/// </summary>
	public bool IsFirstEnter { get; private set; }

	/// <summary>
	/// Revivals left in this run: the VIP level's allowance less those used.
	/// </summary>
	public int leftRiviveTime
	{
		get
		{
			VipLevel vip = DAO<VipLevel>.GetById(UserRoleManager.Instance.userRoleInfo.srvData.vip);
			int allowed = vip != null ? vip.chlg_reborn : 0;
			return Mathf.Max(0, allowed - ChallengeBattleDataManager.Instance.RebornTimes);
		}
	}

	public void Init()
	{
		UserRoleInfo role = UserRoleManager.Instance.userRoleInfo;
		oldLevel = role.srvData.lv;
		oldExpPercent = role.GetLvProgress();

		T_PlayerChallenge record = DAO<T_PlayerChallenge>.GetInfoWithCondition(Constant.tbl_player_challenge, new object[] { "player_id", role.srvData.id });
		IsFirstEnter = record == null;
		if (record == null)
		{
			maxScore = maxStage = maxIndex = weekScore = gold = clgGold = 0;
			return;
		}
		maxScore = record.maxScore;
		maxStage = record.maxIndex;
		maxIndex = record.weekIndex;
		weekScore = record.weekScore;
		gold = record.gold;
		clgGold = record.clgGold;
	}
}
