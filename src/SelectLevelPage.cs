/*
 * Drives a level-selection page: it picks the chapter, difficulty and stage that are selected,
 * keeps the raid, arrow, menu and cost widgets in step with that choice, and leads on to the
 * prepare page. Init fixes the starting StageSelect, taking it from the options or from
 * StageManager for the current enterMode, then OnEnter loads the stage level, redraws and
 * subscribes to events. Chapter arrow clicks only send a ChapterChanging event; the selection
 * itself moves in OnChangeChapterAniComplete when a ChapterChangeAniCompleted event arrives.
 * _stageSelected and _stageLevel are the shared state, and the selection is stored back to
 * StageManager on exit or destroy.
 */
using LitJson;
using Ixvovik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelPage : PageBase
{
	/// <summary>
	/// Static, so it outlives page instances: AttackBtnClicked sets it to UIBack before leaving,
	/// and the next Init hands it to StageManager to pick the stored selection.
	/// </summary>
	public static SelectLevelPage.EnterMode enterMode = SelectLevelPage.EnterMode.UIEnter;
	[SerializeField]
	private Button _leftBtn;

	[SerializeField]
	private Button _rightBtn;

	[SerializeField]
	private LevelChapterWidget _levelChapterWidget;

	public Sprite normalSprite;

	public Sprite lightSprite;

	public Label egCostLabel;

	public Button raidButton;

	public Button raidButtonLocked;

	public Button battleButton;

	public GameObject menuOne;

	public GameObject menuTwo;

	public GameObject menuThree;

	public Image[] menuOneBtnIcons;

	public Image[] menuTwoBtnIcons;

	public Image[] menuThreeBtnIcons;

	public GameObject[] menuOneArrow;

	public GameObject[] menuTwoArrow;

	public GameObject[] menuThreeArrow;

	[Header("----- Chapter Locked Tip -----")]
	public GameObject chapterLocked;

	public Label chapterTitle;

	public Label unlockTip;

	public GameObject _highlightArrow;

	public GameObject _highLightArrowChapter;

	public GameObject _highLightArrowChapter1;

	/// <summary>
	/// Chapter rows loaded in Init; CheckBtnShow treats Count as the last chapter index and
	/// RefreshUI reads the row at cIndex - 1, so chapter indices are 1-based.
	/// </summary>
	private List<Chapter> _chapterList;

	/// <summary>
	/// StageLevel of the current selection, read by the raid, cost and highlight code, so
	/// RefreshData or OnChangeChapterIdOrType must set it before those run.
	/// </summary>
	private StageLevel _stageLevel;

	private StageSelect _stageSelected = StageSelect.Default;

	public override void Init(params object[] options)
	{
		// When options are given, options[0] must be a StageSelect or the cast throws.
		bool flag = options != null && options.Length >= 1;
		if (flag)
		{
			this._stageSelected = (StageSelect)options[0];
		}
		else
		{
			// Auto-story path: a new chapter is unlocked and its opening story has not been shown
			// yet.
			bool flag2 = StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed();
			if (flag2)
			{
				int newestChapterUnLocked = StageManager.Instance.GetNewestChapterUnLocked();
				// Chapter 1 is excluded, and the saved local sign lets this fire once per chapter.
				// Example: chapter 3 newly unlocked with no sign, so enterMode becomes
				// NewChapterUnLocked and the sign for 3 is saved; the next entry skips it.
				bool flag3 = newestChapterUnLocked > 1 && !LocalDataManager.Instance.GetStoryAutoNewChapterSign(newestChapterUnLocked);
				if (flag3)
				{
					SelectLevelPage.enterMode = SelectLevelPage.EnterMode.NewChapterUnLocked;
					LocalDataManager.Instance.SaveStoryAutoNewChapterSign(newestChapterUnLocked, true);
				}
			}
			// Both outcomes above reach this call with whatever enterMode is current at that
			// point.
			this._stageSelected = StageManager.Instance.GetLastStageSelectedWithEnterMode(SelectLevelPage.enterMode);
		}
		// Only chapter rows with id under 5 are loaded, and that count bounds the right arrow in
		// CheckBtnShow.
		this._chapterList = DAO<Chapter>.GetInfosWithSql("select * from Chapter where id<5");
		this._levelChapterWidget.Init(new object[]
		{
			this._stageSelected
		});
	}

	protected override void OnEnter()
	{
		// Data comes before UI because RefreshUI reads _stageLevel.id and the menu state.
		base.OnEnter();
		this.RefreshData();
		this.RefreshUI();
		this.AttachEvent();
	}

	protected override void OnExit()
	{
		base.OnExit();
		this.DetachEvent();
		// Saving is skipped when no StageManager instance exists.
		bool flag = StageManager.Instance != null;
		if (flag)
		{
			StageManager.Instance.SaveLastStageSelected(this._stageSelected);
		}
	}

	/// <summary>
	/// Repeats OnExit's detach and save, so the selection is stored even when the page is destroyed
	/// without going through OnExit.
	/// </summary>
	private void OnDestroy()
	{
		this.DetachEvent();
		bool flag = StageManager.Instance != null;
		if (flag)
		{
			StageManager.Instance.SaveLastStageSelected(this._stageSelected);
		}
	}

	public void LeftBtnClicked()
	{
		// Only asks for the change; _stageSelected moves later in OnChangeChapterAniComplete.
		// CheckBtnShow hides this button on chapter 1.
		EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterChanging, new object[]
		{
			this._stageSelected.cIndex - 1
		});
	}

	public void RightBtnClicked()
	{
		// Also only a request; CheckBtnShow hides this button on the last loaded chapter.
		EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterChanging, new object[]
		{
			this._stageSelected.cIndex + 1
		});
	}

	public void CommonBtnClicked()
	{
		// Keeps the chapter, switches difficulty and jumps to that difficulty's last unlocked
		// stage before listeners are told and the page is redrawn.
		this.OnChangeChapterIdOrType(this._stageSelected.cIndex, ChapterType.Normal);
		EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, new object[]
		{
			this._stageSelected
		});
		this.RefreshUI();
	}

	public void DifficultBtnClicked()
	{
		this.OnChangeChapterIdOrType(this._stageSelected.cIndex, ChapterType.Difficult);
		EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, new object[]
		{
			this._stageSelected
		});
		this.RefreshUI();
	}

	public void NightMareBtnClicked()
	{
		this.OnChangeChapterIdOrType(this._stageSelected.cIndex, ChapterType.NightMare);
		EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, new object[]
		{
			this._stageSelected
		});
		this.RefreshUI();
	}

	public void RaidLockBtnClicked()
	{
		// Reached from the locked raid button, which RefreshRaid shows while the current stage has
		// not been won.
		HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("warn051"), false);
	}

	public void RaidBtnClicked()
	{
		int starOfLevel = StageManager.Instance.GetStarOfLevel(this._stageLevel.id);
		// Raiding a stage with fewer than 3 stars needs VIP 1 or more. Example: 2 stars at vip 0
		// shows the VIP prompt; 2 stars at vip 1 opens RaidPopPage.
		bool flag = starOfLevel < 3 && UserRoleManager.Instance.userRoleInfo.srvData.vip < 1;
		if (flag)
		{
			HudManager.Instance.PopRaidWith1StarNeedVip1();
		}
		else
		{
			// The page itself is passed alongside the selection.
			PageManager.Instance.PopPage("RaidPopPage", new object[]
			{
				this._stageSelected,
				this
			});
		}
	}

	public void RefreshCurrentStageInfo()
	{
		this._levelChapterWidget.CurrLevelInfoWidget.Refresh(new object[0]);
	}

	private void OnEpNotEnouph()
	{
		PlayerDailyStats dailyStats = UserRoleManager.Instance.userRoleInfo.srvData.dailyStats;
		int vip = UserRoleManager.Instance.userRoleInfo.srvData.vip;
		VipLevel vipLevel = DAO<VipLevel>.GetById(vip);
		// The next purchase row is keyed by purchases made so far plus one: after 2 buys today,
		// row 3 gives the diamond price and EP amount. num is what the VIP level still allows.
		EpBuy epBuy = DAO<EpBuy>.GetById(dailyStats.ep_bought + 1);
		int num = vipLevel.ep_count - dailyStats.ep_bought;
		// The sold-out notices appear only when the stats day equals the current UTC day-of-year
		// minus one and no purchases remain; in every other case the buy dialog opens.
		bool flag = dailyStats.day == DateTime.UtcNow.DayOfYear - 1 && num == 0;
		if (flag)
		{
			// Below VIP 10 the player is pointed to a VIP upgrade; from VIP 10 on, a count-over
			// notice is shown.
			bool flag2 = vip < 10;
			if (flag2)
			{
				HudManager.Instance.PopEpBuyExceptVipUpdate();
			}
			else
			{
				HudManager.Instance.PopEpBuyCountOver();
			}
		}
		else
		{
			HudManager.Instance.PopEpNotEnough(true, epBuy.diamond, epBuy.ep, num, delegate
			{
				// Diamonds are checked locally first; only with enough diamonds is BuyEp posted,
				// and on success the new ep_bought count is logged and the buy sound plays.
				bool flag3 = epBuy.diamond > UserRoleManager.Instance.userRoleInfo.srvData.diamond;
				if (flag3)
				{
					HudManager.Instance.PopDiamondPopView();
				}
				else
				{
					HttpManager.Instance.SendPopError(UIURLDefs.BuyEp, "post", null, delegate(JsonData succData)
					{
						PlayerDailyStats dailyStats2 = UserRoleManager.Instance.userRoleInfo.srvData.dailyStats;
						TalkingDataUtils.BuyEp(dailyStats2.ep_bought);
						UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Buy_TiLi, 1f, false);
					}, null, null);
				}
			});
		}
	}

	public void AttackBtnClicked()
	{
		// The lock test and SetSubLevelId below both use the stage id derived from the current
		// selection.
		bool flag = StageManager.Instance.IsStageLevelLocked(StageManager.Instance.GetStageLevelIdWithStageSelect(this._stageSelected));
		if (flag)
		{
			HudManager.Instance.PopSimpleAlertView(">> Stage Locked <<", false);
		}
		else
		{
			int cIndex = this._stageSelected.cIndex;
			int lIndex = this._stageSelected.lIndex;
			LevelType lType = this._stageSelected.lType;
			ChapterType cType = this._stageSelected.cType;
			Log.D("[SelectLevelPage]StageId: Chapter:{0}, Level:{1}, LevelType:{2}, Diffculty:{3}", new object[]
			{
				cIndex,
				lIndex,
				lType,
				cType
			});
			SectionManager.Instance.SetSubLevelId(StageManager.Instance.GetStageLevelIdWithStageSelect(this._stageSelected));
			EventDispatcher.SendEvent(TutorialMainUI.EventType.SelectLevel_Battle_Clicked.ToString(), new object[0]);
			SelectLevelPage.enterMode = SelectLevelPage.EnterMode.UIBack;
			PageManager.Instance.GoPage("PreparePage", new object[]
			{
				this._stageSelected
			});
		}
	}

	private bool CheckEpIsEnouph()
	{
		// Strict comparison: EP exactly equal to the cost counts as not enough.
		return this._stageLevel.ep < UserRoleManager.Instance.userRoleInfo.srvData.ep;
	}

	private void CheckBtnShow()
	{
		int count = this._chapterList.Count;
		// Example with 4 chapters: cIndex 1 shows only the right button, cIndex 4 only the left,
		// cIndex 2 both; an empty list hides both.
		this._leftBtn.gameObject.SetActive((count != 0 && this._stageSelected.cIndex != 1) ? true : false);
		this._rightBtn.gameObject.SetActive((count != 0 && this._stageSelected.cIndex != count) ? true : false);
	}

	private void RefreshData()
	{
		this._stageLevel = StageManager.Instance.GetStageLevelWithStageSelect(this._stageSelected);
		this.RefreshRaid();
	}

	private void RefreshUI()
	{
		// Everything is switched off first so that only the branch chosen below shows a menu and
		// an arrow.
		this._highlightArrow.SetActive(false);
		this._highLightArrowChapter.SetActive(false);
		this._highLightArrowChapter1.SetActive(false);
		this.menuOne.SetActive(false);
		this.menuTwo.SetActive(false);
		this.menuThree.SetActive(false);
		Image[] array = null;
		GameObject[] array2 = null;
		// The menu with the most tabs that is unlocked wins: NightMare shows menu three, else
		// Difficult shows menu two, else menu one.
		bool flag = StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.NightMare);
		if (flag)
		{
			this.menuThree.SetActive(true);
			array = this.menuThreeBtnIcons;
			array2 = this.menuThreeArrow;
		}
		else
		{
			bool flag2 = StageManager.Instance.IsDiffcultyTypeUnLocked(ChapterType.Difficult);
			if (flag2)
			{
				this.menuTwo.SetActive(true);
				array = this.menuTwoBtnIcons;
				array2 = this.menuTwoArrow;
			}
			else
			{
				this.menuOne.SetActive(true);
				array = this.menuOneBtnIcons;
				array2 = this.menuOneArrow;
			}
		}
		for (int i = 0; i < array.Length; i++)
		{
			// Tab i lights when cType equals i + 1, e.g. cType 2 lights the second icon and its
			// arrow and resets the rest to normalSprite.
			bool flag3 = i == (int)this._stageSelected.cType - 1;
			if (flag3)
			{
				array[i].overrideSprite = this.lightSprite;
				array2[i].SetActive(true);
			}
			else
			{
				array[i].overrideSprite = this.normalSprite;
				array2[i].SetActive(false);
			}
		}
		this.CheckBtnShow();
		// For a locked chapter the overlay shows the chapter number in the title and the lock tip
		// from the chapter row at cIndex - 1.
		bool flag4 = !StageManager.Instance.IsChapterUnLocked(this._stageSelected.cIndex);
		if (flag4)
		{
			this.chapterLocked.SetActive(true);
			this.chapterTitle.Text = string.Format(Localization.Instance.GetText("stage001"), this._stageSelected.cIndex);
			this.unlockTip.Key = this._chapterList[this._stageSelected.cIndex - 1].lock_tip;
		}
		else
		{
			this.chapterLocked.SetActive(false);
		}
		// Guidance arrows only before tutorial phase 59, at most one kind: the chapter-1 arrow
		// when chapter 2 is unlocked but not shown, the chapter arrow when chapter 2 is locked and
		// the view is off chapter 1, otherwise the stage highlight.
		bool flag5 = (int)GlobalMiscData.TutorialPhase < 59;
		if (flag5)
		{
			bool flag6 = StageManager.Instance.IsChapterUnLocked(2) && this._stageSelected.cIndex != 2;
			if (flag6)
			{
				this._highLightArrowChapter1.SetActive(true);
			}
			else
			{
				bool flag7 = !StageManager.Instance.IsChapterUnLocked(2) && this._stageSelected.cIndex != 1;
				if (flag7)
				{
					this._highLightArrowChapter.SetActive(true);
				}
				else
				{
					bool flag8 = Booter.IsHighlightLv(this._stageLevel.id);
					if (flag8)
					{
						this._highlightArrow.SetActive(true);
						this._highLightArrowChapter.SetActive(false);
					}
					else
					{
						this._highlightArrow.SetActive(false);
					}
				}
			}
		}
		this.UpdateEgCostLabel();
	}

	private void UpdateEgCostLabel()
	{
		// The label is optional; nothing is written when it is not assigned.
		bool flag = this.egCostLabel == null;
		if (!flag)
		{
			this.egCostLabel.Text = Localization.Instance.GetText("stage004") + " : " + this._stageLevel.ep;
		}
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterChangeAniCompleted, new EventDispatcher.OnEvent(this.OnChangeChapterAniComplete));
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_LevelSelected, new EventDispatcher.OnEvent(this.OnLevelSelected));
	}

	private void DetachEvent()
	{
		// Must pair with AttachEvent; OnExit and OnDestroy both call it.
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterChangeAniCompleted, new EventDispatcher.OnEvent(this.OnChangeChapterAniComplete));
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_LevelSelected, new EventDispatcher.OnEvent(this.OnLevelSelected));
	}

	private object[] OnChangeChapterAniComplete(bool hasCallback, object[] options)
	{
		// options[0] must be the int chapter id; the current difficulty is kept.
		int chapterId = (int)options[0];
		this.OnChangeChapterIdOrType(chapterId, this._stageSelected.cType);
		EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterChanged, new object[]
		{
			this._stageSelected
		});
		this.RefreshUI();
		return null;
	}

	private object[] OnLevelSelected(bool hasCallback, object[] options)
	{
		// options[0] must be a StageLevel; the stage number and elite flag come from it while
		// chapter and difficulty stay, and only cost, raid and highlight are refreshed, not the
		// whole UI.
		this._stageLevel = (StageLevel)options[0];
		this._stageSelected.lIndex = this._stageLevel.stage_no;
		this._stageSelected.lType = (LevelType)this._stageLevel.is_elite;
		this.UpdateEgCostLabel();
		this.RefreshRaid();
		bool flag = Booter.IsHighlightLv(this._stageLevel.id);
		if (flag)
		{
			this._highlightArrow.SetActive(true);
		}
		else
		{
			this._highlightArrow.SetActive(false);
		}
		return null;
	}

	private void RefreshRaid()
	{
		// Raiding opens only after the stage has been won.
		bool flag = StageManager.Instance.IsStageLevelWin(this._stageLevel.id);
		if (flag)
		{
			this.raidButton.gameObject.SetActive(true);
			this.raidButtonLocked.gameObject.SetActive(false);
		}
		else
		{
			this.raidButton.gameObject.SetActive(false);
			this.raidButtonLocked.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// When no stage is unlocked for this chapter and difficulty, the selection falls back to
	/// normal stage 1 and _stageLevel is looked up for that stage.
	/// </summary>
	private void OnChangeChapterIdOrType(int chapterId, ChapterType chapterType)
	{
		this._stageSelected.cIndex = chapterId;
		this._stageSelected.cType = chapterType;
		// Lands on the last unlocked stage for the new chapter and difficulty, so any earlier
		// stage number in the selection is replaced.
		this._stageLevel = StageManager.Instance.GetLastUnLockedStageLevelOfChapter(this._stageSelected.cIndex, this._stageSelected.cType);
		bool flag = this._stageLevel != null;
		if (flag)
		{
			this._stageSelected.lIndex = this._stageLevel.stage_no;
			this._stageSelected.lType = (LevelType)this._stageLevel.is_elite;
		}
		else
		{
			this._stageSelected.lIndex = 1;
			this._stageSelected.lType = LevelType.Normal;
			this._stageLevel = StageManager.Instance.GetStageLevelWithStageSelect(this._stageSelected);
		}
		this.RefreshRaid();
	}

	/// <summary>
	/// Passed to StageManager to choose the restored selection; this page itself only sets UIEnter
	/// (the initial value), UIBack and NewChapterUnLocked.
	/// </summary>
	public enum EnterMode
	{
		None,
		UIEnter,
		UIBack,
		BattleBackFail,
		BattleBackWinNoNewUnlock,
		BattleBackWinNewUnlock,
		RaidBack,
		NewChapterUnLocked
	}
}
