/*
 * Runs a grenade tutorial for level id 11040. The grenade skill button starts locked; when the
 * close-up ends, the game pauses, the camera locks and the button is unlocked and highlighted.
 * Clicking it resumes the game and highlights the fire button. A skill cast in that phase counts
 * one grenade use, unlocks the camera and, after 1 second, marks a live pawn with a tracking
 * indicator and tip. That pawn's death closes the tip and clears the TaskLevel listeners, but the
 * dispatcher handlers stay registered until OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialGrenadeUsage : TutorialPhaseBase
{
	/// <summary>
	/// Only PHASE_FORCEUSE_FIRE, set by OnClickGrenade, and PHASE_TIPSUSE, set by OnCastSkill, are
	/// assigned; OnCastSkill acts only in the first.
	/// </summary>
	private GrenadesUsagePhase _currentPhase;
	private GameObject _uiRoot;
	private GameObject _indicator;
	private GameObject _lockTipTarget;
	/// <summary>
	/// Once it reaches 1, the close-up and grenade-click steps stop running.
	/// </summary>
	private int _usedGrenadeCount;
	/// <summary>
	/// Makes the target tip one-shot; also set when no live pawn is found, so no tip appears later.
	/// </summary>
	private bool _isShowForceEndTips;

	public override void Start(GameObject prefab, TutorialManager manager)
	{
		base.Start(prefab, manager);
		// Without a PVEUIManager the method returns before anything is created or registered.
		if (PVEUIManager.Instance == null)
		{
			return;
		}

		_uiRoot = PVEUIManager.Instance.gameObject;
		if (_uiRoot == null)
		{
			EndTutorial();
			return;
		}

		RegEvent();
		CreateWidget();
		if (CheckPlayerSkill())
		{
			ReadyTutorial();
		}
		else
		{
			Debug.Log("not equip grenade, tutorial end");
			EndTutorial();
		}
		TaskLevel.Instance.AddEventListener(this);
	}

	public override void OnDestroy()
	{
		if (_topTips != null)
		{
			_topTips.CloseTips();
		}
		UnRegEvent();
		base.OnDestroy();
	}

	public override void OnUnitDead(EventArgs args)
	{
		base.OnUnitDead(args);
		UnitDeadEventArgs deadArgs = (object)args as UnitDeadEventArgs;
		if (deadArgs.dead != null && deadArgs.dead == _lockTipTarget)
		{
			_indicator.SetActive(false);
			_topTips.CloseTips();
			EndTutorial();
		}
	}

	public override void Update()
	{
		base.Update();
		if (_lockTipTarget && _indicator.activeSelf)
		{
			Vector3 screenPos = PVECameraController.Instance.Core.WorldToScreenPoint(_lockTipTarget.transform.position + new Vector3(0f, 1.2f, 0f));
			screenPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(screenPos);
			_indicator.transform.position = screenPos;
		}
	}

	private void RegEvent()
	{
		EventDispatcher.RegEvent("NormalCloseUpOver", OnCloseUpOver);
		EventDispatcher.RegEvent("Tutorial_ClickItem", OnClickGrenade);
		EventDispatcher.RegEvent("SkillDoCast", OnCastSkill);
	}

	private void UnRegEvent()
	{
		EventDispatcher.UnRegEvent("NormalCloseUpOver", OnCloseUpOver);
		EventDispatcher.UnRegEvent("Tutorial_ClickItem", OnClickGrenade);
		EventDispatcher.UnRegEvent("SkillDoCast", OnCastSkill);
	}

	private void CreateWidget()
	{
		CreateTopTips();
		if (_topTips)
		{
			_topTips.gameObject.SetActive(false);
		}

		GameObject maskObject = CreateMaskPanel(_uiRoot);
		vz = maskObject.GetComponent<TutorialMaskPanel>();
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

		GameObject arrowObject = CreateArrow(_uiRoot);
		wa = arrowObject.GetComponent<TutorialUIArrow>();
		if (wa)
		{
			wa.Hide();
		}

		_indicator = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
		_indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
		_indicator.SetActive(false);
	}

	private bool CheckPlayerSkill()
	{
		List<EquipSkill> skills = PreparePage.skills;
		// A null skill list counts as having skill 1001.
		if (skills == null)
		{
			return true;
		}

		for (int i = 0; i < skills.Count; i++)
		{
			if (skills[i].skillId == 1001)
			{
				return true;
			}
		}
		return false;
	}

	private void LockGameScene()
	{
		PVECameraController.Instance.LockCamera();
	}

	private void UnLockGameScene()
	{
		PVECameraController.Instance.UnLockCamera();
	}

	private void ShowAttackTargetTips()
	{
		if (!_isShowForceEndTips)
		{
			_isShowForceEndTips = true;
			_topTips.ShowTips(Ixvovik.Localization.Instance.GetText("guide052"), 320f, 160f);
			PlayAudioClip("guide052", false);
			_indicator.SetActive(true);
		}
	}

	private object[] OnCloseUpOver(bool needCallback, object[] options)
	{
		SkillUIItem grenadeItem = PVEUIManager.Instance.control.GetGrenadeUIItem();
		// The pause and camera lock stay until the grenade click resumes the game and the later
		// cast unlocks the camera; the tip sits 46 units right of and 110 units above the button's
		// screen point.
		if (grenadeItem != null && _usedGrenadeCount < 1)
		{
			grenadeItem.UnLockButton();
			vz.Show(grenadeItem.transform);
			Camera uiCamera = PVECameraController.Instance.UICamera;
			ShowArrawOnGameObject(uiCamera, grenadeItem.gameObject, 0f);
			Vector3 tipPos = uiCamera.WorldToScreenPoint(grenadeItem.gameObject.transform.position);
			tipPos.x += 46f;
			tipPos.y += 110f;
			_popTips.Show(PVECameraController.Instance.UICamera, Ixvovik.Localization.Instance.GetText("guide050"), TutorialPopTip.Pivot.BottomRight, tipPos, 400f, 200f);
			PlayAudioClip("guide050", false);
			GameRoot.Instance.PauseGame();
			LockGameScene();
		}
		return null;
	}

	private object[] OnClickGrenade(bool needCallback, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11040)
		{
			if (_usedGrenadeCount >= 1)
			{
				return null;
			}

			// A direct cast of options[0] to int. Any Tutorial_ClickItem event clears the widgets
			// and resumes the game, but only skill 1001 moves on to the fire-button step; the
			// tutorial phase becomes Grenades_Usage_end either way.
			int skillId = (int)options[0];
			vz.RestoreWidget();
			GameRoot.Instance.ResumeGame();
			wa.Hide();
			_popTips.Hide();
			vz.Hide();
			if (skillId == 1001 && _usedGrenadeCount < 1)
			{
				_currentPhase = GrenadesUsagePhase.PHASE_FORCEUSE_FIRE;
				vz.Show(PVEUIManager.Instance.control.Fire.transform);
				ShowArrawOnGameObject(PVECameraController.Instance.UICamera, PVEUIManager.Instance.control.Fire.gameObject, 0f);
			}
			GlobalMiscData.TutorialPhase = TutorialPhase.Grenades_Usage_end;
		}
		return null;
	}

	private object[] OnCastSkill(bool needCallback, object[] options)
	{
		if (SectionManager.Instance.CurLevelId == 11040 && _currentPhase == GrenadesUsagePhase.PHASE_FORCEUSE_FIRE)
		{
			vz.RestoreWidget();
			vz.Hide();
			wa.Hide();
			_usedGrenadeCount++;
			PVECameraController.Instance.UnLockCamera();
			_currentPhase = GrenadesUsagePhase.PHASE_TIPSUSE;
			// The target tip appears 1 second after the cast.
			TimeoutFunction(1f, ShowUseGrenadeTips);
		}
		return null;
	}

	private void ReadyTutorial()
	{
		if (SectionManager.Instance.CurLevelId == 11040)
		{
			PVEUIManager.Instance.control.GetGrenadeUIItem().LockButton();
		}
	}

	private void EndTutorial()
	{
		TaskLevel.Instance.ClearEventListener();
	}

	private void ShowUseGrenadeTips()
	{
		// An existing target is kept while its pawn is alive; otherwise the first live pawn in
		// Pawn.AlivedPawns is taken.
		if (_lockTipTarget != null)
		{
			Pawn lockedPawn = _lockTipTarget.GetComponent<Pawn>();
			if (lockedPawn != null && lockedPawn.IsAlived)
			{
				ShowAttackTargetTips();
				return;
			}
		}

		for (int i = 0; i < Pawn.AlivedPawns.Count; i++)
		{
			Pawn pawn = Pawn.AlivedPawns[i].GetComponent<Pawn>();
			if (pawn && pawn.IsAlived)
			{
				_lockTipTarget = pawn.gameObject;
				break;
			}
		}

		if (_lockTipTarget != null)
		{
			ShowAttackTargetTips();
		}
		else
		{
			_isShowForceEndTips = true;
		}
	}

	private enum GrenadesUsagePhase
	{
		PHASE_START,
		PHASE_WAITING,
		PHASE_VEHICLE,
		PHASE_FORCEUSE,
		PHASE_FORCEUSE_FIRE,
		PHASE_FORCEUSE_Finish,
		PHASE_TIPSUSE,
		PHASE_END,
	}
}
