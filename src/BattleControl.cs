/*
 * Runs the battle HUD: serialized groups of buttons and images that forward input to the local
 * player's AI agent. Init builds the fire trigger and a sprite-name lookup, InitWeapons fills the
 * weapon slot and ammo texts, and InitItemCount creates one skill button for each new skill id
 * inside the positions slots. Button handlers look up the player from ActorManager on every call,
 * while callbacks such as OnEquipWeapon, OnFireAmmo, OnReloadOver and OnPlayerStateChange refresh
 * the display. skillMap, keyed by skill id, is shared by the cooldown, item count, lookup and
 * pickup animation code, and weaponIconMap pairs weapon instance ids with icons for slot swaps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using UnityEngine.EventSystems;
using Ixvovik;

[Serializable]
public class BattleControl : MonoBehaviour
{
	/// <summary>
	/// Controls along the top bar, assigned in the inspector; Btn_Top_reload holds the ammo texts
	/// that InitWeapons, OnFireAmmo and OnReloadOver write.
	/// </summary>
	[Serializable]
	public class Top
	{
		public Image masterWeapon;
		public Image secondWeapon;

		public Button btn_weaponSwitch;
        public Button NewBtn_weaponSwitch;
		public Button btn_Pause;

		public GameObject _btnClickWarning;
		public Button Btn_Top_reload;
	}

   /// <summary>
   /// btn_Fire gets its press and release entries from InitFireBtn, not from the inspector.
   /// </summary>
   [Serializable]
    public class Bottom
    {
		public EventTrigger btn_Fire;
		public RectTransform node_Skill;
		public Button btn_Crouch;
		public Button btn_Reload;
		public Button btn_God;
	}

	[Serializable]
	public class Middle
	{
		public Button btn_MoveLeft;
		public Button btn_MoveRight;
	}

	public class CoolDown
	{
		public CoolDownController cd_RPG;
		public CoolDownController cd_Grenade;
	}

	public class ItemCount
	{
		public Text count_Grenade;
		public Text count_RPG;
	}

	public Top top;
	public Bottom bottom;
	public Middle middle;
	public CoolDown coolDown;
	/// <summary>
	/// Init copies these into iconMap keyed by each sprite's name, so two sprites with the same
	/// name make Dictionary.Add throw.
	/// </summary>
	public Sprite[] skillIcons;

	/// <summary>
	/// Maps a skill id to its spawned button; its Count also picks the next free entry in
	/// positions, and no code here removes entries.
	/// </summary>
	private Dictionary<int, SkillUIItem> skillMap = new Dictionary<int, SkillUIItem>();
	private Dictionary<string, Sprite> iconMap = new Dictionary<string, Sprite>();
	/// <summary>
	/// Maps a weapon instance id from GetInstanceID to its icon sprite; InitWeapons fills it and
	/// OnEquipWeapon reads it.
	/// </summary>
	private Dictionary<int, Sprite> weaponIconMap = new Dictionary<int, Sprite>();

	/// <summary>
	/// Parent slots for skill buttons, filled in order, so the n-th distinct skill goes under
	/// positions[n].
	/// </summary>
	public Transform[] positions;
	private int ammoInCharge;
	public Dictionary<string, Sprite> IconMap 
	{
		get { return iconMap;}
	}

    public GameObject SwitchWeaponPanel;
    public GameObject HPPanel;
    public GameObject TimePanel;
    public GameObject TouchIndicator;
    public GameObject TouchLayer;
    static BattleControl _instance;
    public GameObject CrossHair_Default;
    public GameObject CrossHair_Lighting;
    public GameObject CrossHair_RPG;
    public GameObject CrossHair_Other;
    public GameObject SwitchWeaponButton;

    /// <summary> 左移按钮，供脚本操作 </summary>
    public Button MoveLeft
	{
		get
		{
            return middle.btn_MoveLeft;
		}
	}

	/// <summary> 右移按钮，供脚本操作 </summary>
    public Button MoveRight
    {
        get
        {
            return middle.btn_MoveRight; 
        }
    }

	/// <summary> 换弹按钮，供脚本操作 </summary>
    public Button Reload
    {
        get
        {
            return bottom.btn_Reload;
        }
    }

	/// <summary>
	/// 副武器切换按钮
	/// </summary>
	/// <value>The new weapon switch.</value>
    public Button NewWeaponSwitch
    {
        get
        {
            return top.NewBtn_weaponSwitch;
        }
    }
	
	/// <summary>
	/// 蹲膝按钮
	/// </summary>
	/// <value>The crouch.</value>
    public Button Crouch
    {
        get
        {
            return bottom.btn_Crouch;
        }
    }

	/// <summary>
	/// 射击触发器
	/// </summary>
	/// <value>The fire.</value>
    public EventTrigger Fire
    {
        get
        {
            return bottom.btn_Fire;
        }
    }

	/// <summary>
	/// 暂停按钮
	/// </summary>
	/// <value>The pause.</value>
    public Button Pause
	{
		get
		{
            return top.btn_Pause;
		}
	}

    public static BattleControl Instance
    {
        get
        {
            return _instance;
        }
    }

	/// <summary>
	/// 初始化方法
	/// </summary>
    public void Init()
    {
        // The fire trigger entries are rebuilt first, then iconMap is filled; calling Init a
        // second time throws on the duplicate iconMap keys.
        InitFireBtn();

        for (int i = 0; i < skillIcons.Length; ++i)
            iconMap.Add(skillIcons[i].name, skillIcons[i]);
        
        if (GlobalMiscData.Instance.isPVPGame())
        {
            // pk游戏隐藏无敌按钮
            bottom.btn_God.gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// 初始化武器槽绑定按钮/图标
	/// </summary>
	/// <param name="weapon">主武器实例</param>
	/// <param name="weaponSKili">副武器技能</param>
    public void InitWeapons(HWeapon weapon, HSkillRoutine weaponSKili)
    {
        // A null weapon leaves the slot and the ammo texts as they are. The icon is stored under
        // the weapon's instance id so that a later OnEquipWeapon with that id can swap it into the
        // master slot; adding the same weapon twice throws in weaponIconMap.Add.
        if (weapon != null)
        {
            var propIcon = StorageManager.Instance.GetPropIconByPropId(weapon.WeaponInfo.id);
            if (propIcon != null)
            {                                
                top.masterWeapon.sprite = propIcon;
                top.masterWeapon.color = Color.white;
                weaponIconMap.Add(weapon.GetInstanceID(), propIcon);
            }
			//设置弹药信息				

			var ammoText = top.Btn_Top_reload.transform.FindChild("Text").GetComponent<Text>();
			// Two children of the top reload button are found by name: "Text" gets the current
			// ammo and "TextTotal" the ammo per charge. For example, CurrAmmo 12 and
			// _ammoPerCharge 30 show as 12 and 30.
			var ammoText1 = top.Btn_Top_reload.transform.FindChild("TextTotal").GetComponent<Text>();
			if (ammoText != null && ammoText1 != null)
			{
				ammoText.text = weapon.CurrAmmo.ToString();
			}
			ammoText1.text = weapon._ammoPerCharge.ToString();

			// The secondary switch button takes an icon chosen by ResUtil from the secondary
			// skill's base data, so weaponSKili must be non-null whenever weapon is.
			NewWeaponSwitch.gameObject.GetComponent<Image>().overrideSprite = Ixvovik.ResUtil.GetWeaponPropIconByWeaponSubType(weaponSKili._skillBaseData,false);
        
        }
    }

    private void InitFireBtn()
    {
		// Any triggers set in the inspector are replaced, leaving only these two entries:
		// PointerDown starts firing and PointerUp stops it, which gives hold-to-fire.
		this.bottom.btn_Fire.triggers = new List<EventTrigger.Entry> ();
		EventTrigger.Entry one = new EventTrigger.Entry();
		one.eventID = EventTriggerType.PointerDown;
		one.callback = new EventTrigger.TriggerEvent();
		one.callback.AddListener(OnFireBtnPress);

		EventTrigger.Entry two = new EventTrigger.Entry();
		two.eventID = EventTriggerType.PointerUp;
		two.callback = new EventTrigger.TriggerEvent();
		two.callback.AddListener(OnFireBtnRelease);

		this.bottom.btn_Fire.triggers.Add(one);
		this.bottom.btn_Fire.triggers.Add(two);
    }
	
	/// <summary>
	/// 初始化技能UI
	/// </summary>
	/// <param name="skills">Skills.</param>
    public void InitItemCount(List<EquipSkill> skills)
    {
        // A null list leaves the skill bar unchanged.
        if (skills == null)
            return;

        for (int i = 0; i < skills.Count; ++i)
        {
			int dat = skills[i].skillId;
            // Each skill id gets a single button; a repeated id, in this list or in a later call,
            // adds nothing.
            if (!skillMap.ContainsKey(dat))
            {
                // 添加UI
                var prefab = ResManager.GetInstance().Load("Prefabs/Pve/Skill_UI_Item");
                var obj = Instantiate(prefab) as GameObject;
                // Because SetParent below passes false, this local offset is kept relative to the
                // slot. The slot index is skillMap.Count, read before the Add at the end of this
                // block, so the first new skill goes to positions[0] and the second to
                // positions[1]; more distinct skills than positions makes that index throw.
                obj.transform.localPosition = new Vector3(0, -40, 0);
                // 参数
                var uiItem = obj.GetComponent<SkillUIItem>();
                uiItem.Init(skills[i], this);

                // 挂到父节点
                obj.transform.SetParent(positions[skillMap.Count], false);
                RectTransform rt = obj.GetComponent<RectTransform>();

                // 绑定使用技能
                Button btn = obj.GetComponent<Button>();
                // The handler looks up the live player and its SkillMap on every click, so it
                // checks the current count and not the one passed to Init. It returns without
                // acting when the player lacks the skill or has none left.
                btn.onClick.AddListener(() =>
                {
                    EventDispatcher.SendEvent("SwitchSubWeapon");
                    var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;

                    EquipSkill itm = null;
                    if (! player.AcOwner.SkillMap.TryGetValue(uiItem.skillId, out itm))
                        return;

                    if (itm.Count <= 0)
                        return;
                    // For skill ids 1001, 1002 and 1008 a click is refused while the player is
                    // moving; other ids can be used on the move.
                    if (dat == 1001 || dat == 1002 || dat == 1008)
                    {
                        if (player.IsMoving())
                            return;
                    }
                    // When a skill is already readied (_onSkill), a click calls UseOnReadySkill
                    // instead of starting the clicked skill. Otherwise the clicked skill starts
                    // only if CanUseSkillById allows it.
                    if (player._onSkill)
                    {
                        player._weaponManager.UseOnReadySkill();
                    }
                    else if(player._weaponManager.CanUseSkillById(uiItem.skillId))
                    {
                        player._weaponManager.UseSkillById(uiItem.skillId, null);
                    }
                });
                skillMap.Add(dat, uiItem);
            }
            else
            {
                var uiItem_old = skillMap[dat];
                RectTransform transform_old = uiItem_old.gameObject.GetComponent<RectTransform>();
            }
        }
    }

	/// <summary>
	/// 暂停按钮绑定事件
	/// </summary>
    public void OnPauseBtnClick()
    {
        // 弹出暂停菜单
        if (!GlobalMiscData.Instance.isPVPGame())
            Time.timeScale = 0;

        // Time is frozen only outside PVP, where timeScale 0 halts scaled-time updates; in PVP the
        // pause menu opens while play continues.
        PVEUIManager.Instance.ShowPause();
    }

	/// <summary>
	/// 射击触发器绑定事件，开始射击
	/// </summary>
    public void OnFireBtnPress(BaseEventData arg0)
    {
        // Outside PVP, a fire press while moving is ignored; in PVP firing works on the move.
        var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        if (!GlobalMiscData.Instance.isPVPGame() && player.IsMoving())
            return;

        // With a skill readied, the press goes to useAllSkill instead of normal fire.
        if (player._onSkill)
        {
            player._weaponManager.useAllSkill(player);
        }
        else
        {
            player.StartFire();

            // Tutorial hook: only in the TUTORIAL_03 level, during the Switch_SubWeapon phase, and
            // when FireUnlock returns true, the teaching stage ends and DelayShowEnegy is
            // scheduled 10 seconds later. Invoke runs on scaled time, so a pause with timeScale 0
            // also holds this delay.
            if (GlobalMiscData.TutorialPhase == TutorialPhase.Switch_SubWeapon &&
                Application.loadedLevelName == GameRoot.TUTORIAL_03 &&
                (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer).tutorial.FireUnlock())
            {
                EventDispatcher.SendEvent("BattleTeachEnd");
                Invoke("DelayShowEnegy", 10);
            }
            // Once that tutorial has reached End in the same level, every fire press calls both
            // _lansquenetMng trigger starters.
            if (Application.loadedLevelName == GameRoot.TUTORIAL_03 && GlobalMiscData.TutorialPhase == TutorialPhase.End)
            {
                player._lansquenetMng.startTriggerLansSwitchWeapon();
                player._lansquenetMng.startTriggerLansFire();
            }
        }
    }

    /// <summary>
    /// Invoke calls this by name as a string, so renaming it breaks the delayed event without any
    /// compile error.
    /// </summary>
    void DelayShowEnegy()
    {
        EventDispatcher.SendEvent("SwitchSubWeapon");
    }

	/// <summary>
	/// 切换武器,改变Image
	/// </summary>
	/// <param name="weaponInsId">Weapon instance id.</param>
    public void OnEquipWeapon(int weaponInsId, int ammo, int ammoPerCharge)
    {
        Sprite sprite = null;
        // Weapons with no recorded icon are ignored, and so is an icon that is already in the
        // master slot.
        if (weaponIconMap.TryGetValue(weaponInsId, out sprite))
        {
            if (top.masterWeapon.sprite != sprite)
            {
                // The swap needs a sprite in the secondary slot. For example, with master A and
                // secondary B, equipping the weapon whose icon is B gives master B and secondary
                // A. An empty secondary slot leaves both slots unchanged.
                if (top.secondWeapon.sprite != null)
                {
                    var tmpSprite = top.masterWeapon.sprite;
                    top.masterWeapon.sprite = sprite;
                    top.secondWeapon.sprite = tmpSprite;

                    ammoInCharge = ammoPerCharge;
                    // The ammo count goes to the first Text under btn_Reload, while OnFireAmmo and
                    // OnReloadOver write to Btn_Top_reload.
                    bottom.btn_Reload.GetComponentInChildren<Text>().text = ammo.ToString();
                }
                else
                { 
                    // 副武器弹空重装后，武器槽不显示副武器，只能手动切换武器
                }
            }
        }
    }

	/// <summary>
	/// 左移按钮绑定事件
	/// </summary>
    public void OnLeftBtnClick()
    {
        // Firing stops before the move to the left bunker; OnRightBtnClick does the same for the
        // right side.
        var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        player.StopFire();
        player.GoLeftBunker();

    }

	/// <summary>
	/// 右移按钮绑定事件
	/// </summary>
    public void OnRightBtnClick()
    {
        var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        player.StopFire();
        player.GoRightBunker();

    }

	/// <summary>
	/// 换弹按钮绑定事件
	/// </summary>
    public void OnReloadBtnClick()
    {
        var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;

        // OnWeaponChangeBtnClick sets state 2 after switching to the secondary. A reload in state
        // 2 first switches back, then runs ReloadDelayer 0.5 seconds later by name on scaled time,
        // and the tutorial Click_Reload event is not sent on this path.
        if (player._weaponManager.WeaponChangeState == 2)
        {
            OnWeaponChangeBtnClick();
            Invoke("ReloadDelayer", 0.5f);
            return;
        }
        EventDispatcher.SendEvent(TutorialEventType.Click_Reload.ToString());
        player.ReloadAmmo();
    }
    void ReloadDelayer()
    {
        // Looks up the player again instead of keeping the one from OnReloadBtnClick.
        var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        player.ReloadAmmo();
    }
	/// <summary>
	/// 武器切换按钮绑定事件
	/// </summary>
    public void OnWeaponChangeBtnClick()
    {
		var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;  
		player.StopFire ();
		// When BattleUtil.checkEnergy fails, the switch is refused only from state 1; from any
		// other state, switching back still goes ahead.
		if (!BattleUtil.checkEnergy (player)) {
			if(player._weaponManager.WeaponChangeState==1){
				return;
			}
		} 

		if (GlobalMiscData.TutorialPhase == TutorialPhase.Switch_SubWeapon)
        {
            EventDispatcher.SendEvent("SwitchSubWeapon");
            (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer).tutorial.OnSubSwitch();
        }

		// WeaponChangeState works as a toggle: 1 moves to the secondary skill weapon and sets 2,
		// and any other value moves to the master weapon and sets 1. Each flip happens only while
		// Phase is None; otherwise crosshairs and state stay the same, but SwichWeapon below is
		// still called.
		switch (player._weaponManager.WeaponChangeState) {
		case 1:
			//主武器当前状态是需要更换状态，已经可以执行并且还没冷却完成
			if (player._weaponManager.Phase == PVEWeaponManager.SwitchPhase.None)
			{
				// weaponSkills[0] is treated as the secondary. Rocket and LightingGun each get
				// their own aim crosshair, with the matching object shown and the other hidden;
				// other types change only the sub crosshair.
				PVEUIManager.Instance.crosshairMng.ChangeWeaponSubCrosshair(player._weaponManager.weaponSkills[0]._type, !player.IsStand ());
				if (player._weaponManager.weaponSkills [0]._type == WeaponType.Rocket) {
					PVEUIManager.Instance.crosshairMng.ShowUseItemCrosshair (CrosshairType.RocketAim);
					CrossHair_RPG.gameObject.SetActive (true);
					CrossHair_Lighting.gameObject.SetActive (false);
				} else if (player._weaponManager.weaponSkills [0]._type == WeaponType.LightingGun) {
					PVEUIManager.Instance.crosshairMng.ShowUseItemCrosshair (CrosshairType.LightAim);
					CrossHair_RPG.gameObject.SetActive (false);
					CrossHair_Lighting.gameObject.SetActive (true);
				}
				// 特殊处理：角色不在站立状态时，直接弹出准星框。
				if (player.StateMech._state == AI_STATE.Hiding || player.StateMech._state == AI_STATE.Move ) {
					CrossHair_RPG.gameObject.SetActive (false);
					CrossHair_Lighting.gameObject.SetActive (false);
				} else if (player.StateMech._state == AI_STATE.Std) {
					if (player._weaponManager.weaponSkills [0]._type == WeaponType.Rocket) {
						CrossHair_RPG.gameObject.SetActive (true);
					}
					if (player._weaponManager.weaponSkills [0]._type == WeaponType.LightingGun) {
						CrossHair_Lighting.gameObject.SetActive (true);
					}
				}
				player._weaponManager.WeaponChangeState = 2;
			}
			break;
		default:
			// Returning to the master weapon: Hiding shows the default crosshair, Std shows
			// CrossHair_Other and hides the default, and other states leave the objects as they
			// are.
			if (player._weaponManager.Phase == PVEWeaponManager.SwitchPhase.None)
			{
				PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(player._weaponManager.MasterWeapon, true);
				if (player.StateMech._state == AI_STATE.Hiding) {
					CrossHair_Default.gameObject.SetActive (true);
				} else if (player.StateMech._state == AI_STATE.Std) {
					CrossHair_Other.gameObject.SetActive (true);
					CrossHair_Default.gameObject.SetActive (false);
				}
				player._weaponManager.WeaponChangeState = 1;
			}
			break;
		}
		// Every call that passes the energy check sends the tutorial event and calls SwichWeapon,
		// whichever branch ran, and then hides the click warning.
		EventDispatcher.SendEvent (TutorialSniper.EventType.Tutorial_Click_SwitchWeapon.ToString());
		player.SwichWeapon();
		top._btnClickWarning.SetActive (false);
    }

	/// <summary>
	/// 蹲膝按钮绑定事件
	/// </summary>
    public void OnCrouchBtnClick()
    {
        var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        // Crouch is refused while firing, while a skill is readied, when not standing, or outside
        // PVP while moving; any one of these checks blocks it.
        if (player.IsFiring)
            return;

        if (player._onSkill)
            return;

        if (!player.IsStanded())
            return;

		if (!GlobalMiscData.Instance.isPVPGame() && player.IsMoving())
			return;

        player.Crouch();
    }

	/// <summary>
	/// 射击触发器绑定事件，停止射击
	/// </summary>
    public void OnFireBtnRelease(BaseEventData arg0)
    {
		var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        player.StopFire();
    }

	/// <summary>
	/// 无敌按钮绑定事件
	/// </summary>
    public void OnClickGod()
    {
        // The loop always takes index 0 and ends only when list.Count reaches zero, so killSelf
        // must remove each pawn from the list this reads.
        var list = Pawn.AlivedPawns;
        while (list.Count > 0)
        {
            list[0].killSelf();
        }
    }

    /// <summary>
    /// Hides the touch layer and its indicator together; ShowTouchlayer below shows both again.
    /// </summary>
    public void HideTouchlayer()
    {
        TouchLayer.SetActive(false);
        TouchIndicator.SetActive(false);
    }

    public void ShowTouchlayer()
    {
        TouchLayer.SetActive(true);
        TouchIndicator.SetActive(true);
    }

    /// <summary>
    /// Only cur is shown, in the first Text found under Btn_Top_reload; total is stored in
    /// ammoInCharge and not displayed.
    /// </summary>
    public void OnFireAmmo(int cur, int total)
    {
        ammoInCharge = total;
        var text = top.Btn_Top_reload.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = cur.ToString();
        }
    }

    public void OnMoveToBunker(Bunker bunker)
    {
        // Hides a move button when the bunker has no neighbour on that side; OnPlayerStateChange
        // shows both again on entering Move.
        if (bunker._leftBunker == null)
            middle.btn_MoveLeft.gameObject.SetActive(false);
        if (bunker._rightBunker == null)
            middle.btn_MoveRight.gameObject.SetActive(false);
    }

    public void OnReloadOver(HWeapon weapon)
    {
        // After a reload, the top button shows the refilled CurrAmmo; the text update is skipped
        // when btn_Reload is unassigned.
        ammoInCharge = weapon._ammoPerCharge;
        if (bottom.btn_Reload != null)
        {
			var text = top.Btn_Top_reload.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = weapon.CurrAmmo.ToString();
            }
        }
    }

    /// <summary>
    /// The crouch button is drawn at full alpha only in Std and at half alpha otherwise; entering
    /// Move shows both move buttons again, undoing OnMoveToBunker, and other states leave them as
    /// they are.
    /// </summary>
    public void OnPlayerStateChange(AI_STATE state)
    {
        // 状态为站立，则蹲膝按钮可使用
        if (state == AI_STATE.Std)
            bottom.btn_Crouch.image.color = new Color(1f, 1f, 1f, 1f);
        else
            bottom.btn_Crouch.image.color = new Color(1f, 1f, 1f, 0.5f);

        // 状态为移动，则左右移动按钮可用
        if (state == AI_STATE.Move)
        {
            middle.btn_MoveLeft.gameObject.SetActive(true);
            middle.btn_MoveRight.gameObject.SetActive(true);
        }
    }

    /// <summary> 使用技能后触发CD </summary>
    /// <param name="skillId">Skill identifier.</param>
    /// <param name="cd">Cooldown.</param>
    public void ShowCoolDownBySkillId(int skillId, float cd)
    {
        // Skills without a button in skillMap get no cooldown display.
        if (skillMap.ContainsKey(skillId))
        {
            var skill = skillMap[skillId];
            skill.cooldownController.ShowCoolDown(cd);
        }
    }

    public void EnableSwitchWeapon(bool isEnable)
    {
    }

    public void UpdateItemCount(EquipSkill es, ItemOpType type)
    {
        SkillUIItem item = null;
        // Updates for skills that InitItemCount never added are ignored.
        if (skillMap.TryGetValue(es.skillId, out item))
        {
            item.UpdateSkillItem(es, type);
        }
    }
	
	/// <summary>
	/// 根据ID返回技能UI
	/// </summary>
	/// <returns>The U.</returns>
	/// <param name="id">Identifier.</param>
    SkillUIItem GetUIItemByID(int id)
    {
        // Returns null for any id that has no button.
        if (skillMap == null || !skillMap.ContainsKey(id))
            return null;
        return skillMap [id];
    }

	/// <summary>
	/// These four getters look up fixed ids and each returns null until InitItemCount has created a
	/// button for that id.
	/// </summary>
	public SkillUIItem GetGrenadeUIItem()
	{
		return GetUIItemByID(1001);
	}

	public SkillUIItem GetFocusFireUIItem()
	{
		return GetUIItemByID(1004);
	}

	public SkillUIItem GetMedcalkitUIItem()
	{
		 return GetUIItemByID(1003);
	}

	public SkillUIItem GetRPGUIItem()
	{
		return GetUIItemByID(1002);
	}

	/// <summary>
	/// 播放战场技能图标飞入动画
	/// </summary>
	/// <param name="skillId">Skill identifier.</param>
	/// <param name="pos">Position.</param>
	/// <param name="count">Count.</param>
    public void PickSkillItem(int skillId, Vector3 pos, int count)
    {
        // The animation is parented under PVEUIManager with worldPositionStays false, then placed
        // in world space at pos.
        GameObject ani = Instantiate(Resources.Load("Prefabs/Pve/PickSkillItemAni")) as GameObject;
        ani.transform.SetParent(PVEUIManager.Instance.transform, false);
        ani.transform.position = pos;
        PickSkillItemAni controller = ani.GetComponent<PickSkillItemAni>();
        // Target point: this skill's existing icon if it has one, otherwise the next free slot in
        // positions, otherwise Vector3.zero when all slots are used.
        Vector3 nodePosition = Vector3.zero;
        
        // 如果已有该战场技能，从对应的UI飞入；否则找到第一个空节点飞入.
        if(skillMap.ContainsKey(skillId))
        {
            // 目标战场技能已拥有，设置为相应战场技能飞入终点
            nodePosition = skillMap[skillId].icon.transform.position;
        }
        else if(skillMap.Count < positions.Length)
        {
            // 战场技能获得新技能
            // 找到目标节点，设置为终点
            nodePosition = positions[skillMap.Count].transform.position;
            // Each pass overwrites y, so the target takes the icon y of the last entry enumerated
            // and lines up with the existing icons; with an empty skillMap the slot's own y stays.
            foreach (var itm in skillMap)
            {
                // 但是Y要一直用用目前战斗条中的技能节点的Y坐标                
                nodePosition.y = itm.Value.icon.transform.position.y;
            }
        }
		Log.D ("[Focus Item] Pos >>>>>{0}", nodePosition);
        controller.Init(skillId, count);
        // When the animation finishes, the callback credits the pickup to the local player unless
        // the returned id is 0.
        controller.PlayAni(pos, nodePosition, (id, cnt) =>
        {
            Log.D(">>>>> Pick skillID = {0} >>>>>", id);
            if (id != 0)
            {
                ActorManager.Instance.LocalPlayer.PickedUpSkill(id, cnt);
            }
        });
    }

}
