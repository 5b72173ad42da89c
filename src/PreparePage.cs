/*
 * Drives the pre-battle screen: Init derives a battle type from the global game mode, loads the
 * three saved prop slots for that type, and sets up the prop and weapon widgets before drawing the
 * UI. Prop picks arrive through PropSelected, which fills or clears a slot, saves the selection
 * and redraws. The battle button first checks for a main weapon, then turns each chosen prop into
 * an EquipSkill in the static skills list, with a use count capped by mode limits. It then either
 * starts team auto-matching or applies the bless buff and opens the assist-friend page. Handlers
 * registered in Start and removed in OnDestroy refresh the bless text and revival count after
 * purchases.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class PreparePage : PageBase {
	/// <summary>
	/// Chosen by RefreshData from the global game mode; it keys the saved prop selection and picks
	/// which branch GoBattleBtnClicked takes.
	/// </summary>
	public enum BattleType{
		None,
		NormalPvE,
		VehiclePvE,
		Chlg,
		TeamPvE,
		PvP
	}

	/// <summary>
	/// Read from Init's options only for TeamPvE; it sets the battle button label in RefreshUI and
	/// decides between matching and going back on battle click.
	/// </summary>
	public enum BattleSubType{
		Normal,
		Automatch, 	//自动匹配
		Room		//建房
	}

	#region 数据成员
	public Image[] goodsImgs;
	public Sprite defaultPropSprite;
	public SelectPropsWidget selectPropsWidget;
	public WeaponWidget weaponWidgetMain;
	public WeaponWidget weaponWidgetSecond;

	public Label blessDesc;
	public ParticleSystem blessParticleStart;
	public ParticleSystem blessParticleEnd;
	private BattleSubType _battleSubType;
	/// <summary>
	/// Non-null only while the auto-match wait popup is open; its close callback resets it to null
	/// so room events stop being forwarded.
	/// </summary>
	private GvEMatchWaitPopPage _matchPage;

	/// <summary>
	/// Set only for TeamPvE from options[1]; used to look up the co-op stage mode and to start
	/// matching.
	/// </summary>
	private int _stageId;
	#endregion


	void Start(){
		AttachEvent ();
	}

	void OnDestroy()
	{
		DetachEvent ();
	}

	/// <summary>
	/// For TeamPvE, options[0] must be a BattleSubType and options[1] an int stage id; for other
	/// non-challenge types a StageSelect at options[0] sets the sub-level, and any other object
	/// there is skipped by the is-check.
	/// </summary>
	public override void Init (params object[] options)
	{
		base.Init (options);

		// Reset here and rebuilt on each battle click; the list is static, so it outlives this
		// page instance.
		skills = new List<EquipSkill>();

		// Must run before the widget Init calls below, because it sets _battleType and replaces
		// _selectGoodsIds with the saved selection those calls receive.
		RefreshData ();
		_highLightArrow.SetActive (false);

		if (weaponWidgetMain != null && weaponWidgetSecond != null) {
			weaponWidgetMain.Init (0, WeaponPosType.Primary);
			weaponWidgetSecond.Init (0, WeaponPosType.Secondary);
		}

		// fake
		if (Booter._isUnderMask && GlobalMiscData.TutorialPhase == TutorialPhase.Buy_RPG) {
			selectPropsWidget.Init (_battleType, _selectGoodsIds, 1);
		} else {
			selectPropsWidget.Init (_battleType, _selectGoodsIds, 0);
		}
		selectPropsWidget.SetParent (this);

		if(_battleType == BattleType.TeamPvE)
		{
			_battleSubType = (BattleSubType)options [0];
			_stageId = (int)options [1];
		}else{
			if(_battleType != BattleType.Chlg && options[0] is StageSelect)
			{
				StageSelect stageSel = (StageSelect)options [0];
				// The sub-level id from the chosen stage both positions the tutorial arrow and
				// becomes SectionManager's current sub-level.
				int subLvlId = StageManager.Instance.GetStageLevelIdWithStageSelect(stageSel);
				UpdateHighlightArrow(subLvlId);
				SectionManager.Instance.SetSubLevelId(subLvlId);
			}
		}

		// Runs last so slot icons, button label, bless text and revival state reflect the type,
		// sub type and selection set above.
		RefreshUI();
	}

	//配置队伍
	public void ConfigTeamBtnClicked()
	{
		PageManager.Instance.GoPage ("CommandoPage", new object[]{TeamMemberType.Player});
	}

	public void GoBattleBtnClicked ()
	{
		// Without a main weapon only the popup is shown; the skills list is left as it was and no
		// branch runs.
		if(!UserRoleManager.Instance.IsMainWeaponEquiped())
		{
			PopMainWeaponNotEquiped();
			return;
		}

		// Rebuilt from scratch each click so repeated presses don't duplicate entries; empty slots
		// (-1) and items with no PurchaseItem or SkillBase are skipped.
		skills.Clear ();

		for(int i = 0;i < _selectGoodsIds.Count;i++)
		{
			if(_selectGoodsIds[i] != -1)
			{
				//生成 skill 数据
				PurchaseItem item = DAO<PurchaseItem>.GetById(_selectGoodsIds[i]);
				if(item == null) continue;
				SkillBase skillBase = Ixvovik.DAO<SkillBase>.GetInfoWithCondition("SkillBase",new object[]{"iItemResId",item.item1_id});
				if(skillBase == null) continue;

				// useCount is the smaller of the owned count and the mode's limit, e.g. a limit of
				// 3 with 5 owned gives 3 and with 1 owned gives 1; a missing PropInfo counts as 0
				// owned.
				int useCount = 0;

				Ixvovik.PropLimit propLimit = Ixvovik.DAO<Ixvovik.PropLimit>.GetById(item.item1_id);
				PropInfo propInfo = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable,item.item1_id);
				int selfCount = propInfo==null ? 0 : propInfo.count;
				if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
				{
					useCount = (propLimit.chlg_limit > selfCount)? selfCount : propLimit.chlg_limit;
				}else if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE){
					CoopStageInfo coopStageInfo = CoopManager.Instance.GetStageInfo(_stageId);
					// Co-op modes 1, 2 and 3 pick the gve, gve_h and gve_n limits; any other mode
					// value falls to gve_x.
					if(coopStageInfo.ConfigData.mode == 1)
					{
						useCount = (propLimit.gve_limit > selfCount)? selfCount : propLimit.gve_limit;
					}else if(coopStageInfo.ConfigData.mode == 2){
						useCount = (propLimit.gve_h_limit > selfCount)? selfCount : propLimit.gve_h_limit;
					}else if(coopStageInfo.ConfigData.mode == 3){
						useCount = (propLimit.gve_n_limit > selfCount)? selfCount : propLimit.gve_n_limit;
					}else{
						useCount = (propLimit.gve_x_limit > selfCount)? selfCount : propLimit.gve_x_limit;
					}
				}else{
					// A chapter type outside these three cases leaves useCount at 0.
					switch(SectionManager.Instance.CurChapterType)
					{
						case ChapterType.Normal:
							useCount = (propLimit.pve_limit > selfCount)? selfCount : propLimit.pve_limit;
							break;
						case ChapterType.Difficult:
							useCount = (propLimit.pve_h_limit > selfCount)? selfCount : propLimit.pve_h_limit;
							break;
						case ChapterType.NightMare:
							useCount = (propLimit.pve_n_limit > selfCount)? selfCount : propLimit.pve_n_limit;
							break;
					}
				}

				// item1_id keys the SkillBase lookup, the limits and the owned count above; the
				// entry stores the SkillBase id with the capped count as a consumable.
				EquipSkill equipSkill = new EquipSkill(-1,skillBase.id,useCount,(int)PropType.Consumable);


				skills.Add (equipSkill);
			}
		}

		// Branching happens only after skills is filled, so each path runs with the final list.
		if(_battleType == BattleType.TeamPvE)
		{
			OnClickWithGvE();

		}else if(_battleType == BattleType.PvP){
			OnClickWithPvP();
		}else{
			OnClickWithOther();
		}
	}

	private void OnClickWithGvE ()
	{
		// Set before either branch, so it is true only for Automatch and false for Room.
		CoopPage.IsAuto = _battleSubType == BattleSubType.Automatch;
		if(_battleSubType == BattleSubType.Automatch)
		{
			PopPageBase page = PageManager.Instance.PopPage("GvEMatchWaitPopPage",new object[]{_stageId,GvEMatchWaitPopPage.WaitType.auto_match});
			_matchPage = (object)page as GvEMatchWaitPopPage;
			// Room setup and callback registration come before StartMatch, so matching begins with
			// OnRoomEvent already hooked up.
			GVERoomManager.Instance.InitWithoutRoom(_stageId);
			GVERoomManager.Instance.SetRoomEventCallback(OnRoomEvent);
			// Clearing the field on close makes IsAutoMatching false, which stops OnRoomEvent from
			// forwarding to a closed popup.
			_matchPage.SetCloseCall(()=>{
				_matchPage = null;
			});
			_matchPage.StartMatch();
		}else if(_battleSubType == BattleSubType.Room)
		{
			// Room mode simply returns to the previous page.
			PageManager.Instance.Back();
		}
	}

	private bool IsAutoMatching()
	{
		return _matchPage != null && _matchPage.IsMatching();
	}

	private void OnRoomEvent(GVERoomEvent roomEvent,object[] options)
	{
		// Events are dropped unless the wait popup is open and still matching.
		if(IsAutoMatching())
		{
			_matchPage.OnRoomEvent(roomEvent,options);
		}
	}

	private void OnClickWithPvP ()
	{

	}

	private void OnClickWithOther ()
	{
		if(GlobalMiscData.TutorialPhase == TutorialPhase.Challenge)
		{
			EventDispatcher.SendEvent(TutorialChallenge.EventType.Tutorial_ClickPrepareBattle.ToString(),new object[]{});
		}

		EventDispatcher.SendEvent (TutorialMainUI.EventType.Prepare_Battle_Clicked.ToString (), new object[]{ });

		// The bless buff is applied before leaving for the assist-friend page.
		AddBlessBuff ();

		PageManager.Instance.GoPage ("SelectAssistFriendPage", new object[]{ });
	}

	public void PropBtnClicked(int index)
	{
		// index is a slot 0..2 of _selectGoodsIds.
		Assert.Be (index >= 0 && index <= 2, "[PreparePage] prop btn clicked index error = " + index);

		//取消选中
		if(_selectGoodsIds[index] == -1)
		{
			// An empty slot only raises a localized alert.
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float093"),false);
		}else{
			// A filled slot is cancelled through the widget by its goods id, not by slot index.
			selectPropsWidget.CancleSelectedProp(_selectGoodsIds[index]);
		}

	}

	/// <summary>
	/// Selecting fills the first empty slot, e.g. {5,-1,-1} plus 7 gives {5,7,-1}; with all three
	/// slots full the pick is ignored. Deselecting clears the first slot holding that goods id.
	/// </summary>
	public void PropSelected(int goodsId,Vector2 pos,bool isSelected)
	{
		// 新增
		if (isSelected) {
			for (int i = 0; i < 3; i++) {
				if (_selectGoodsIds [i] == -1) {
					_selectGoodsIds [i] = goodsId;
					break;
				}
			}
		} else { // 取消
			for (int i = 0; i < 3; i++) {
				if (_selectGoodsIds [i] == goodsId) {
					_selectGoodsIds [i] = -1;
					break;
				}
			}
		}

		// Re-evaluated because selecting a tutorial prop moves the arrow back onto the battle
		// button.
		int subLvlId = SectionManager.Instance.CurLevelId;
		UpdateHighlightArrow(subLvlId);

		// Saved per battle type, matching the load in RefreshData.
		StageManager.Instance.SaveBattlePrepareGoodsSelected(_battleType,_selectGoodsIds);
	
		RefreshUI ();
	}

	/// <summary>
	/// On a highlight sub-level the arrow first sits on the battle button; for sub-levels 11040,
	/// 11060, 11070 and 11080 it moves onto the grenade, focus fire, medkit or RPG cell when that
	/// cell is unselected and the tutorial is in the matching use or purchase-end phase.
	/// </summary>
	private void UpdateHighlightArrow(int subLevelId)
	{
		if(Booter.IsHighlightLv(subLevelId))
		{
			// 正常的箭头
			_highLightArrow.SetActive (true);
			_highLightArrow.transform.SetParent (battleButton.transform, false);

			if(subLevelId == (int)(10040 + 1000))
			{
				if (!GetGrenadeCell4Tutorial ().IsSelected) {
					if (GlobalMiscData.TutorialPhase == TutorialPhase.Grenades_Usage || GlobalMiscData.TutorialPhase == TutorialPhase.Buy_Grenades_end) {
						_highLightArrow.SetActive (true);
						_highLightArrow.transform.SetParent (GetGrenadeCell4Tutorial ().selectSignBg.transform, false);
					}
				}
			}else if(subLevelId == (int)(10060 + 1000))
			{
				if (!GetFocusFire4Tutorial ().IsSelected) {
					if (GlobalMiscData.TutorialPhase == TutorialPhase.Focus_Attack || GlobalMiscData.TutorialPhase == TutorialPhase.Buy_Focus_end) {
						_highLightArrow.SetActive (true);
						_highLightArrow.transform.SetParent (GetFocusFire4Tutorial ().selectSignBg.transform, false);
					}
				}
			}else if(subLevelId == (int)(10070 + 1000))
			{
				if (!GetMedkit4Tutorial ().IsSelected) {
					if (GlobalMiscData.TutorialPhase == TutorialPhase.Medkit || GlobalMiscData.TutorialPhase == TutorialPhase.Buy_Medkit_end) {
						_highLightArrow.SetActive (true);
						_highLightArrow.transform.SetParent (GetMedkit4Tutorial ().selectSignBg.transform, false);
					}
				}
			}else if(subLevelId == (int)(10080 + 1000))
			{
				if (!GetRPG4Tutorial ().IsSelected) {
					if (GlobalMiscData.TutorialPhase == TutorialPhase.RPG || GlobalMiscData.TutorialPhase == TutorialPhase.Buy_RPG_end) {
						_highLightArrow.SetActive (true);
						_highLightArrow.transform.SetParent (GetRPG4Tutorial ().selectSignBg.transform, false);
					}
				}
			}
		}else{
			_highLightArrow.SetActive (false);
		}
	}

	/// <summary>
	/// Three slots holding PurchaseItem ids, -1 meaning empty; RefreshData replaces the list with
	/// the saved one.
	/// </summary>
	private List<int> _selectGoodsIds = new List<int> {-1,-1,-1};	// PurchaseItem ids

	private BattleType _battleType = BattleType.NormalPvE;			//当前准备界面的战斗类型

	public Button battleButton;
	public Label lbBattleButton;

	/// <summary>
	/// Moved by UpdateHighlightArrow between the battle button and the tutorial prop cells.
	/// </summary>
	public GameObject _highLightArrow;
	public GameObject _highLightArrowChapter;	//教学章节

	public Image _imgRevivalIcon;
	public Image _imgRevivalNumBg;
	public Label _lbRevivalNum;

	/// <summary>
	/// Filled by GoBattleBtnClicked with one EquipSkill per usable selected prop.
	/// </summary>
	public static List<EquipSkill> skills;

	/**
	 * 得到下标0元素
	 */
	public PropCellWidget GetGrenadeCell4Tutorial()
	{
		return selectPropsWidget.GetGrenadeCell ();
	}

	/**
	 * 得到下标1元素
	 */
	public PropCellWidget GetFocusFire4Tutorial()
	{
		return selectPropsWidget.GetFocusFire();
	}

	/**
	 * 得到下标2元素
	 */
	public PropCellWidget GetMedkit4Tutorial()
	{
		return selectPropsWidget.GetMedkit ();
	}

	/**
	 * 得到下标3元素
	 */
	public PropCellWidget GetRPG4Tutorial()
	{
		return selectPropsWidget.GetRPG ();
	}

	private void PopMainWeaponNotEquiped()
	{
		SimplePopPage.Options opts = new SimplePopPage.Options ();
		opts.style = SimplePopPage.Style.OneBtn;
		opts.title = Ixvovik.Localization.Instance.GetText("warn001");
		opts.content = Ixvovik.Localization.Instance.GetText("warn054");
		opts.tipMBtn = Ixvovik.Localization.Instance.GetText ("button002");
		HudManager.Instance.PopSimplePopView (opts);
	}
		
	private void RefreshData ()
	{
		// For SinglePVE, stage types 0 and 1 map to NormalPvE and VehiclePvE; a missing stage,
		// another type or an unlisted mode leaves _battleType at its previous value.
		GlobalMiscData.GameMode gameMode = GlobalMiscData.Instance._gameMode;
		switch (gameMode) {
		case GlobalMiscData.GameMode.Challenge:
			_battleType = BattleType.Chlg;
			break;
		case GlobalMiscData.GameMode.PVP:
			_battleType = BattleType.PvP;
			break;
		case GlobalMiscData.GameMode.SinglePVE:
			Ixvovik.Stage stage = StageManager.Instance.GetStageWithStageLevelId (SectionManager.Instance.CurLevelId);
			if(stage != null)
			{
				if (stage.type == 0) {
					_battleType = BattleType.NormalPvE;
				} else if (stage.type == 1) {
					_battleType = BattleType.VehiclePvE;
				}
			}
			break;
		case GlobalMiscData.GameMode.TeamPVE:
			_battleType = BattleType.TeamPvE;
			break;
		default:
			break;
		}

		// Loaded after the type is known, because the saved selection is stored per battle type.
		_selectGoodsIds = StageManager.Instance.GetBattlePrepareGoodsSelected (_battleType);
	}

	private void RefreshUI ()
	{
		// goodsImgs needs one image per slot; empty slots show defaultPropSprite, filled ones show
		// the PurchaseItem's icon.
		for(int i = 0;i < _selectGoodsIds.Count;i++)
		{
			if(_selectGoodsIds[i] == -1)
			{
				goodsImgs[i].overrideSprite = defaultPropSprite;
			}else{
				PurchaseItem item = DAO<PurchaseItem>.GetById(_selectGoodsIds[i]);
				goodsImgs[i].overrideSprite = Ixvovik.ResUtil.GetPropIconByIconName(item.icon);
			}
		}


		if(_battleSubType == BattleSubType.Normal)
		{
			lbBattleButton.Key = "button031";
		}else if(_battleSubType == BattleSubType.Automatch){
			lbBattleButton.Key = "button043";
		}else if(_battleSubType == BattleSubType.Room){
			lbBattleButton.Key = "button002";
		}

		UpdateBlessDesc ();

		RefreshRevival ();
	}

	private void AttachEvent ()
	{
		// Registered in Start and removed in OnDestroy with the same handlers, so a destroyed page
		// receives no purchase events.
		EventDispatcher.RegEvent (UIEventKeyDef.UI_PP_Bless_Bought, OnBlessItemBought);

		EventDispatcher.RegEvent (UIEventKeyDef.UI_PP_Buy_Revival, OnBuyRevivalSucc);
	}

	private void DetachEvent ()
	{
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_PP_Bless_Bought, OnBlessItemBought);
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_PP_Buy_Revival, OnBuyRevivalSucc);
	}

	private object[] OnBlessItemBought (bool hasCallback, object[] options)
	{
		if (blessParticleStart != null) {
			blessParticleStart.Play ();
			// Invoke finds OnBlessParticleEnd by name, so renaming that method stops the end
			// effect; it plays 0.8 seconds after the start effect.
			this.Invoke ("OnBlessParticleEnd", 0.8f);
			UpdateBlessDesc ();
		} else {
			UpdateBlessDesc ();
		}
		return null;
	}

	private void OnBlessParticleEnd ()
	{
		if (blessParticleEnd != null) {
			blessParticleEnd.Play ();
		}
	}

	private object[] OnBuyRevivalSucc (bool hasCallback, object[] options)
	{
		RefreshRevival ();
		return null;
	}

	private void RefreshRevival ()
	{
		// Revival UI shows only for TeamPvE, with the icon's visibility taken from the stage
		// revival config; other types just hide the icon.
		if (_battleType == BattleType.TeamPvE) {
			_imgRevivalIcon.gameObject.SetActive (StageManager.Instance.IsRevivalConfig ());
			_lbRevivalNum.Text = StorageManager.Instance.GetRevivalCount ().ToString ();
		} else {
			_imgRevivalIcon.gameObject.SetActive (false);
		}
	}

	private void UpdateBlessDesc ()
	{
		if (blessDesc == null) {
			return;
		}

		int value;
		// value is a percentage, e.g. 10 with description text D shows D10%; a missing bless or 0
		// clears the text.
		BlessItem bless_data = StoreManager.Instance.GetBlessDataWithGameMode (GlobalMiscData.Instance._gameMode, out value);
		if (bless_data == null || value == 0) {
			blessDesc.Text = string.Empty;
		} else {
			blessDesc.Text = string.Format ("{0}{1}%", Localization.Instance.GetText (bless_data.desc), value);
		}
	}

	private void AddBlessBuff ()
	{
		// Global buffs and both factors are reset first, so a bless from an earlier battle doesn't
		// carry over, even when no bless applies now.
		PVEGameManager.Instance.ClearGlobalBuff ();
		PVEGameManager.Instance.scoreFactorOfBuff = 1f;
		PVEGameManager.Instance.expFactorOfBuff = 1f;

		int value;
		BlessItem bless_data = StoreManager.Instance.GetBlessDataWithGameMode (GlobalMiscData.Instance._gameMode, out value);
		if (bless_data == null || value == 0) {
			return;
		}
		Buff buff = null;
		BuffType buffType = BuffType.None;
		BuffTargetType targetType = BuffTargetType.None;
		BuffValueType valueType = BuffValueType.None;
		// factor is value as a fraction, e.g. 15 gives 0.15; armor, damage and HP buffs use it as
		// a Percent value, crit as a FixNumber.
		float factor = value * 0.01f;
		switch((BlessType)bless_data.type)
		{
		case BlessType.UpAideArmor:
			buff = new Amor_Add_Buff ();
			buffType = BuffType.Amor_Add;
			valueType = BuffValueType.Percent;
			targetType = BuffTargetType.Lansquenet;
			factor = value * 0.01f;
			break;
		case BlessType.UpAideCrit:
			buff = new CritRate_Add_Buff ();
			buffType = BuffType.CritRate_Add;
			valueType = BuffValueType.FixNumber;
			targetType = BuffTargetType.Lansquenet;
			factor = value * 0.01f;
			break;
		case BlessType.UpAideDamage:
			buff = new Attack_Add_Buff ();
			buffType = BuffType.Attack_Add;
			valueType = BuffValueType.Percent;
			targetType = BuffTargetType.Lansquenet;
			factor = value * 0.01f;
			break;
		case BlessType.UpAideHP:
			buff = new HP_Add_Buff ();
			buffType = BuffType.HP_Add;
			valueType = BuffValueType.Percent;
			targetType = BuffTargetType.Lansquenet;
			factor = value * 0.01f;
			break;
		case BlessType.UpPlayerArmor:
			buff = new Amor_Add_Buff ();
			buffType = BuffType.Amor_Add;
			valueType = BuffValueType.Percent;
			targetType = BuffTargetType.Player;
			factor = value * 0.01f;
			break;
		case BlessType.UpPlayerCrit:
			buff = new CritRate_Add_Buff ();
			buffType = BuffType.CritRate_Add;
			valueType = BuffValueType.FixNumber;
			targetType = BuffTargetType.Player;
			factor = value * 0.01f;
			break;
		case BlessType.UpPlayerDamage:
			buff = new Attack_Add_Buff ();
			buffType = BuffType.Attack_Add;
			valueType = BuffValueType.Percent;
			targetType = BuffTargetType.Player;
			factor = value * 0.01f;
			break;
		case BlessType.UpPlayerHP:
			buff = new HP_Add_Buff ();
			buffType = BuffType.HP_Add;
			valueType = BuffValueType.Percent;
			targetType = BuffTargetType.Player;
			factor = value * 0.01f;
			break;
		// Exp and score blesses set a multiplier instead of a buff, e.g. 15 gives 1.15, so buff
		// stays null.
		case BlessType.UpExp:
			PVEGameManager.Instance.expFactorOfBuff = 1f + value * 0.01f;
			break;
		case BlessType.UpScore:
			PVEGameManager.Instance.scoreFactorOfBuff = 1f + value * 0.01f;
			break;
		}

		// Unmatched bless types also leave buff null, so nothing is added.
		if (buff != null) {
			buff.Init (buffType, valueType, targetType, -1f, factor);
			PVEGameManager.Instance.AddGlobalBuffData (buff);
		}
	}
}
