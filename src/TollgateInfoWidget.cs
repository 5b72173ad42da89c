/*
 * Shows one stage-level card and starts that level when it is clicked. Init looks up the
 * StageLevel row by id and derives the id of its Stage row. RefreshData then sets the lock state,
 * chapter text, stage name, level text and color, and background. OnClick calls the optional
 * callback, switches to single PvE mode, builds a StageSelect from the level row and opens
 * SurvivalModePage.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Ixvovik;

public class TollgateInfoWidget : MonoBehaviour
{
	public Text _tollgetTxt;
	public Text _typeTxt;
	public Text _typeTxt1;
	public Image _bgImg;
	public Image _lock;
	private int _tollgateId;
	private TollgateInfoWidgetClick _callback;
	private StageLevel _stagelv;

	private void Awake ()
	{
	}

	public void Init (int tollgateId, TollgateInfoWidgetClick callback)
	{
		_tollgateId = tollgateId;
		_callback = callback;
		_stagelv = DAO<StageLevel>.GetInfoWithCondition ("StageLevel", "id", _tollgateId);
		int n = 0;
		// The Stage id keeps the part above the ten-thousands and the last three digits. For
		// example, 123456 gives n1=12, m1=3456, m2=456, so n = 12*1000+456 = 12456.
		int n1 = _tollgateId / 10000;
		int m1 = (_tollgateId % 10000);
		int m2 = m1 % 1000;

		n = n1 * 1000 + m2;
		Stage stage = DAO<Stage>.GetInfoWithCondition("Stage","id",n);

		RefreshData (_stagelv.chapter_id, _stagelv.level, stage.name, stage.icon);
		
	}
		
	public void RefreshData(int chapterId, int level, string name, string strBgPath)
	{

		// The lock check reads _tollgateId, so Init must set it before RefreshData runs.
		if (StageManager.Instance.IsStageLevelLocked(_tollgateId)) {
			_lock.gameObject.SetActive (true); 
		} else { 
			_lock.gameObject.SetActive (false);
		}

		_tollgetTxt.text = String.Format(Localization.Instance.GetText("p011"), chapterId);
        _typeTxt1.text = Localization.Instance.GetText(name);
		_typeTxt.text = StageManager.Instance.GetStageLevelText(level);
        _typeTxt.color = StageManager.Instance.GetStageLevelColor(level);
		_bgImg.overrideSprite = StageManager.Instance.GetStageMapWithIconNameAtIxvoVik(strBgPath);
	}

	public void OnClick()
	{
		Debug.Log(_tollgateId.ToString());
		if( _callback != null )
		{
			_callback(_tollgateId);
		}

		GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
		// The level row's level is cast to ChapterType and is_elite to LevelType for the
		// StageSelect.
		StageSelect stage = new StageSelect(_stagelv.chapter_id,(ChapterType)_stagelv.level,_stagelv.stage_no,(LevelType)_stagelv.is_elite);
        SelectLevelPage.enterMode = SelectLevelPage.EnterMode.UIEnter;
		PageManager.Instance.GoPage("SurvivalModePage",stage);
	}
}
