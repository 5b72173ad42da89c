/*
 * Fills a PvP stats panel from the current user's rank data when the component wakes, and hides
 * the panel on Close. Init reads the server data held by UserRoleManager's singleton and writes
 * wins, kills, league, rank and points into the assigned text fields and icons; calling Init again
 * refreshes them.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class PkSelectDetails : MonoBehaviour {
    public Text     _wins;
    public Text     _winsRate;
    public Text     _kills;
    public Text     _kd;
	public Text		_league;
    public Text     _nextLeague;
	public Text		_rank;
    public Text     _nextRank;
	public Text		_pvpPoints;
    public Text     _leagueName;
    public Text     _nextLeagueName;
    public Text     _rankName;
    public Text     _nextRankName;
    public Image    _leagueIcon;
    public Image    _nextLeagueIcon;
    public Image    _rankIcon;
    public Image    _nextRankIcon;

	public void Awake()
	{
        Init();
	}
	
	public void Init()
    {
        // Every Text and Image field must be assigned, because a null one throws here and leaves
        // the later fields unset.
        UserRankData _rankData = UserRoleManager.Instance.userRoleInfo.srvData.rankData;

        _wins.text      = _rankData.totalWinTime.ToString();
        _winsRate.text  = _rankData.WinRate();
        _kills.text     = _rankData.killCount.ToString();
        _kd.text        = _rankData.KDRate();

        _league.text        = _rankData.pvpXp.ToString();
        _leagueName.text    = _rankData.PvpRankName;
        _nextLeague.text    = _rankData.NextPvpRankLv.ToString();
        _nextLeagueName.text = _rankData.NextPvpRankName;
        _rank.text          = _rankData.rankXp.ToString();
        _rankName.text      = _rankData.RankName;
        _nextRank.text      = _rankData.NextRankLv.ToString();
        _nextRankName.text  = _rankData.NextRankName;

        _pvpPoints.text = UserRoleManager.Instance.userRoleInfo.srvData.pvpgold.ToString();

        _leagueIcon.overrideSprite      = ResUtil.GetGradeIcon(_rankData.pvpRank);
        _nextLeagueIcon.overrideSprite  = ResUtil.GetGradeIcon(_rankData.pvpRank1);
        // Rank icons take the level plus one while league icons take pvpRank unchanged, so
        // rankLevel 0 requests rank icon 1.
        _rankIcon.overrideSprite        = ResUtil.GetRankIcon(_rankData.rankLevel + 1);
        _nextRankIcon.overrideSprite    = ResUtil.GetRankIcon(_rankData.rankLevel1 + 1);
	}

    public void Close()
    {
        // Awake runs only once, so a reactivated panel shows old values until Init is called
        // again.
        gameObject.SetActive(false);
    }
}
