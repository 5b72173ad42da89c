/*
 * Drives the battle HUD as a scene singleton: gameplay code calls its methods, and each call is
 * forwarded to the control panel, the hit and HP indicator, the crosshair manager or the PVP info
 * panel. Awake builds result pages from Resources prefabs under this canvas and picks the set by
 * game mode, so a Show method for a page not built in the current mode reaches a null field. Start
 * binds the canvas to the UI camera. Each navigation method leaves the battle for a UI scene, but
 * first passes through CheckTutorialPhase, which can send the player to the main page instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using Response;

public class PVEUIManager : MonoBehaviour
{
    public GameObject ChapterTitle;
    public Text ChapterNum;
    public Label ChapterName;
    public Label Tutorialtalk;
    
    public int battleTotalDuration = 300;
    public BattleControl control;
    public BattleIndicator indicator;
    public CrosshairManager crosshairMng;
    public ChallengeControl challengeControl;
    public GvEUIControl gveUIControl;
    public GVEBattle gveBattle;

    private PausePage pausePage;
    private WinPage winPage;
    private ProloguePage winProlPage;
    private LosePage losePage;
    private LevelUpPage levelUpPage;
    private RevivalPage revivalPage;

    /// <summary>
    /// Set only by EnableGVEMode. HideBattleControl always turns the GvE panel off, and
    /// ShowBattleControl turns it back on only while this is true.
    /// </summary>
    private bool gveEnable = false;

    public PVPBattleInfo _pvpBattleInfo;
    public PVPResult _pvpResult;

    public GameObject StoryFrame;
    public Label StoryText;

	private GameObject FirstSubWeapon;
    private static PVEUIManager _instance;

    /// <summary>
    /// Starts true and is cleared in Awake only for a single-player level that has not been won
    /// yet. CheckTutorialPhase reads it to send a first-time player of the listed levels back to
    /// the main page.
    /// </summary>
    protected bool _hasPlayed = true;

    public static PVEUIManager Instance
    {
        get { return PVEUIManager._instance; }
    }
    /// <summary>
    /// Stops the UI background music and registers the singleton, then builds the chapter title and
    /// the pages for the current mode. Control and indicator are initialised here so that gameplay
    /// calls arriving later find them ready.
    /// </summary>
    void Awake()
    {
        UIAudioManager.Instance.StopBgMusic();
        if (null == PVEUIManager._instance)
            PVEUIManager._instance = this;
        else
            Destroy(this);

        CreateChapterTitle();

        control.Init();
        indicator.Init();

        // The pause page is created in every mode. A mode that is neither a challenge game nor
        // single PVE gets no win, lose, revival or challenge pages.
        CreatePausePage();
        //==========页面==========
        if (GlobalMiscData.Instance.isChallengeGame())
        {
            CreateChallengeResult();
            CreateChallengeStageResult();
            CreateChallengeAwardStageResult();
            CreateChallengeSurpassPage();
            CreateRevivalPage();
        }
        else if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
        {
            CreateWinPage();
            CreateLosePage();
            // A level that has not been won counts as not yet played, which lets
            // CheckTutorialPhase redirect navigation away from it.
            if (!StageManager.Instance.IsStageLevelWin(SectionManager.Instance.CurLevelId))
                _hasPlayed = false;
        }

        // The GvE panel starts hidden. It is turned back on by ShowGveResult, or by
        // ShowBattleControl once GvE mode is enabled.
        gveBattle.gameObject.SetActive(false);
        gveBattle.stageTip.SetActive(false);

        _pvpBattleInfo.Init();
    }

    // Use this for initialization
    void Start()
    {
        // The canvas is switched to camera space here, so the HUD is drawn by the UI camera held
        // by PVECameraController.
        Canvas canvas = GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = PVECameraController.Instance.UICamera;

        _pvpResult.Init();

        // In the third tutorial scene the talk label is moved to the last sibling so it draws over
        // the other HUD elements. Three text keys are then shown two seconds apart.
        if (Application.loadedLevelName == GameRoot.TUTORIAL_03)
        {
            Tutorialtalk.gameObject.transform.SetAsLastSibling();
            string[] str = {"miaolu2","miaolu3","miaolu4"};
            showTalkFrame(str, 2f);
        }
    }

    /// <summary>
    /// The title is filled in only in two cases. For the first level of a chapter in single PVE,
    /// the chapter name is read from the Chapter table by id and localised; chapter 3, for example,
    /// shows "—— 3 ——". For the second tutorial scene, a fixed number and name are used. In every
    /// other case the title object is hidden.
    /// </summary>
    void CreateChapterTitle()
    {
        if (SectionManager.Instance.CurLevelIndex == 1 && GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
        {
            ChapterNum.text = "—— " + SectionManager.Instance.CurChapterId.ToString() + " ——";
            Chapter chapter = DAO<Chapter>.GetInfoWithCondition("Chapter", "id", SectionManager.Instance.CurChapterId);
            ChapterName.Text = Localization.Instance.GetText(chapter.name);
        }
        else if (Application.loadedLevelName == GameRoot.TUTORIAL_02)
        {
            ChapterNum.text = "—— 0 ——";
            ChapterName.Text = Localization.Instance.GetText("ach020");
        }
        else
        {
            ChapterTitle.SetActive(false);
        }
    }

    public void OnPlayerStateChange(AI_STATE state)
    {
        control.OnPlayerStateChange(state);
    }

    /// <summary>
    /// The crosshair is rebuilt for whatever is in hand: a WeaponChangeState of 2 picks the sub
    /// crosshair of the first weapon skill, and any other value picks the reloaded weapon's
    /// crosshair. With no local player it returns right after hiding the reload indicator, so the
    /// control panel is not told about the reload.
    /// </summary>
    public void OnCurrentWeaponReloadOver(HWeapon weapon, bool isPlayerNotStd)
    {
        crosshairMng.HideReloadIndicator();

        ActionController actionController = ActorManager.Instance.LocalPlayer;

        if(actionController == null)
        {
            return;
        }
		
       
        AIPlayerBase playerAgent = actionController._aiAgent as AIPlayerBase;

        int state = playerAgent._weaponManager.WeaponChangeState;
        if(state == 2)
        {
            HSkillRoutine subWeapon = playerAgent._weaponManager.weaponSkills[0];
            crosshairMng.ChangeWeaponSubCrosshair(subWeapon._type, isPlayerNotStd);
        }
        else
        {
            crosshairMng.ChangeWeaponCrosshair(weapon, isPlayerNotStd);
        }

        control.OnReloadOver(weapon);
    }

    public void ShowDamageText(int damage, Vector3 position, BodyType type = BodyType.Chest, bool isCrit = false)
    {
        indicator.ShowHitDamage(damage, position, type, isCrit);
    }

    public void OnPlayerHpChange(float curHp, int totalHp, int deltaHp)
    {
        indicator.OnPlayerHpChange(curHp, totalHp, deltaHp);
    }

    public void OnPlayerSpChange(float curSp)
    {
        indicator.OnPlayerSpChange(curSp);
    }

    public void OnTeamMemHpChange(int instanceId, float newPercent)
    {
        indicator.OnTeamMemHpChange(instanceId, newPercent);
    }

    public void OnTeamMemBeKill(int instanceId)
    {
        indicator.OnTeamMemBeKill(instanceId);
    }

    public void OnSBDead(Int32 killerID, Int32 deadID, Int32 weaponID, bool isRevenge)
    {
        _pvpBattleInfo.OnSBDead(killerID, deadID, weaponID, isRevenge);
    }

    public void OnPlayerReborn()
    {
        _pvpBattleInfo.OnPlayerReborn();
    }
	
	public void ShowItemWarning(bool leftWarning, bool rightWarning)
    {
        _pvpBattleInfo.ShowItemWarning(leftWarning, rightWarning);
    }

    public void OnPVPStart()
    {
        _pvpBattleInfo.OnPVPStart();
    }

    /// <summary>
    /// The pause page is closed through its continue handler before the result panel takes over.
    /// </summary>
    public void OnPVPEnd()
    {
        _pvpBattleInfo.OnPVPEnd();
        ClosePause();
        _pvpResult.OnPVPOver();
    }

    /// <summary>
    /// Besides updating the hit indicator, this broadcasts the Player_Get_Hurt tutorial event, with
    /// the attacker and the player as arguments.
    /// </summary>
    public void OnPlayerBeHit(Pawn ac, ActionController player)
    {
        indicator.OnPlayerBeHit(ac, player);
        EventDispatcher.SendEvent(TutorialEventType.Player_Get_Hurt.ToString(), ac, player);
    }

    public void OnFireAmmo(int cur, int total)
    {
        control.OnFireAmmo(cur, total);
        crosshairMng.OnFireAmmo();
    }

    public void OnMoveToBunker(Bunker bunker)
    {
        control.OnMoveToBunker(bunker);
    }

    /// <summary>
    /// Every Create method follows one pattern. It instantiates the prefab loaded from Resources,
    /// keeps its page component, and parents it under this canvas with worldPositionStays false so
    /// its local layout values are kept. It then deactivates the page until it is shown.
    /// </summary>
    void CreatePausePage()
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Pages/PausePage")) as GameObject;
        pausePage = obj.GetComponent<PausePage>();
        obj.transform.SetParent(this.transform, false);
        obj.SetActive(false);
    }

    void CreateRevivalPage()
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Pages/RevivalPage")) as GameObject;
        revivalPage = obj.GetComponent<RevivalPage>();
        obj.transform.SetParent(this.transform, false);
        obj.SetActive(false);
    }
    
    /// <summary>
    /// In the first tutorial scene the prologue award page is built instead of WinPage and is left
    /// active. In that case winPage stays null, and ShowWin uses only winPage.
    /// </summary>
    public void CreateWinPage()
    {
        if (Application.loadedLevelName == GameRoot.TUTORIAL_01)
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/NewPage/PrologueAward")) as GameObject;
            winProlPage = obj.GetComponent<ProloguePage>();
            obj.transform.SetParent(this.transform, false);
        }
        else
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/NewPage/WinPage")) as GameObject;
            winPage = obj.GetComponent<WinPage>();
            obj.transform.SetParent(this.transform, false);
            obj.SetActive(false);
        }
    }

    void CreateLosePage()
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/NewPage/LosePage")) as GameObject;
        losePage = obj.GetComponent<LosePage>();
        obj.transform.SetParent(this.transform, false);
        obj.SetActive(false);
    }

    //======挑战玩法======
    private ChallengeResult _challengeResult = null;
    /// <summary>
    /// These stay null outside challenge games, because only the challenge branch of Awake creates
    /// them.
    /// </summary>
    private ChallengeStageResult _challengeStageResult = null;
    private ChallengeAwardResult _challengeAwardResult = null;
    private ChallengeSurpassPage _challengeSurpassPage = null;

    void CreateChallengeResult()
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Pages/challengeResult")) as GameObject;
        _challengeResult = obj.GetComponent<ChallengeResult>();
        _challengeResult.transform.SetParent(this.transform, false);
        _challengeResult.gameObject.SetActive(false);
    }

    void CreateChallengeSurpassPage()
    {
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/PopPages/ChallengeSurpassPopPage")) as GameObject;
        _challengeSurpassPage = obj.GetComponent<ChallengeSurpassPage>();
        _challengeSurpassPage.transform.SetParent(this.transform, false);
        _challengeSurpassPage.gameObject.SetActive(false);
    }

    void CreateChallengeStageResult()
    {
        _challengeStageResult = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Pages/ChallengeStageResult")) as GameObject).GetComponent<ChallengeStageResult>();
        _challengeStageResult.transform.SetParent(this.transform, false);
        _challengeStageResult.gameObject.SetActive(false);
    }

    void CreateChallengeAwardStageResult()
    {
        _challengeAwardResult = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Pages/ChallengeAwardResult")) as GameObject).GetComponent<ChallengeAwardResult>();
        _challengeAwardResult.transform.SetParent(this.transform, false);
        _challengeAwardResult.gameObject.SetActive(false);
    }

    public void ShowChallengeAwardStageResult()
    {
        _challengeAwardResult.Show();
    }

    /// <summary>
    /// Each challenge award for the given level index becomes a PVELevelManager.SrvAward with the
    /// same id and count, and with level and star fixed at 1; two awards, for example, become a
    /// two-entry array in the same order. A null award list passes null to the page. The stage
    /// figures are the current values in ChallengeBattleDataManager.
    /// </summary>
    public void ShowChallengeStageResult(int awardIndex)
    {
        List<SrvAward> awards = ChallengeManager.Instance.GetAwardsByLevelIndex(awardIndex);
        PVELevelManager.SrvAward[] pveAwards = null;
        if (awards != null)
        {
            pveAwards = new PVELevelManager.SrvAward[awards.Count];
            for (int i = 0; i < awards.Count; i++)
            {
                PVELevelManager.SrvAward award = new PVELevelManager.SrvAward();
                award.id = awards[i].id;
                award.count = awards[i].count;
                award.level = 1;
                award.star = 1;
                pveAwards[i] = award;
            }
        }
        ChallengeBattleDataManager dataManager = ChallengeBattleDataManager.Instance;
        _challengeStageResult.Show(ChallengeManager.Instance.TotalNormalStage, dataManager.StageScore, dataManager.CurHeadCount, dataManager.CurComboCount, dataManager.StageHeadShotScore, dataManager.StageComboScore, pveAwards);
    }

    public void ShowChallengeResult(int score, int gold, int chlgGold, List<List<SrvAward>> awards)
    {
        _challengeResult.Show(score, gold, chlgGold, awards);
    }

    public void ShowChallengeSurpassPage() 
    {
        _challengeSurpassPage.Show();
    }

    public void RefreshCrosshair(float currAccuracy)
    {
        this.crosshairMng.DrawCrosshair(currAccuracy);
    }

    /// <summary>
    /// The crosshair is chosen from the player's stance. Standing, or having stood, shows the
    /// item-use crosshair: sniper aim for a sniper master weapon and the default one otherwise. Any
    /// other stance only re-enables the default crossfire.
    /// </summary>
    public void ShowCrossHair()
    {
        AIPlayerBase aiPlayer = ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase;
        bool isSniperGun = aiPlayer._weaponManager.MasterWeapon.IsSnipeGun();
        if (aiPlayer.IsStand() || aiPlayer.IsStanded())
        {
            this.crosshairMng.ShowUseItemCrosshair(isSniperGun ? CrosshairType.SnipeAim : CrosshairType.Default);
        }
        else
        {
            this.crosshairMng.SetDefaultCrossfireEnable(true);
        }
    }

    public void ShowCoolDown(int skillId, float cd)
    {
        control.ShowCoolDownBySkillId(skillId, cd);
    }

    /// <summary>
    /// Item counts go to both the control panel and PVEGameManager, so the HUD and the game's skill
    /// state start from the same list. UpdateItems keeps the two in step the same way.
    /// </summary>
    public void InitItems(List<EquipSkill> skills)
    {
        control.InitItemCount(skills);
        PVEGameManager.Instance.InitSkills(skills);
    }

    public void UpdateItems(EquipSkill skill, ItemOpType type)
    {
        control.UpdateItemCount(skill, type);
        PVEGameManager.Instance.UpdateSkill(skill);
    }

    public void InitWeapons(HWeapon weapon, HSkillRoutine weaponSKili)
    {
        control.InitWeapons(weapon, weaponSKili);
    }

    public void ShowUseLimit(float limitTime)
    {
        crosshairMng.ShowCoolDown(limitTime);
    }

    public void HideUseLimit()
    {
        crosshairMng.StopCoolDown();
    }

    /// <summary>
    /// Disabling the Canvas hides the HUD without deactivating its objects, so scripts and
    /// coroutines on them keep running. Show re-enables it.
    /// </summary>
    public void Hide()
    {
        this.GetComponent<Canvas>().enabled = false;
    }

    /// <summary>
    /// Turns off the controls, indicators, crosshair and GvE panel but leaves the canvas on, so
    /// result and revival pages parented here can still be seen.
    /// </summary>
    public void HideBattleControl()
    {
        control.gameObject.SetActive(false);
        indicator.HideAll();

        crosshairMng.gameObject.SetActive(false);
        gveBattle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fire is released before the panel is deactivated, so a held fire input does not stay pressed
    /// while the panel is hidden.
    /// </summary>
    public void HideAttackControl(bool toHide)
    {
        if (toHide)
        {
            control.OnFireBtnRelease(null);
            control.gameObject.SetActive(false);
        }
        else
        {
            control.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Re-enables the canvas and the parts that HideBattleControl turned off. It then refreshes the
    /// ammo display from the local player's master weapon, which requires a local player to exist.
    /// </summary>
    public void ShowBattleControl()
    {
        Show();
        control.gameObject.SetActive(true);
        crosshairMng.gameObject.SetActive(true);
        indicator.Show();
        RefreshAmmo();

        if (gveEnable)
            gveBattle.gameObject.SetActive(true);
    }

    public void Show()
    {
        if (!this.GetComponent<Canvas>().enabled)
        {
            this.GetComponent<Canvas>().enabled = true;
        }
    }

    /// <summary>
    /// The battle HUD is hidden first, and the revival page receives the callback. This method does
    /// not restore the HUD.
    /// </summary>
    public void ShowRevival(Action callback)
    {
        HideBattleControl();
        revivalPage.Show(callback);
    }

    /// <summary>
    /// Activates and fills the win page, then reports level completion to kochavaManager. The user
    /// id, the current stage id and the user level are passed as strings.
    /// </summary>
    public void ShowWin(LevelUpData levelUpData, PVELevelManager.SrvAward[] awards, int score)
    {
        winPage.gameObject.SetActive(true);
        winPage.Show(levelUpData, awards, score);
        kochavaManager.Instance.KochavaUseLevelComplete(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), SectionManager.Instance.CurStage.id.ToString(), UserRoleManager.Instance.userRoleInfo.srvData.lv.ToString());
    }

    public void ShowFailed(string reason)
    {
        losePage.Show(reason);
    }

    /// <summary>
    /// Returns true only when the current level is one of the two listed level ids, its paired
    /// level has not been played, and this level had not been won when the battle started. In that
    /// case it has already loaded GameMainPage, and the caller skips its own navigation.
    /// </summary>
    private bool CheckTutorialPhase()
    {
        TutorialPhase saveInfoPhase = GlobalMiscData.TutorialPhase;
        if ((!StageManager.Instance.IsStageLevelPlayed(11020) && SectionManager.Instance.CurLevelId == 11010)
            || (!StageManager.Instance.IsStageLevelPlayed(11060) && SectionManager.Instance.CurLevelId == 11050))
        {
            if(!_hasPlayed)
            {
                PageManager.Instance.GoScene("UIScene", "GameMainPage");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each navigation method from here on loads UIScene with a named page and optional arguments,
    /// unless CheckTutorialPhase has already redirected the player.
    /// </summary>
    public void RestartGame()
    {
        if(!CheckTutorialPhase())
            PageManager.Instance.GoScene("UIScene", "WeaponReplace");
    }

    public void GoSelectLevelPage()
    {
        if (!CheckTutorialPhase())
            PageManager.Instance.GoScene("UIScene", "SurvivalModePage");
    }

    /// <summary>
    /// Passes the chapter, chapter type, level index and level type of the current level to the
    /// WeaponReplace page.
    /// </summary>
    public void GoPreparePage()
    {
        if (!CheckTutorialPhase())
        {
            StageSelect stage = SectionManager.Instance.GetStageSelect();
            PageManager.Instance.GoScene("UIScene", "WeaponReplace", stage);
        }
    }

    public void GoWeaponInfoPage()
    {
        if (!CheckTutorialPhase())
            PageManager.Instance.GoScene("UIScene", "WeaponInfoPage", UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon().props.id, false);
    }

    public void GoCommandoPage()
    {
        if (!CheckTutorialPhase())
            PageManager.Instance.GoScene("UIScene", "TeamPage", TeamMemberType.Player);
    }

    public void GoStoragePage()
    {
        if (!CheckTutorialPhase())
            PageManager.Instance.GoScene("UIScene", "StorePage", StoragePage.SubPageType.Weapon, 1);
    }

    public void GoMissionPage()
    {
        if (!CheckTutorialPhase())
            PageManager.Instance.GoScene("UIScene", "MissionPage");
    }

    /// <summary>
    /// Moving the page to the last sibling draws it above the result pages that Awake created after
    /// it.
    /// </summary>
    public void ShowPause()
    {
        pausePage.Show();
        pausePage.transform.SetAsLastSibling();
    }
    public void ClosePause()
    {
        pausePage.OnClickContinue();
    }

    /// <summary>
    /// Truncates to whole seconds and prints minutes and seconds with at least two digits each, so
    /// 125.7 gives "02:05". Minutes above 99 print with more digits.
    /// </summary>
    public void SetTimeText(float remainTime)
    {
        int timeInt = (int)remainTime;
        indicator.timmer.text = string.Format("{0:d2}:{1:d2}", timeInt / 60, timeInt % 60);
    }

    public void ReleaseFireButton() 
    {
        control.OnFireBtnRelease(null);
    }

    public void ClearComboInfo()
    {
        indicator.ClearTmpText();
        indicator.comboManager.ClearComboInfo();
    }

    /// <summary>
    /// Sends the master weapon's current ammo and its _ammoPerCharge through OnFireAmmo. That path
    /// also notifies the crosshair manager.
    /// </summary>
    public void RefreshAmmo()
    {
        HWeapon mainWeapon = ActorManager.Instance.LocalPlayer.AIAgent._weaponManager.MasterWeapon;
        Instance.OnFireAmmo(mainWeapon.CurrAmmo, mainWeapon._ammoPerCharge);
    }

    public void OnDestroy()
    {
        // A duplicate removed in Awake leaves the first instance in place.
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Award mode disables weapon switching and shows the coin collector. Calling this with false
    /// reverses both.
    /// </summary>
    public void EnableAwardMode(bool isAward)
    {
        control.EnableSwitchWeapon(!isAward);
        indicator.EnableCoinCollecter(isAward);
    }

    public void EnableGVEMode()
    {
        gveEnable = true;
    }

    public void PickSkillItemDroped(int skillId, Vector3 pos, int count = 1)
    {
        control.PickSkillItem(skillId, pos, count);
    }

    //GvE
    public void ShowGveResult(bool isWin)
    {
        HideBattleControl();

        gveBattle.gameObject.SetActive(true);
        gveBattle.ShowResult(isWin);
    }

    /// <summary>
    /// Also hides the pause button in the top bar, so the pause page cannot be opened from there
    /// during GvE.
    /// </summary>
    public void InitGveMode(GVEPlayer[] members)
    {
        gveBattle.InitMembers(members);
        control.top.btn_Pause.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// A request made here while the frame is already active is dropped. The coroutine hides the
    /// frame after the last entry.
    /// </summary>
    public void showStoryFrame(string[] content, float talktime) {
        if(!StoryFrame.activeSelf) {
            StoryFrame.SetActive(true);
            StartCoroutine(StoryContent(content, talktime));
        }
    }
    
    /// <summary>
    /// Shows each key for talktime seconds, so n entries take n × talktime seconds. An empty array
    /// hides the frame at once, because the first step of the coroutine runs inside StartCoroutine.
    /// </summary>
    public IEnumerator StoryContent(string[] content, float talktime) {
        for(int i=0; i<content.Length; i++) {
            StoryText.Key = content[i];
            Log.D(Log.Color.red, StoryText.Text);
            yield return new WaitForSeconds(talktime);
        }
        StoryFrame.SetActive(false);
    }
	
	public void NPCSay(){
		
	}
	
	/// <summary>
	/// Works like showStoryFrame, but the sequence ends with the talk label's fade-out instead of
	/// an immediate hide.
	/// </summary>
	public void showTalkFrame(string[] content, float talktime) {
        if(!Tutorialtalk.gameObject.activeSelf) {
            Tutorialtalk.gameObject.SetActive(true);
            StartCoroutine(TalkFrame(content, talktime));
        }
    }
    
    private IEnumerator TalkFrame(string[] content, float talktime) {
        for(int i=0; i<content.Length; i++) {
            Tutorialtalk.Key = content[i];
            yield return new WaitForSeconds(talktime);
        }
        TalkFrameFadeOut();
    }
	
	 /// <summary>
	 /// Enables the Animator and plays the TalkFrame state only if the Animator was disabled. Three
	 /// seconds later, Invoke deactivates the label by calling TextFadeOut by its name, so renaming
	 /// that method means changing the string too. With three keys at two seconds each, for
	 /// example, the label disappears 9 seconds after it first appears.
	 /// </summary>
	 private void TalkFrameFadeOut() {
        Animator animator = null;
        animator = Tutorialtalk.gameObject.GetComponent<Animator>();
        if(!animator.enabled) {
            animator.enabled = true;
            animator.Play("TalkFrame");
        }
        Invoke("TextFadeOut",3);
    }
	
	private void TextFadeOut()
	{
		 Tutorialtalk.gameObject.SetActive(false);
	}
}
