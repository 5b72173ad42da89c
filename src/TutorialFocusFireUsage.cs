/*
 * Guides focus-fire use in battle: when a unit with config dbid 1040102 spawns, it shows a top
 * tip, an arrow on the focus-fire skill item and an indicator that follows that unit. The phase
 * ends when that unit dies or skill 1004 is cast. EndTutorial sets _end, after which every
 * callback returns at once, marks the phase Focus_Attack_end and clears the TaskLevel listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialFocusFireUsage : TutorialPhaseBase
{
	private GameObject _uiRoot;
	private GameObject _indicator;
	private GameObject _lockTarget;
	/// <summary>
	/// Set only by EndTutorial; guards Update, both unit callbacks and OnUseFocus.
	/// </summary>
	private bool _end;

	public override void Start(GameObject prefab, TutorialManager manager)
	{
		base.Start(prefab, manager);
		_uiRoot = PVEUIManager.Instance.gameObject;
		if (_uiRoot == null)
		{
			return;
		}

		// Without skill 1004 in the prepared list the phase ends before any handler or widget is
		// created.
		if (!CheckPlayerSkill())
		{
			EndTutorial();
			return;
		}

		RegEvent();
		CreateWidget();
		TaskLevel.Instance.AddEventListener(this);
	}

	public override void OnDestroy()
	{
		UnRegEvent();
		base.OnDestroy();
	}

	public override void Update()
	{
		if (_end)
		{
			return;
		}

		base.Update();
		if (_lockTarget && _indicator.activeSelf)
		{
			// The point 1.2 units above the unit is projected to the screen by the game camera,
			// then back to world space by the UI camera, so the indicator tracks the unit on the
			// UI layer.
			Vector3 screenPos = PVECameraController.Instance.Core.WorldToScreenPoint(_lockTarget.transform.position + new Vector3(0f, 1.2f, 0f));
			screenPos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(screenPos);
			_indicator.transform.position = screenPos;
		}
	}

	public override void OnUnitSpawn(EventArgs args)
	{
		if (_end)
		{
			return;
		}

		SpawnEventArgs spawnArgs = (object)args as SpawnEventArgs;
		if (spawnArgs != null && spawnArgs.spawn != null)
		{
			Pawn pawn = spawnArgs.spawn.GetComponent<Pawn>();
			if (pawn != null && pawn.ConfigData.dbid == 1040102)
			{
				_topTips.ShowTips(Ixvovik.Localization.Instance.GetText("guide070"), 320f, 160f);
				PlayAudioClip("guide070", false);
				_lockTarget = spawnArgs.spawn;
				ShowArrawOnGameObject(PVECameraController.Instance.UICamera, PVEUIManager.Instance.control.GetFocusFireUIItem().gameObject, 0f);
				ShowAttackTarget();
			}
		}
	}

	public override void OnUnitDead(EventArgs args)
	{
		if (_end)
		{
			return;
		}

		UnitDeadEventArgs deadArgs = (object)args as UnitDeadEventArgs;
		if (deadArgs != null && deadArgs.dead != null && _lockTarget == deadArgs.dead)
		{
			_indicator.SetActive(false);
			_topTips.CloseTips();
			wa.Hide();
			EndTutorial();
		}
	}

	private void RegEvent()
	{
		EventDispatcher.RegEvent("SkillDoCast", OnUseFocus);
	}

	private void UnRegEvent()
	{
		EventDispatcher.UnRegEvent("SkillDoCast", OnUseFocus);
	}

	private void CreateWidget()
	{
		CreateTopTips();
		if (_topTips)
		{
			_topTips.gameObject.SetActive(false);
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

	private void ShowAttackTarget()
	{
		_indicator.SetActive(true);
	}

	private bool CheckPlayerSkill()
	{
		List<EquipSkill> skills = PreparePage.skills;
		// A null skill list is treated as having the skill.
		if (skills == null)
		{
			return true;
		}

		for (int i = 0; i < skills.Count; i++)
		{
			if (skills[i].skillId == 1004)
			{
				return true;
			}
		}
		return false;
	}

	private object[] OnUseFocus(bool needCallBack, object[] options)
	{
		if (_end)
		{
			return null;
		}

		// A direct cast, so options[0] must be a boxed int skill id.
		int skillId = (int)options[0];
		if (skillId == 1004)
		{
			_indicator.SetActive(false);
			_topTips.CloseTips();
			wa.Hide();
			EndTutorial();
		}
		return null;
	}

	private void EndTutorial()
	{
		_end = true;
		GlobalMiscData.TutorialPhase = TutorialPhase.Focus_Attack_end;
		TaskLevel.Instance.ClearEventListener();
	}
}
