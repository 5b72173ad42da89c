/*
 * Drives a challenge result screen. Show fills the score, gold, stage, level and bless texts from
 * its arguments and from singleton managers, starts the exp bar at the old percentage and, one
 * second later, sets its final value. Update waits out an unscaled delay, then opens the info
 * panel, which creates up to eight hidden award icons under loots and turns them on one per
 * interval. After the last icon it may open a rate prompt and shows the bottom buttons. When the
 * level rose, each navigation button first opens the level-up popup and passes its scene change as
 * the callback.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Response;

public class ChallengeResult : MonoBehaviour
{
    /// <summary>
    /// Update counts this down in unscaled time, so it keeps running when Time.timeScale is zero.
    /// It is never reset, so if _info is hidden again later, ShowInfo runs on the next frame.
    /// </summary>
    private float _delayShowTime = 0.6f;
    /// <summary>
    /// Stays null until Show(int, int, int, List) runs. Each click handler checks for null and then
    /// navigates straight away.
    /// </summary>
    private LevelUpData _levelUpData;
    public Text _titleText;
    public GameObject _info;
    public GameObject _bottom;
    public Text _stageText;
    public Text _scoreText;
    public Text _levelText;

    public ProgressBar expBar;
    public Text _expText;
    public Text _goldText;
    public Text _chlgGold;
    public GameObject loots;
    public UnityEngine.UI.Button moreDrops;

    public GameObject blessObj;
    public Label blessTip;
    public Label blessNum;

    public UnityEngine.UI.Button btnDailyTaskReward;

    public void OnClickOK()
    {
        if (_levelUpData != null && _levelUpData.isLevelUp)
        {
            // The popup gets oldLevel + 1 as the new level whatever the real level is, and the
            // scene change runs only through the callback.
            HudManager.Instance.PopUserLevelUpView(_levelUpData.oldLevel, _levelUpData.oldLevel + 1, () =>
            {
                PageManager.Instance.GoScene("UIScene", "ChallengeOverviewPage");
            }, false);
        }
        else
        {
            PageManager.Instance.GoScene("UIScene", "ChallengeOverviewPage");
        }
    }

    public void OnClickAgain()
    {
        if (_levelUpData != null && _levelUpData.isLevelUp)
        {
            HudManager.Instance.PopUserLevelUpView(_levelUpData.oldLevel, _levelUpData.oldLevel + 1, () =>
            {
                PageManager.Instance.GoScene("UIScene", "WeaponReplace");
            }, false);
        }
        else
        {
            PageManager.Instance.GoScene("UIScene", "WeaponReplace");
        }
    }

    public void OnClickMoreDrops()
    {
        // Passing false to SetParent keeps the prefab's local layout under the PVE UI root instead
        // of its world position.
        GameObject page =  (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Pages/MoreDropsPage")) as GameObject;
        page.transform.SetParent(PVEUIManager.Instance.transform, false);
    }

    public void OnClickTaskReward()
    {
        if (_levelUpData != null && _levelUpData.isLevelUp)
        {
            HudManager.Instance.PopUserLevelUpView(_levelUpData.oldLevel, _levelUpData.oldLevel + 1, () =>
            {
                PVEUIManager.Instance.GoMissionPage();
            }, false);
        }
        else
        {
            PVEUIManager.Instance.GoMissionPage();
        }
    }
       

    private string GetLevelText(int level)
    {
        return string.Format("LV . {0}", level); ;
    }

    /// <summary>
    /// 奖励展示间隔
    /// </summary>
    private float _awardDely = 0.1f;
    /// <summary>
    /// 是否开始放奖励
    /// </summary>
    private bool _showAward;
    /// <summary>
    /// 奖励展示时间计数器
    /// </summary>
    private float _awardShowCounter;
    /// <summary>
    /// 奖励多少个
    /// </summary>
    private int _previewAwardCount;
    /// <summary>
    /// 当前展示到哪个奖励
    /// </summary>
    private int _previewAwardIndex;
    private int _score = 0;


    // Update is called once per frame
    void Update()
    {
        // The countdown runs only while the info panel is inactive, so ShowInfo is reached once
        // per activation of _info.
        if(!_info.activeSelf)
        {
            _delayShowTime -= Time.unscaledDeltaTime;
            if(_delayShowTime<=0)
            {
                ShowInfo();
            }
        }

        if (_showAward)
        {
            // Each time the counter passes _awardDely, the child of loots at the running index is
            // turned on. This relies on loots having no children before ShowAwards added its
            // icons. Example: five icons at 0.1 s intervals are all visible after about 0.5 s.
            if (_previewAwardCount > 0 && _previewAwardIndex < _previewAwardCount)
            {
                _awardShowCounter += Time.unscaledDeltaTime;
                if (_awardShowCounter >= _awardDely)
                {
                    loots.transform.GetChild(_previewAwardIndex).gameObject.SetActive(true);
                    _previewAwardIndex++;
                    _awardShowCounter = 0f;
                }
            }
            else
            {
                // This branch runs once, after the last icon or at once when there are no awards,
                // because _showAward is cleared here.
                if (RateUtil.CheckNeedShowRateInChallenge(ChallengeManager.Instance.TotalStage, _score))
                {
                    RateUtil.ShowRateView(RateUtil.RateType.CHALLENGE);
                }
                _showAward = false;
                _bottom.SetActive(true);
            }
        }
    }

    void UpdateProgress()
    {
        expBar.SetProgress(_levelUpData.newExpPercent);
    }

    public void Show(int score, int gold, int chlgGold, List<List<SrvAward>> allAwards)
    {
        // Reaching the achievement report needs a score strictly above the stored best.
        if (score > ChallengeDataManager.Instance.maxScore)
            PlatformUtilsManager.UpdateAchievement(AchievementType.ACHIEVEMENT_SCORE, score);
        _score = score;
        PVELevelManager.Instance.PlayScore();
        _levelUpData = new LevelUpData();
        _levelUpData.oldLevel = ChallengeDataManager.Instance.oldLevel;
        _levelUpData.oldExpPercent = ChallengeDataManager.Instance.oldExpPercent;
        _levelUpData.isLevelUp = UserRoleManager.Instance.userRoleInfo.srvData.lv > _levelUpData.oldLevel;
        int level = UserRoleManager.Instance.userRoleInfo.srvData.lv;
        int nextLevelExp = UserRoleInfo.GetNeedExpByLv(level + 1);
        int curLevelExp = UserRoleManager.Instance.userRoleInfo.srvData.exp;
        // The whole part counts the levels gained and the fraction is progress into the current
        // level. Example: old level 5, now level 6 with 30 exp and 120 returned for level 7, gives
        // 1 + 30/120 = 1.25.
        float progress = level - _levelUpData.oldLevel + (float)curLevelExp / nextLevelExp;
        _levelUpData.newExpPercent = progress;

      
        // The text is the exp factor times 60, rounded half up by adding 0.5 before the int cast.
        // Example: a factor of 1.25 gives 75.5, which becomes 75.
        _expText.text = ((int)(PVEGameManager.Instance.expFactorOfBuff * 60.0f + 0.5f)).ToString();
        moreDrops.gameObject.SetActive(false);

        _levelText.text = Localization.Instance.GetText("info004") + " " + _levelUpData.oldLevel;
   
        // The bar starts at the old value. The Invoke below sets the target one second later and
        // counts in scaled time, so it waits while Time.timeScale is zero.
        expBar.SetInitProgress(_levelUpData.oldExpPercent);

        _goldText.text = gold.ToString();
        _chlgGold.text = chlgGold.ToString();
        _stageText.text = ChallengeManager.Instance.TotalStage.ToString();
        _scoreText.text = score.ToString();

        bool isHasDailyTaskReward = SystemTaskManager.Instance.CheckHasCompleteDailyTask(TaskSeriesType.challenge);
        btnDailyTaskReward.gameObject.SetActive(isHasDailyTaskReward);
        ShowBlessInfo();
        Show();

        Invoke("UpdateProgress", 1);
    }

    private void ShowBlessInfo()
    {
        if (blessObj != null)
        {
            // The factor is turned into a rounded percentage above 1.0. Example: 1.15 gives 15.5,
            // which becomes 15. When both are positive only the score bonus is shown.
            int scorePercent = (int)((PVEGameManager.Instance.scoreFactorOfBuff - 1) * 100.0f + 0.5f);
            int expPercent = (int)((PVEGameManager.Instance.expFactorOfBuff - 1) * 100.0f + 0.5f);

            if (scorePercent > 0)
            {
                blessObj.SetActive(true);
                blessTip.Text = Localization.Instance.GetText("bless016");
                blessNum.Text = scorePercent + "%";
            }
            else if (expPercent > 0)
            {
                blessObj.SetActive(true);
                blessTip.Text = Localization.Instance.GetText("bless015");
                blessNum.Text = expPercent + "%";
            }
            else
            {
                blessObj.SetActive(false);
            }
        }
    }

    private void ShowChallengeSurpassPage()
    {
        int selfIndex = 0;
        int downLimitScore = 0;
        int curScore = ChallengeBattleDataManager.Instance.TotalScore;
        // On a true result the surpass page opens. Otherwise the challenge rank score is sent
        // directly. The out values are not used.
        if (RankManager.Instance.GetChallengeSurpassIndex(curScore, out selfIndex, out downLimitScore))
        {
            PVEUIManager.Instance.ShowChallengeSurpassPage();
        }
        else
        {
            RankManager.Instance.ChangeUserScore(RankListMode.challenge, ChallengeBattleDataManager.Instance.TotalScore);
        }
    }

    void ShowInfo()
    {
        _titleText.gameObject.SetActive(true);
        _info.SetActive(true);
        ShowAwards();
    }

    public void ShowAwards()
    {
        List<List<SrvAward>> chlgAwards = ChallengeManager.Instance.AllAwards;
        int awardItemCount = 0;

        // Groups are read from last to first and items within a group from first to last, stopping
        // at eight icons. Example: groups of 3, 4 and 5 take all 5 from the last group, 3 from the
        // middle group and none from the first.
        for (int i = chlgAwards.Count - 1; i >= 0; --i)
        {
            if (awardItemCount >= 8)
                break;

            for (int j = 0; j < chlgAwards[i].Count; ++j)
            {
                if (awardItemCount >= 8)
                    break;

                var item = CreatePropIcon(chlgAwards[i][j].id, chlgAwards[i][j].count);
                // Icons are added hidden so that Update can reveal them in order.
                item.transform.localScale = Vector3.zero;
                item.transform.SetParent(loots.transform, false);
                item.SetActive(false);
                awardItemCount++;
            }
        }

        // Exactly eight awards also shows the more-drops button, because the check cannot tell
        // eight from more.
        if (awardItemCount >= 8)
            moreDrops.gameObject.SetActive(true);
        _previewAwardCount = Mathf.Clamp(awardItemCount, 0, 8);

        _showAward = true;
    }

    private GameObject CreatePropIcon(int id, int count)
    {
        UnityEngine.Object prefabRes = Resources.Load("Prefabs/UI/NewWidget/GetAward");
        GameObject item = GameObject.Instantiate(prefabRes, Vector3.zero, Quaternion.identity) as GameObject;
        AwardWidget_Touchable widgetScript = item.GetComponent<AwardWidget_Touchable>();
        widgetScript.Init(new object[] { id, count });
        return item;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // The bar animates to the target that UpdateProgress sets later. When it fires Full,
        // LevelUpText reads _levelUpData, so this overload needs the data that Show(int, int, int,
        // List) sets before it calls here.
        expBar.IsNeedAnimation = true;
        expBar.ProgressSpeed = 2.0f;
        expBar.Full = LevelUpText;
    }
    private void LevelUpText()
    {
        _levelText.text = GetLevelText(_levelUpData.oldLevel + 1);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
