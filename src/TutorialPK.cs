/*
 * Guides the player through two clicks, first the PvP button and then the 1v1 auto-match button,
 * using a mask and an arrow under MainUIRoot. Start does nothing unless the global phase is PK.
 * Otherwise it registers the two click events and the page-change event, then shows the first step
 * after 1 s. Each click hides the current hint, and the auto-match click moves the phase to
 * Hard_Wait.
 */
using Ixvovik;
using UnityEngine;

/// <summary>
/// The PVP tutorial on the main page: the PvP button is unlocked and pointed at, then the 1v1
/// auto-match button of the PK page; starting a match ends the phase.
/// </summary>
public class TutorialPK : TutorialPhaseBase
{
	public enum EventType
	{
		Tutorial_ClickPvP,
		Tutorial_ClickAutoMatch1v1,
	}

	private GameObject _uiRoot;

	public override void Start(GameObject prefab, TutorialManager manager)
	{
		// Returns before registering anything, so in other phases no handler or widget exists.
		if (GlobalMiscData.TutorialPhase != TutorialPhase.PK)
		{
			return;
		}
		_uiRoot = GameObject.Find("MainUIRoot");
		if (_uiRoot == null)
		{
			return;
		}
		EventDispatcher.RegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.RegEvent(EventType.Tutorial_ClickPvP.ToString(), OnClickPvP);
		EventDispatcher.RegEvent(EventType.Tutorial_ClickAutoMatch1v1.ToString(), OnClickAutoMatch);
		base.Start(prefab, manager);
		CreateWidget();
		TimeoutFunction(1.0f, StepClickPvP);
	}

	public override void OnDestroy()
	{
		EventDispatcher.UnRegEvent(TutorialMainUI.EventType.ChangePage.ToString(), OnChangePage);
		EventDispatcher.UnRegEvent(EventType.Tutorial_ClickPvP.ToString(), OnClickPvP);
		EventDispatcher.UnRegEvent(EventType.Tutorial_ClickAutoMatch1v1.ToString(), OnClickAutoMatch);
		base.OnDestroy();
	}

	private void CreateWidget()
	{
		_maskPanel = CreateMaskPanel(_uiRoot).GetComponent<TutorialMaskPanel>();
		if (_maskPanel)
		{
			_maskPanel.Hide();
		}
		_arrow = CreateArrow(_uiRoot).GetComponent<TutorialUIArrow>();
		if (_arrow)
		{
			_arrow.Hide();
		}
	}

	private object[] OnChangePage(bool needCallBack, object[] options)
	{
		if (_maskPanel.gameObject.activeSelf)
		{
			_maskPanel.RestoreWidget();
			_maskPanel.transform.SetAsLastSibling();
		}
		return null;
	}

	/// <summary>
	/// Plays the PvP unlock once per role, then lifts the PvP button above the mask.
	/// </summary>
	private void StepClickPvP()
	{
		MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();
		if (mp == null)
		{
			return;
		}
		// The key holds the role id, and PlayerPrefs.GetInt returns 0 for a missing key, so role
		// 42 plays the unlock only while "PK42" is unset or not positive.
		string key = "PK" + UserRoleManager.Instance.userRoleInfo.srvData.id;
		if (PlayerPrefs.GetInt(key) <= 0)
		{
			PlayerPrefs.SetInt(key, 1);
			mp.PlayUnlock(1);
		}
		_maskPanel.Show(mp.pvp.transform);
		ShowArrowOnGameObject(_uiRoot, mp.pvp.gameObject);
	}

	private void StepClickAutoMatch()
	{
		PKSelectPage page = _uiRoot.GetComponentInChildren<PKSelectPage>();
		if (page == null)
		{
			return;
		}
		_maskPanel.Show(page.autoMatch1v1Btn.transform);
		ShowArrowOnGameObject(_uiRoot, page.autoMatch1v1Btn.gameObject);
	}

	private object[] OnClickPvP(bool hasCallback, object[] options)
	{
		MainPage mp = _uiRoot.GetComponentInChildren<MainPage>();
		if (mp != null)
		{
			mp.StopPlayUnlock();
		}
		_maskPanel.RestoreWidget();
		_arrow.Hide();
		// The auto-match button is looked for 1.5 s later, and StepClickAutoMatch does nothing if
		// the PK page is not there by then.
		TimeoutFunction(1.5f, StepClickAutoMatch);
		return null;
	}

	private object[] OnClickAutoMatch(bool hasCallback, object[] options)
	{
		// The mask is fully hidden here rather than restored, which ends the guided steps.
		_maskPanel.Hide();
		_arrow.Hide();
		GlobalMiscData.TutorialPhase = TutorialPhase.Hard_Wait;
		return null;
	}
}
