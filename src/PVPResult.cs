/*
 * Runs the PVP result screen. Init hides every sub-page and the screen once. OnPVPOver shows the
 * screen with only the win or lose animation. OnPVPEnd, which PVPRetEvent.OnPVPOver calls, fills
 * the score and details pages from PvpManager's match data. It sets up the local player's rewards
 * and progress, one PlayerPVPRet slot per player, and the upgrade pages for level-up or rank-up
 * events. The _hasPVPLevelUp and _hasRandUp flags hold back the add-friend prompt until
 * OnPressPvplv and OnPressRank have closed every open upgrade page. Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik.Protocol;
using UnityEngine.UI;
using Ixvovik;

public class PVPResult : MonoBehaviour {
	public GameObject _pvpWinPage;
	public GameObject _pvpFailPage;
	public GameObject _pvpRetDetailsPage;
	public Text _side0TotalScore;
	public Text _side1TotalScore;
	public Text _pvpXP;
	public Text _rankXP;
	public Text _pvpMoney;

    public Image _pvpXPChangeFlag;
    public Image _rankXPChangeFlag;
    public Image _pvpMoneyChangeFlag;

    public GameObject[] _playerSide0;
	public GameObject[] _playerSide1;

	public GameObject _pvpScorePage;
	public GameObject _pvpDetailsPage;

    public Label _detailRankName;
    public Label _detailPVPLevelName;
    public Text _detailRankXP;
    public Text _detailPVPXP;
    public Text _detailPVPXPAdd;
    public Text _detailRankXPAdd;
    public Text _detailRankXPExtra;
    public Text _detailVipAdd;
    public Text _detailKillCount;
    public Text _detailPVPLevelAdd;
    public Text _detailComboCount;
    public Text _detailVipTitle;
    public Image _ditailGradeIcon;
    public Image _ditailRankIcon;
    public ProgressBar _pvplvBar;
    public ProgressBar _rankBar;

    private AudioSource audioSource;

    /// <summary>
    /// This component's own GameObject, stored by Init; OnPVPOver and OnPVPEnd use it, so they need
    /// Init to have run.
    /// </summary>
    protected GameObject _pvpResultPage;
	/// <summary>
	/// Makes Init run its setup only once, so later calls leave the current page state alone.
	/// </summary>
	protected bool _beInit = false;

    private void Awake() {
        audioSource = GetComponent<AudioSource>();
    }

    // Use this for initialization
    public void Init () {		
		// The setup ends by hiding the whole result object, so nothing shows until OnPVPOver turns
		// it back on.
		if (!_beInit) {
			_pvpResultPage = gameObject;
			_pvpWinPage.SetActive (false);
			_pvpFailPage.SetActive (false);
			_pvpRetDetailsPage.SetActive (false);

			_pvpDetailsPage.SetActive (false);
		
			_beInit = true;
			
			_pvpResultPage.SetActive (false);
		}
	}

	public void OnPVPOver(){
		// The result root stays hidden so that only the outcome animation is visible at this
		// stage.
		_pvpResultPage.SetActive (true);
        _retRoot.SetActive(false);
        if (PvpManager._winSide == PvpManager._selfSide) {
            _retWinAni.SetActive(true);
        } else {
            _retLoseAni.SetActive(true);
        }
    }

    public void OnPVPEnd() {
        // Turns off both animations and the lose animation's parent object, then shows the result
        // root, so the screen opens on the score page.
        _retWinAni.SetActive(false);
        _retLoseAni.SetActive(false);
        _retLoseAni.transform.parent.gameObject.SetActive(false);
        _retRoot.SetActive(true);

        // Both flags are cleared here because they decide below whether the add-friend prompt
        // waits for the upgrade pages.
        _hasRandUp = false;
        _hasPVPLevelUp = false;
        _pvpResultPage.SetActive(true);
        _pvpScorePage.SetActive(true);
        _pvpDetailsPage.SetActive(false);

        bool retShowInit = false;

        if (PvpManager._winSide == PvpManager._selfSide) {
            _pvpWinPage.SetActive(true);
            PlayWin();

            Debug.Log(UserRoleManager.Instance.userRoleInfo.srvData.rankData.totalWinTime);
            // When RateUtil.CheckNeedShowRateInPVP returns true and the stored total win count is
            // still 0, retShowInit stops the add-friend prompt at the end of this method.
            if (RateUtil.CheckNeedShowRateInPVP() && UserRoleManager.Instance.userRoleInfo.srvData.rankData.totalWinTime == 0) {
                retShowInit = true;
            }
        }
        else {
            _pvpFailPage.SetActive(true);
            PlayLose();
        }

        int selfRankLv = 1;
        int selfPvpLv = 1;
        int side0Pos = 0;
        int side1Pos = 0;

        // netIDs holds each player's net ID, which the icon and star lookups receive; pids holds
        // the pid. Both arrays follow _matchPlayers order, so index i matches player i below.
        int[] netIDs = new int[PvpManager._matchPlayers.Count];
        int[] pids = new int[PvpManager._matchPlayers.Count];
        for (int i = 0; i < PvpManager._matchPlayers.Count; ++i) {
            netIDs[i] = PvpManager._matchPlayers[i].netID;
            pids[i] = PvpManager.GetPlayerDataByNID(PvpManager._matchPlayers[i].netID).pid;
        }

        // Both results are read by player index i in the loop below, so they must follow netIDs
        // order. A null iconIDs, or a null entry, selects the fallback slot setup.
        object[] iconIDs = EventDispatcher.SendEvent("GetPlayerIcon", new object[] { netIDs });
        object[] starsArr = EventDispatcher.SendEvent("GetPlayerStars", new object[] { netIDs });
        
        for (int i = 0; i < PvpManager._matchPlayers.Count; ++i) {
            MatchEnemy charData = PvpManager.GetPlayerDataByNID(PvpManager._matchPlayers[i].netID);
            MatchPlayer pvpData = PvpManager._matchPlayers[i];

            // Only the local player's entry fills the reward summary, the details page and the
            // levels saved for the upgrade pages.
            if (PvpManager.SelfNetID == pvpData.netID) {
                _pvpXP.text = pvpData.pvpXpBonus.ToString();
                // A zero bonus hides the arrow. Because of that the red sprite only shows for a
                // negative value: for example, -5 gives an enabled red arrow, while 12 gives a
                // green one.
                if (pvpData.pvpXpBonus == 0) {
                    _pvpXPChangeFlag.enabled = false;
                }
                else {
                    _pvpXPChangeFlag.enabled = true;
                }
                if (pvpData.pvpXpBonus > 0) {
                    _pvpXPChangeFlag.overrideSprite = 
                        ImageCache.Instance.GetSpriteByPath("Textures/common/pub/arrow_green");
                }
                else  {
                    _pvpXPChangeFlag.overrideSprite = 
                        ImageCache.Instance.GetSpriteByPath("Textures/common/pub/arrow_red");
                }

                _rankXP.text = pvpData.rankXpBonus.ToString();
                if (pvpData.rankXpBonus == 0) {
                    _rankXPChangeFlag.enabled = false;
                }
                else {
                    _rankXPChangeFlag.enabled = true;
                }
                if (pvpData.rankXpBonus > 0) {
                    _rankXPChangeFlag.overrideSprite = 
                        ImageCache.Instance.GetSpriteByPath("Textures/common/pub/arrow_green");
                }
                else {
                    _rankXPChangeFlag.overrideSprite = 
                        ImageCache.Instance.GetSpriteByPath("Textures/common/pub/arrow_red");
                }

                // On a win, a money bonus of zero or less shows the localized "pk107" text instead
                // of a number. On a loss the raw number is always shown.
                if (PvpManager._winSide == PvpManager._selfSide) {
                    if (pvpData.pvpMoneyBonus <= 0) {
                        _pvpMoney.text = Localization.Instance.GetText("pk107");
                    }
                    else {
                        _pvpMoney.text = pvpData.pvpMoneyBonus.ToString();
                    }
                }   else {
                    _pvpMoney.text = pvpData.pvpMoneyBonus.ToString();
                }
                if (pvpData.pvpMoneyBonus == 0) {
                    _pvpMoneyChangeFlag.enabled = false;
                }
                else {
                    _pvpMoneyChangeFlag.enabled = true;
                }
                if (pvpData.pvpMoneyBonus > 0) {
                    _pvpMoneyChangeFlag.sprite = ImageCache.Instance.GetSpriteByPath("Textures/common/pub/arrow_green");
                } else {
                    _pvpMoneyChangeFlag.sprite = ImageCache.Instance.GetSpriteByPath("Textures/common/pub/arrow_red");
                }

                // The +1 lookups can return null at the top rank or level; the branches below then
                // show 0 as the target and fill the bar.
                ArmyRankLevel rank = PvpManager.GetRankInfo(pvpData.rankLevel);
                ArmyRankLevel nextRank = PvpManager.GetRankInfo(pvpData.rankLevel + 1);
                PvpRankLevel pvpLv = PvpManager.GetPvpLevelInfo(pvpData.pvpLevel);
                PvpRankLevel nextPVPLv = PvpManager.GetPvpLevelInfo(pvpData.pvpLevel + 1);

                _detailRankName.Key = rank.name;
                _detailPVPLevelName.Key = pvpLv.name;

                float rankRate = 0f;
                float pvplvRate = 0f;

                if (nextRank != null) {
                    // The label's current text is the format template, with {0} for the current XP
                    // and {1} for the next threshold. For example, 150 rank XP against a next-rank
                    // xp of 300 gives a rate of 0.5.
                    _detailRankXP.text = string.Format(_detailRankXP.text, pvpData.rankXp, nextRank.xp);
                    rankRate = pvpData.rankXp * 1f / (nextRank.xp * 1F);
                }else {
                    _detailRankXP.text = string.Format(_detailRankXP.text, pvpData.rankXp, 0);
                    rankRate = 1;
                }

                if (nextPVPLv != null) {
                    _detailPVPXP.text = string.Format(_detailPVPXP.text, pvpData.pvpXp, nextPVPLv.score);
                    // pvpXp * 1f is already a float, so the division is in floating point even
                    // though score is not cast.
                    pvplvRate = pvpData.pvpXp * 1f / nextPVPLv.score;
                }
                else {
                    _detailPVPXP.text = string.Format(_detailPVPXP.text, pvpData.pvpXp, 0);
                    pvplvRate = 1;
				}

				// Each bar is set to zero first, then to its target. Clamp keeps the target in
				// 0..1, so XP past the threshold shows a full bar.
				_rankBar.SetInitProgress(0);
				_pvplvBar.SetInitProgress(0);

				_rankBar.SetProgress (Mathf.Clamp(rankRate, 0, 1));
				_pvplvBar.SetProgress (Mathf.Clamp(pvplvRate, 0, 1));

                _detailPVPXPAdd.text = string.Format(_detailPVPXPAdd.text, pvpData.pvpXpBonus);
                _detailRankXPAdd.text = string.Format(_detailRankXPAdd.text, pvpData.rankXpBonus);
                _detailRankXPExtra.text = string.Format(_detailRankXPExtra.text, pvpData.rankXpBonus);
                _detailVipAdd.text = string.Format(_detailVipAdd.text, pvpData.kills);
                _detailVipTitle.text = string.Format(Localization.Instance.GetText("pk103"), UserRoleManager.Instance.userRoleInfo.srvData.vip);
                // xp_promote is scaled by 100 for display; for example, 0.2 shows as 20.
                _detailPVPLevelAdd.text = string.Format(_detailPVPLevelAdd.text, pvpLv.xp_promote * 100);
                _detailKillCount.text = string.Format(_detailKillCount.text, pvpData.vipRankXpBonus, pvpData.kills * 5);
                _detailComboCount.text = string.Format(_detailComboCount.text, 0, pvpData.combo);
                _ditailGradeIcon.overrideSprite = ResUtil.GetGradeIcon(pvpData.pvpLevel);
                _ditailRankIcon.overrideSprite = ResUtil.GetRankIcon(pvpData.rankLevel + 1);

                // These values feed the level-up and rank-up pages after the loop. If the local
                // player is not among the match players, both stay at their default of 1.
                selfPvpLv = pvpData.pvpLevel;
                selfRankLv = pvpData.rankLevel;

            }

            // Slots are filled in match order. Players on the local side go into _playerSide0 and
            // all others into _playerSide1. Each side's player count must not exceed its slot
            // array's length.
            if (PvpManager._matchPlayers[i].side == PvpManager._selfSide) {
                // With no icon data the slot gets a null icon and 3 stars. Only iconIDs is
                // checked, so starsArr must have an entry wherever iconIDs does.
                if (iconIDs == null || iconIDs[i] == null) {
                    _playerSide0[side0Pos].GetComponent<PlayerPVPRet>().Init(
                        charData.charID, charData.name, pvpData.kills, pvpData.dead, pvpData.pvpXpBonus, charData.weapons[0].id, null, 3, charData.netId);
                }
                else {
                    _playerSide0[side0Pos].GetComponent<PlayerPVPRet>().Init(
                        charData.charID, charData.name, pvpData.kills, pvpData.dead, pvpData.pvpXpBonus, charData.weapons[0].id, (string)iconIDs[i], (int)starsArr[i], charData.netId);
                }
                side0Pos++;

            } else {
                if (iconIDs == null || iconIDs[i] == null) {
                    _playerSide1[side1Pos].GetComponent<PlayerPVPRet>().Init(
                        charData.charID, charData.name, pvpData.kills, pvpData.dead, pvpData.pvpXpBonus, charData.weapons[0].id, null, 3, charData.netId);
                }
                else {
                    _playerSide1[side1Pos].GetComponent<PlayerPVPRet>().Init(
                        charData.charID, charData.name, pvpData.kills, pvpData.dead, pvpData.pvpXpBonus, charData.weapons[0].id, (string)iconIDs[i], (int)starsArr[i], charData.netId);
                }
                side1Pos++;
			}
		}

        // Both upgrade pages and every level name are hidden first; only the events found below
        // turn them back on.
        _rankPage.SetActive(false);
        _pvplevelPage.SetActive(false);

        for (int i = 0; i < _pvplvName.Length; ++i) {
            _pvplvName[i].gameObject.SetActive(false);
        }

        if (PvpManager._resultList != null && PvpManager._resultList.Count > 0) {
            for (int i = 0; i < PvpManager._resultList.Count; ++i) {
                if (PvpManager._resultList[i].eventType == (int)EnumPVPResultEvent.PVPLV_UP) {
                    _pvplevelPage.SetActive(true);

                    _upgradeIconPvplv.sprite = ResUtil.GetGradeIcon(selfPvpLv);

                    var info = DAO<PvpRankLevel>.GetById(selfPvpLv);

                    // Names are indexed by level minus one, so level 1 uses _pvplvName[0].
                    _pvplvName[selfPvpLv - 1].gameObject.SetActive(true);
                    _pvplvName[selfPvpLv - 1].Key = info.name;

                    _hasPVPLevelUp = true;
                }
                if (PvpManager._resultList[i].eventType == (int)EnumPVPResultEvent.RANK_UP) {
                    _rankPage.SetActive(true);
                    
                    // A rank-up shows the next rank's icon and name (selfRankLv + 1), matching the
                    // rank icon on the details page.
                    _upgradeIconRank.sprite = ResUtil.GetRankIcon(selfRankLv + 1);

                    var info = DAO<ArmyRankLevel>.GetById(selfRankLv + 1);
                    _rankName.Key = info.name;

                    _hasRandUp = true;
                }

				if (PvpManager._resultList[i].eventType == (int)EnumPVPResultEvent.ACCOMPLISH_DAILY) {

					Debug.Log(PvpManager._resultList[i].param3);

					// param3 carries a JSON string that DataStore applies. The reward button
					// appears only if a pk-series daily task then counts as complete.
					DataStore.Instance.handleDataSyncWithJsonString(PvpManager._resultList[i].param3);

					Debug.Log(PvpManager._resultList[i].param3);
					bool show = SystemTaskManager.Instance.CheckHasCompleteDailyTask(TaskSeriesType.pk);
					_btnDailyTaskReward.gameObject.SetActive(show);
				}
            }
        }

        // While an upgrade page is open, the friend prompt waits for OnPressPvplv or OnPressRank.
        // In 1v1 mode the second slot on each side is hidden here, and ShowFriends hides it as
        // well.
        if (_hasPVPLevelUp || _hasRandUp) { 
            
        } else {

            if (PvpManager.roomMode == RoomMode.RoomMode_1v1) {
                _playerSide0[1].SetActive(false);
                _playerSide1[1].SetActive(false);
            }
            if (!retShowInit) {
                ShowFriends();
            }
            

		}

        // _matchscores is indexed by side. The other side is 1 when the local side is 0 and 0
        // otherwise, so a local side of 1 shows side 0's score on the right.
        _side0TotalScore.text = PvpManager._matchscores[PvpManager._selfSide].ToString();
        int side = 0;
        if (PvpManager._selfSide == side) {
            side = 1;
        }
        _side1TotalScore.text = PvpManager._matchscores[side].ToString();
    }

    /// <summary>
    /// Offers at most one add-friend prompt, and only when the player has fewer than 10 friends;
    /// break stops at the first candidate that is not already a friend. In 1v1 the candidate is an
    /// opponent; otherwise it is a teammate other than the local player.
    /// </summary>
    private void ShowFriends() {
        if (PvpManager.roomMode == RoomMode.RoomMode_1v1) {
            _playerSide0[1].SetActive(false);
            _playerSide1[1].SetActive(false);
            if (FriendManager.Instance.FriendsDic.Count < 10) {
                foreach (KeyValuePair<int, PvpManager.PvpCharInfo> data in PvpManager._pvpCharDic) {
                    var playerData = data.Value;
                    if (playerData.side != PvpManager._selfSide && FriendManager.Instance.GetFriendInfo(playerData._data.pid) == null) {
                        FriendManager.Instance.PopAddFriendView(playerData._data.pid, playerData._data.name);
                        break;
                    }
                }
            }
        }
        else {
            if (FriendManager.Instance.FriendsDic.Count < 10) {
                foreach (KeyValuePair<int, PvpManager.PvpCharInfo> data in PvpManager._pvpCharDic) {
                    var playerData = data.Value;
                    if (playerData.side == PvpManager._selfSide && playerData._data.netId != PvpManager.SelfNetID
                        && FriendManager.Instance.GetFriendInfo(playerData._data.pid) == null ) {
                        FriendManager.Instance.PopAddFriendView(playerData._data.pid, playerData._data.name);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches from the score page to the details page; BackToPvpScore switches back.
    /// </summary>
    public void ToPvpDetails(){
		_pvpScorePage.SetActive (false);
		_pvpDetailsPage.SetActive (true);
	}

    public GameObject _retWinAni;
    public GameObject _retLoseAni;
    public GameObject _retRoot;

    /// <summary>
    /// Set by OnPVPEnd for each upgrade page it opens, and cleared by OnPressRank or OnPressPvplv;
    /// ShowFriends runs only when both are false.
    /// </summary>
    bool _hasRandUp = false;
    bool _hasPVPLevelUp = false;

    public GameObject _pvplevelPage;
    public GameObject _rankPage;
    public Image _upgradeIconRank;
    public Image _upgradeIconPvplv;
    public Label _rankName;
    /// <summary>
    /// One label per PVP level, indexed by level minus one; OnPVPEnd shows only the label for the
    /// local player's level.
    /// </summary>
    public Label[] _pvplvName;

    public GameObject _rankText;
    public GameObject _pvplevelText;

    public Button _btnDailyTaskReward;

    public void OnPressPvplv()
    {
        // Clears only this page's flag, so if the rank page is still open the friend prompt waits
        // for OnPressRank.
        _hasPVPLevelUp = false;
        _pvplevelPage.SetActive(false);
        if (_hasPVPLevelUp || _hasRandUp) { 
            
        } else {
            ShowFriends();
        }
    }

    public void OnPressRank() {
        // Same as OnPressPvplv, for the rank page: the prompt appears only when the PVP level page
        // is also closed.
        _hasRandUp = false;
        _rankPage.SetActive(false);
        if (_hasPVPLevelUp || _hasRandUp) {

        } else {
            ShowFriends();
        }

    }

    public void BackToPvpScore(){
		_pvpScorePage.SetActive (true);
		_pvpDetailsPage.SetActive (false);
	}

    public void PlayWin() {
        LevelManager.Instance.PlayWinMusic();
    }

    public void PlayLose() {
        LevelManager.Instance.PlayFailedMusic();
    }

    /// <summary>
    /// Loads "UIScene" and passes "PKSelectPage" as the scene argument.
    /// </summary>
    public void OnPVPMatchClickOK() {
        PageManager.Instance.GoScene("UIScene", new object[] { "PKSelectPage" });
    }

    public void OnClickTaskReward() {
        PVEUIManager.Instance.GoMissionPage();
    }
}
