/*
 * Plays a one-time unlock of the GVE entry on the main page, then ends the tutorial. Start
 * registers the click and page-change handlers, then, in the GVE phase, builds hidden widgets and
 * runs Ready if MainPage is active; otherwise Ready waits until a page change returns to
 * GameMainPage. Ready shows the locked icon under the mask. After 1.5 s, UnlockGVE swaps in the
 * unlocked icon and plays unlock animation 2, and 2 s later Completed sets the phase to End.
 */
using Ixvovik;
using UnityEngine;


public class TutorialGVE : TutorialPhaseBase
{
    private GameObject _uiRoot;

    void Awake()
    {

    }

    public enum EventType
    {
        Tutorial_ClickGVE,
    }

    public override void Start(GameObject prefab, TutorialManager manager)
    {
        // These are registered before the phase check, so both handlers stay active in any phase
        // until OnDestroy removes them.
        EventDispatcher.RegEvent(EventType.Tutorial_ClickGVE.ToString(), OnClickGVE);
        EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePages);

        if (GlobalMiscData.TutorialPhase != TutorialPhase.GVE)
        {
            return;
        }

        _uiRoot = GameObject.Find("MainUIRoot");

        if (_uiRoot == null)
        {
            return;
        }

        CreateWidget();

        MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();

        if (mp == null || !mp.gameObject.activeInHierarchy)
        {
            return;
        }

        base.Start(prefab, manager);
        Ready ();
    }

    object[] OnChangePages(bool needCallBack, object[] options)
    {
        // _uiRoot is only set when Start reached CreateWidget, so outside the GVE phase this never
        // schedules Ready.
        if(_uiRoot != null && PageManager.Instance.GetCurPageName() == "GameMainPage")
            TimeoutFunction(0.05f, Ready);

        return null;
    }

	public override void OnDestroy ()
	{
        EventDispatcher.UnRegEvent(EventType.Tutorial_ClickGVE.ToString(), OnClickGVE);
        EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePages);
        base.OnDestroy ();
	}

    /// <summary>
    /// Stops any running MainPage unlock animation when the GVE entry is clicked; it does nothing
    /// before _uiRoot is set.
    /// </summary>
    object[] OnClickGVE(bool hasCallback, object[] options)
    {
        if (_uiRoot == null)
        {
            return null;
        }

        MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();

        if (mp != null)
        {
            mp.StopPlayUnlock();
        }

        return null;
    }


    void Ready()
    {
        // The key is GVE plus the user id, and a missing key reads as 0, so the unlock runs once
        // per user on this device and only once Booter.IsCoopUnlocked is true.
        int hasPlayed = PlayerPrefs.GetInt("GVE" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        if (Booter.IsCoopUnlocked && hasPlayed <= 0)
        {
            MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();
            mp.coopUnLockObj.gameObject.SetActive(false);
            mp.coopLockObj.gameObject.SetActive(true);
            PlayerPrefs.SetInt("GVE" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), 1);
            vz.Show();

            TimeoutFunction(1.5f, UnlockGVE);
        }
    }

    void UnlockGVE()
    {
        vz.Hide();
        MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();
        mp.coopUnLockObj.gameObject.SetActive(true);
        mp.coopLockObj.gameObject.SetActive(false);
        mp.PlayUnlock(2);

        // The animation gets 2 s before Completed stops it and sets the phase.
        TimeoutFunction(2, Completed);
    }

    void CreateWidget()
    {
        _uiRoot             = GameObject.Find("MainUIRoot");
        GameObject maskObj  = CreateMaskPanel(_uiRoot);
        vz           = maskObj.GetComponent<TutorialMaskPanel>();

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

    void Completed()
    {
        MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();

        if (mp != null)
        {
            mp.StopPlayUnlock();
        }

        GlobalMiscData.TutorialPhase = TutorialPhase.End;
    }
}
