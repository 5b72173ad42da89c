/*
 * Draws one stage-level button in a level list: number and name, map icon, earned stars, reward
 * icons, lock conditions and a boss flag. Init takes the StageLevel and the initial selection.
 * RefreshData then caches the Stage row, the lock state and the rewards, and RefreshUI draws from
 * that cache. Clicking selects the button and broadcasts the level, so the list can deselect the
 * others through CancleSelected, which only clears the flag and redraws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class LevelPartWidget : WidgetBase
{
    public Material SelectedMaterial;
	public Material NoSelectMaterial;
	
	
	
	public LevelType WidgetType;

	public Text levelNum;
	
	public Text levelName;
	
	public GameObject selectedLightFrame;
	
	public GameObject selectedSign;
	
	public Image levelIcon;
	
	public Image lockIcon;
	
	public Image[] starIcons;

    public Image[] awardpropicon;

    //奖励道具背景颜色
    public Image[] propColorBgs;

    public Image BossFlag;

    public Sprite starNormal;
    public Sprite starLight;


    public Label condLabel1;
    public Label condLabel2;

    public FriendIconsWidget friendIcons;

	
	bool _isSelected;
	public bool Selected
	{
		get
		{
			return _isSelected;
		}
	}
	
	
	bool _isLocked;
	
	
	Ixvovik.Stage _stage;
	Ixvovik.StageLevel _stageLevel;
	
	int _lv;		//开启等级
	int _star;		//开启星级
	
	/// <summary>
	/// RefreshData fills this with exactly four entries, award1 to award4. RefreshUI indexes it by
	/// the reward icon and background arrays, so those arrays hold at most four images.
	/// </summary>
	List<Ixvovik.Props> _awardInfos = new List<Ixvovik.Props>();

    public GameObject _Surface;
	//第一次刷新UI 生成图片
	bool _isFirstInitUI = true;


	public override void Init (params object[] options)
	{
		_stageLevel = (Ixvovik.StageLevel)options[0];
		_isSelected = (bool)options[1];

		
		RefreshData();
		RefreshUI();
	}
	
	void RefreshData()
	{
		// The Stage row is matched on the level's chapter, stage number and elite flag. When
		// nothing matches, the ids are logged for lookup.
		_stage = DAO<Ixvovik.Stage>.GetInfoWithSql(
			string.Format("select * from Stage where chapter_id={0} and no={1} and is_elite={2}",
			              _stageLevel.chapter_id,_stageLevel.stage_no,_stageLevel.is_elite));
		if(_stage == null){
			Debug.Log(string.Format("ChapterId={0} Type={1} stageNo={2} stageElite={3}",
			                        _stageLevel.chapter_id,_stageLevel.level,_stageLevel.stage_no,_stageLevel.is_elite));
		}
		
		// _lv and _star receive the required level and star count. A zero means that condition
		// does not apply, and RefreshUI hides its label.
		_isLocked = StageManager.Instance.IsStageLevelLocked(_stageLevel.id, out _lv, out _star);
		
		_awardInfos.Clear();
		_awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award1));
		_awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award2));
		_awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award3));
		_awardInfos.Add(StorageManager.Instance.GetProps(_stageLevel.award4));
	}
	

	public void LevelBtnClicked ()
	{
		// Only an unselected button changes state and broadcasts. The tutorial event further down
		// fires on every click during the diamond-usage phase.
		if (!_isSelected)
		{	
			_isSelected = true;
            EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_LevelSelected, _stageLevel);
			RefreshUI();
			
            levelIcon.material = SelectedMaterial;
            

		}

		if (GlobalMiscData.TutorialPhase == TutorialPhase.UI_Diamond_Usage)
		{
			EventDispatcher.SendEvent(TutorialMainUI.EventType.SelectLevel_Button_Clicked.ToString());
		}
	}
	

	//取消选中时调用
	public void CancleSelected()
	{
		_isSelected = false;
		RefreshUI();
	}

	/// <summary>
	/// Makes one pass of adjacent swaps in place, which moves the largest value to the end. For
	/// example, [3,1,2] becomes [1,2,3], while [3,2,1] becomes [2,1,3].
	/// </summary>
	public void RankList(List<int> arr){
		int value = 0;
		for(int i=0;i<arr.Count-1;i++){
			if(arr[i] > arr[i+1]){
				value = arr[i+1];
				arr[i+1] = arr[i];
				arr[i] = value;
			}
		}
	}
	
	
	void RefreshUI()
	{
        BossFlag.gameObject.SetActive(false);


		selectedLightFrame.SetActive(_isSelected);
        _Surface.SetActive(!_isSelected);
		
			// The star count is the number of history entries that equal exactly 1. For example,
			// history [1,0,1] lights the first two star icons and dims the rest.
			List<int> historys = StageManager.Instance.GetHistoryResultByStageLevelId(_stageLevel.id);
			int starCnt = 0;
			if(historys != null){
				for(int i=0;i<historys.Count;i++){
					if (historys[i] == 1)
					{
						starCnt++;
					}
				}
			}
			
			for (int i = 0; i < starIcons.Length; i++)
			{
				if (i < starCnt)
				{
					starIcons[i].overrideSprite = this.starLight;
				}
				else
				{
					starIcons[i].overrideSprite = this.starNormal;
				}
			}

		lockIcon.gameObject.SetActive(_isLocked);

        if (_isLocked)
        { 
            // Each localized text is split on the full-width colon '：' and the part after it is
            // wrapped in red rich text, so both strings need that colon. Each label is shown only
            // when its requirement is non-zero.
            if(_lv != 0 || _star != 0)
            {
                string temp1 = string.Format(Localization.Instance.GetText("stage012"), _star);
                string temp2 = string.Format(Localization.Instance.GetText("stage011"), _lv);
                string startxt = temp1.Split('：')[0] + "<color=red>" + temp1.Split('：')[1] + "</color>";
                string lvtxt = temp2.Split('：')[0] + "<color=red>" + temp2.Split('：')[1] + "</color>";

                condLabel1.Text = lvtxt;
                condLabel2.Text = startxt;

                if (_star != 0)
                    condLabel2.gameObject.SetActive(true);
                else
                    condLabel2.gameObject.SetActive(false);

                if (_lv != 0)
                    condLabel1.gameObject.SetActive(true);
                else
                    condLabel1.gameObject.SetActive(false);

                Debug.Log(condLabel1.gameObject.activeSelf);
                Debug.Log(condLabel2.gameObject.activeSelf);
            }
        }

		// The number, name and icon are set only once. Later refreshes change only selection,
		// stars, lock, rewards, material and the boss flag.
		if(_isFirstInitUI)
		{
			_isFirstInitUI = false;
			levelNum.text = _stage.chapter_id+" - "+_stage.no;
			levelName.text = Localization.Instance.GetText(
				_stage.name);

			levelIcon.overrideSprite = StageManager.Instance.GetStageMapWithIconNameAtIxvoVik(_stage.icon);
			levelIcon.SetNativeSize();
		}

        if (!_isSelected)
        {
            levelIcon.material = NoSelectMaterial;
        }
        else
        {
            levelIcon.material = SelectedMaterial;
        }
		
		
		for (int i = 0; i < awardpropicon.Length; i++)
		{
			awardpropicon[i].overrideSprite = ResUtil.GetPropIconByIconName( _awardInfos[i].icon, false);
			awardpropicon[i].SetNativeSize();
		}
		
		for (int i = 0; i < propColorBgs.Length; i++)
		{
			propColorBgs[i].color = 
				ResUtil.GetColorByPropColor(_awardInfos[i].color);
		}


        BossFlag.gameObject.SetActive(false);
        // The boss flag shows on stage 9 of chapter 1, stage 6 of chapters 2 and 3, stage 7 of
        // chapters 4 and 5, and every stage of chapter 6. Other chapters never show it.
        switch(_stageLevel.chapter_id)
        {
            case 1:
                if (_stageLevel.stage_no == 9)
                    BossFlag.gameObject.SetActive(true);
                break;
            case 2:
            case 3:
                if (_stageLevel.stage_no == 6)
                    BossFlag.gameObject.SetActive(true);
                break;
            case 4:
            case 5:
                if (_stageLevel.stage_no == 7)
                    BossFlag.gameObject.SetActive(true);
                break;
            case 6:
                BossFlag.gameObject.SetActive(true);
                break;
        }
	}
}
