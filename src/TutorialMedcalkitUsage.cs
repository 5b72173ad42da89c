using System;
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// Battle phase for the medkit (skill 1003): when the first enemy shows up, a tip, voice line and
/// arrow point at the medkit button. The phase ends when the medkit is used.
/// </summary>
public class TutorialMedcalkitUsage : TutorialPhaseBase
{
	private const int MedkitSkillId = 1003;

	private GameObject _uiRoot;
	private bool _shown;
	private bool _end;

	public override void Start(GameObject prefab, TutorialManager manager)
	{
		base.Start(prefab, manager);
		_uiRoot = PVEUIManager.Instance.gameObject;
		if (_uiRoot == null)
		{
			return;
		}
		// Without the medkit taken into the battle there is nothing to show.
		if (!CheckPlayerSkill() || PVEUIManager.Instance.control.GetMedcalkitUIItem() == null)
		{
			EndTutorial();
			return;
		}
		EventDispatcher.RegEvent("SkillDoCast", OnUseMedkit);
		CreateTopTips();
		if (_topTips)
		{
			_topTips.gameObject.SetActive(false);
		}
		_arrow = CreateArrow(_uiRoot).GetComponent<TutorialUIArrow>();
		if (_arrow)
		{
			_arrow.Hide();
		}
		TaskLevel.Instance.AddEventListener(this);
	}

	public override void Update()
	{
		if (_end)
		{
			return;
		}
		base.Update();
	}

	public override void OnDestroy()
	{
		EventDispatcher.UnRegEvent("SkillDoCast", OnUseMedkit);
		base.OnDestroy();
	}

	public override void OnUnitSpawn(EventArgs args)
	{
		if (_end || _shown)
		{
			return;
		}
		_shown = true;
		_topTips.ShowTips(Localization.Instance.GetText("guide073"), 320f, 160f);
		PlayAudioClip("guide073", false);
		ShowArrawOnGameObject(PVECameraController.Instance.UICamera, PVEUIManager.Instance.control.GetMedcalkitUIItem().gameObject, 0f);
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
			if (skills[i].skillId == MedkitSkillId)
			{
				return true;
			}
		}
		return false;
	}

	private object[] OnUseMedkit(bool needCallBack, object[] options)
	{
		if (!_end && (int)options[0] == MedkitSkillId)
		{
			if (_shown)
			{
				_topTips.CloseTips();
				_arrow.Hide();
			}
			EndTutorial();
		}
		return null;
	}

	private void EndTutorial()
	{
		_end = true;
		GlobalMiscData.TutorialPhase = TutorialPhase.Medkit_end;
		TaskLevel.Instance.ClearEventListener();
	}
}
