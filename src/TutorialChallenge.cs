/*
 * Walks the player through entering a challenge battle, one screen at a time. Start runs only in
 * the Challenge phase with MainUIRoot present; it registers five handlers, and Ready builds hidden
 * widgets and opens the guide078 dialog. Each later step begins with an event whose handler clears
 * the mask, tip and arrow; after a 1.5 s TimeoutFunction the next step finds a page under the root
 * and points vz, wa and the pop tip at one of its buttons. The SelectAssist fire event hides
 * everything and sets the phase to PK_Wait.
 */
using Ixvovik;
using UnityEngine;

public class TutorialChallenge : TutorialPhaseBase
{
    private GameObject _uiRoot;

    public enum EventType
    {
        Tutorial_ClickChallenge,
        Tutorial_ClickChallengeBattle,
        Tutorial_ClickPrepareBattle,
        Tutorial_ClickSelectAssistFire,
    }

    public override void Start(GameObject prefab, TutorialManager manager)
    {
        // Any other phase returns before a handler is registered, so this phase ignores the five
        // events.
        if (GlobalMiscData.TutorialPhase != TutorialPhase.Challenge)
        {
            return;
        }

        _uiRoot = GameObject.Find("MainUIRoot");


        if (_uiRoot == null)
        {
            return;
        }

        RegEvent();

        base.Start(prefab, manager);

        Ready();
    }

    public override void OnDestroy()
    {
        UnRegEvent();
        base.OnDestroy();
    }

    void Ready()
    {
        CreateWidget();

        // vz is shown straight away; StepStartDialog hides it again when it runs one second later.
        TimeoutFunction(1.0f, StepStartDialog);

        vz.Show();
    }


    /// <summary>
    /// Builds the mask (vz), pop tip, arrow (wa) and dialog (vy) under MainUIRoot and hides each
    /// one, so nothing shows until a step asks for it. The pop tip sits 100 units below its
    /// parent's origin.
    /// </summary>
    void CreateWidget()
    {
        _uiRoot                    = GameObject.Find("MainUIRoot");
        GameObject maskObj         = CreateMaskPanel(_uiRoot);
        vz                         = maskObj.GetComponent<TutorialMaskPanel>();

        if (vz)
        {
            vz.Hide();
        }

        CreatePopTip(_uiRoot);

        if (_popTips)
        {
            _popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
            _popTips.Hide();
        }

        GameObject arrowObj = CreateArrow(_uiRoot);
        wa                  = arrowObj.GetComponent<TutorialUIArrow>();

        if (wa)
        {
            wa.Hide();
        }

        GameObject dialog = CreateTutorialDialog(_uiRoot, true);
        vy                = dialog.GetComponent<TutorialDialog>();

        if (vy)
        {
            vy.CloseDialog();
        }
    }

    void StepStartDialog()
    {
        // The same id names both the localized text and the clip passed to PlayAudioClip.
        string talkID = "guide078";
        vz.Hide();
        vy.Show(Localization.Instance.GetText(talkID), OnClickDialogContinue, null);
        PlayAudioClip(talkID, false);
    }

    void OnClickDialogContinue()
    {
        vy.CloseDialog();

        MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();
        vz.Show(mp.survival.transform);
        ShowArrawOnGameObject(Camera.main, mp.survival.gameObject);

        RectTransform challengeRectTrans = mp.survival.GetComponent<RectTransform>();
        Vector3 challengeScreenOrigin = GetTransformScreenOrigin(Camera.main, mp.survival.gameObject.transform, challengeRectTrans);

        // PlayerPrefs.GetInt returns 0 for a missing key, so unlock animation 0 plays only the
        // first time for each user id on this device. For id 1001 the key is Challenge1001, and it
        // is set to 1.
        int hasPlayed = PlayerPrefs.GetInt("Challenge" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());

        if (hasPlayed <= 0 && mp != null)
        {
            PlayerPrefs.SetInt("Challenge" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), 1);
            mp.PlayUnlock(0);
        }
    }

    void StepClickChallengeBtn()
    {
        ChallengeOverviewPage cop = _uiRoot.GetComponentInChildren<ChallengeOverviewPage>();
        vz.Show(cop.battleBtn.transform);
        ShowArrawOnGameObject(Camera.main, cop.battleBtn.gameObject);

        RectTransform battleRectTrans = cop.battleBtn.GetComponent<RectTransform>();
        Vector3 battleScreenOrigin = GetTransformScreenOrigin(Camera.main, cop.battleBtn.gameObject.transform, battleRectTrans);

        // The guide080 tip is anchored by its RightBottom pivot at the button's screen origin,
        // with size 350 by 100; the next two steps reuse this text and layout for their own
        // buttons.
        _popTips.Show(Camera.main, Localization.Instance.GetText("guide080"), TutorialPopTip.Pivot.RightBottom, battleScreenOrigin, 350, 100);
    }

    void StepClickChallengeBattleBtn()
    {
        PreparePage pp = _uiRoot.GetComponentInChildren<PreparePage>();
        vz.Show(pp.battleButton.transform);
        ShowArrawOnGameObject(Camera.main, pp.battleButton.gameObject);

        RectTransform battleRectTrans = pp.battleButton.GetComponent<RectTransform>();
        Vector3 battleScreenOrigin = GetTransformScreenOrigin(Camera.main, pp.battleButton.gameObject.transform, battleRectTrans);

        _popTips.Show(Camera.main, Localization.Instance.GetText("guide080"), TutorialPopTip.Pivot.RightBottom, battleScreenOrigin, 350, 100);
    }

    void StepClickPrepareBattleBtn()
    {
        SelectAssistPage sap = _uiRoot.GetComponentInChildren<SelectAssistPage>();
        vz.Show(sap.fireButton.transform);
        ShowArrawOnGameObject(Camera.main, sap.fireButton.gameObject);

        RectTransform battleRectTrans = sap.fireButton.GetComponent<RectTransform>();
        Vector3 battleScreenOrigin = GetTransformScreenOrigin(Camera.main, sap.fireButton.gameObject.transform, battleRectTrans);

        _popTips.Show(Camera.main, Localization.Instance.GetText("guide080"), TutorialPopTip.Pivot.RightBottom, battleScreenOrigin, 350, 100);
    }

    void Completed()
    {
        GlobalMiscData.TutorialPhase = TutorialPhase.PK_Wait;
    }

    void RegEvent()
    {
        EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
        EventDispatcher.RegEvent(EventType.Tutorial_ClickChallenge.ToString(), OnClickChallenge);
        EventDispatcher.RegEvent(EventType.Tutorial_ClickChallengeBattle.ToString(), OnClickChallengeBattle); 
        EventDispatcher.RegEvent(EventType.Tutorial_ClickPrepareBattle.ToString(), OnClickPreparePageBattle);
        EventDispatcher.RegEvent(EventType.Tutorial_ClickSelectAssistFire.ToString(), OnClickSelectAssistPageFire);
    }

    void UnRegEvent()
    {
        EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
        EventDispatcher.UnRegEvent(EventType.Tutorial_ClickChallenge.ToString(), OnClickChallenge);
        EventDispatcher.UnRegEvent(EventType.Tutorial_ClickChallengeBattle.ToString(), OnClickChallengeBattle);
        EventDispatcher.UnRegEvent(EventType.Tutorial_ClickPrepareBattle.ToString(), OnClickPreparePageBattle);
        EventDispatcher.UnRegEvent(EventType.Tutorial_ClickSelectAssistFire.ToString(), OnClickSelectAssistPageFire);
    }

    /// <summary>
    /// After a page change, if the mask is showing, any highlighted widget is put back and the mask
    /// moves to the end of its siblings, so it draws above the newly opened page.
    /// </summary>
    object[] OnChangePage(bool needCallBack, object[] options)
    {
        if (vz.gameObject.activeSelf)
        {
            vz.RestoreWidget();
            vz.transform.SetAsLastSibling();
        }
            
        return null;
    }

    /// <summary>
    /// Stops the survival unlock animation started in OnClickDialogContinue and hides the pointers.
    /// 1.5 s later StepClickChallengeBtn looks up ChallengeOverviewPage, which must by then exist
    /// under the root.
    /// </summary>
    object[] OnClickChallenge(bool hasCallback, object[] options)
    {
        vz.RestoreWidget();
        MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();

        if (mp != null)
        {
            mp.StopPlayUnlock();
        }

        _popTips.Hide();
        wa.Hide();
        TimeoutFunction(1.5f, StepClickChallengeBtn);
        return null;
    }

    /// <summary>
    /// The next two handlers follow the same pattern: PreparePage's battleButton is targeted after
    /// Tutorial_ClickChallengeBattle, and SelectAssistPage's fireButton after
    /// Tutorial_ClickPrepareBattle.
    /// </summary>
    object[] OnClickChallengeBattle(bool hasCallback, object[] options)
    {
        vz.RestoreWidget();

        _popTips.Hide();
        wa.Hide();
        TimeoutFunction(1.5f, StepClickChallengeBattleBtn);
        return null;
    }

    object[] OnClickPreparePageBattle(bool hasCallback, object[] options)
    {
        vz.RestoreWidget();

        _popTips.Hide();
        wa.Hide();
        TimeoutFunction(1.5f, StepClickPrepareBattleBtn);
        return null;
    }

    /// <summary>
    /// Last step: calls TalkingDataUtils.Tutorial_20, hides and restores the mask, hides the tip
    /// and arrow, and Completed moves the phase to PK_Wait.
    /// </summary>
    object[] OnClickSelectAssistPageFire(bool hasCallback, object[] options)
    {
        TalkingDataUtils.Tutorial_20();
        vz.Hide();
        vz.RestoreWidget();

        _popTips.Hide();
        wa.Hide();
        Completed();
        return null;
    }
}
