/*
 * Runs a battle tutorial step on the PVE UI. Start builds hidden tip, pop-tip and arrow widgets,
 * registers close-up handlers, adds itself as a TaskLevel listener and locks the item returned by
 * GetRPGUIItem. When a close-up starts, the attack controls are hidden. When it ends, they come
 * back, a tip and arrow point at that item, the item is unlocked and the phase ends.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;

public class TutorialRPGUsage : TutorialPhaseBase
{
	public override void Start(GameObject prefab, TutorialManager manager)
	{
		base.Start(prefab, manager);
		// Without a UI root, Start returns early, so no widgets, handlers or TaskLevel listener
		// are set up.
		this._uiRoot = PVEUIManager.Instance.gameObject;
		if (this._uiRoot == null)
		{
			return;
		}
		this.CreateWidget();
		this.RegEvent();
		TaskLevel.Instance.AddEventListener(this);
		// The item stays locked until OnCloseUpOver unlocks it.
		if (PVEUIManager.Instance.control.GetRPGUIItem() != null)
		{
			PVEUIManager.Instance.control.GetRPGUIItem().LockButton();
		}
	}

	public override void Update()
	{
		// Once EndTutorial sets _end, the base update is skipped for the rest of this phase.
		if (this._end)
		{
			return;
		}
		base.Update();
	}

	public override void OnDestroy()
	{
		// Unregistering with newly built delegates still matches, because C# delegate equality
		// compares target and method.
		this.UnRegEvent();
		base.OnDestroy();
	}

	private void RegEvent()
	{
		EventDispatcher.RegEvent("NormalCloseUpStart", new EventDispatcher.OnEvent(this.OnCloseUp));
		EventDispatcher.RegEvent("NormalCloseUpOver", new EventDispatcher.OnEvent(this.OnCloseUpOver));
	}

	private void UnRegEvent()
	{
		EventDispatcher.UnRegEvent("NormalCloseUpStart", new EventDispatcher.OnEvent(this.OnCloseUp));
		EventDispatcher.UnRegEvent("NormalCloseUpOver", new EventDispatcher.OnEvent(this.OnCloseUpOver));
	}

	private void CreateWidget()
	{
		this.CreateTopTips();
		// Every widget starts hidden and is shown only from OnCloseUpOver.
		if (this._topTips)
		{
			this._topTips.gameObject.SetActive(false);
		}
		this.CreatePopTip(this._uiRoot);
		if (this._popTips)
		{
			this._popTips.transform.localPosition = new Vector3(0f, -100f, 0f);
			this._popTips.Hide();
		}
		GameObject gameObject = this.CreateArrow(this._uiRoot);
		this.wa = gameObject.GetComponent<TutorialUIArrow>();
		if (this.wa)
		{
			this.wa.Hide();
		}
	}

	private bool CheckPlayerSkill()
	{
		List<EquipSkill> skills = PreparePage.skills;
		if (skills == null)
		{
			return true;
		}
		for (int i = 0; i < skills.Count; i++)
		{
			if (skills[i].skillId == 1002)
			{
				return true;
			}
		}
		return false;
	}

	private void OnTopTipsClosed()
	{
		this.wa.Hide();
	}

	private object[] OnCloseUp(bool needCallback, object[] options)
	{
		// The controls stay hidden for the whole close-up and are restored in OnCloseUpOver.
		PVEUIManager.Instance.HideAttackControl(true);
		return null;
	}

	private object[] OnCloseUpOver(bool needCallback, object[] options)
	{
		PVEUIManager.Instance.HideAttackControl(false);
		if (PVEUIManager.Instance.control.GetRPGUIItem() != null)
		{
			// When the tip closes, OnTopTipsClosed hides the arrow shown on the next lines.
			this._topTips.ShowTips(Localization.Instance.GetText("guide077"), 3f, new TutorialTopTips.VoidDelegate(this.OnTopTipsClosed), 320f, 160f);
			this.PlayAudioClip("guide077", false);
			this.ShowArrawOnGameObject(PVECameraController.Instance.UICamera, PVEUIManager.Instance.control.GetRPGUIItem().gameObject, 0f);
			PVEUIManager.Instance.control.GetRPGUIItem().UnLockButton();
		}
		// The phase ends on the first close-up end, even when there is no item to point at.
		this.EndTutorial();
		return null;
	}

	private void EndTutorial()
	{
		this._end = true;
		GlobalMiscData.TutorialPhase = TutorialPhase.RPG_end;
		TaskLevel.Instance.ClearEventListener();
	}

	private GameObject _uiRoot;

	private GameObject _lockTarget;

	private bool _end;

	private int _enemySpawnCount;
}
