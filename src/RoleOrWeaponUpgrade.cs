/*
 * Drives the team upgrade page, switching between the player and three mercenary slots through the
 * _curTag field. UpgradeChange checks unlock rules, records the chosen tag and toggles the Player,
 * Robot and join-up views. RefreshUI then initialises the robot and weapon widgets for that tag
 * and raises the static OnChangeSlot event for occupied slots. The button handlers read _curTag to
 * open the matching role page or the mercenary selection page.
 */
using UnityEngine;
using DG.Tweening;
using Ixvovik;
using UnityEngine.UI;
using System;

public class RoleOrWeaponUpgrade : PageBase
{
    public delegate void slotID(int x);
    /// <summary>
    /// Raised with a zero-based slot index whenever RefreshUI lands on an occupied mercenary slot;
    /// being static, its subscribers are shared by every instance of the page.
    /// </summary>
    public static event slotID OnChangeSlot;



    WeaponData weaponData;
        public TeamWeaponWidget _MainWeapon;//主要的武器
        public TeamWeaponWidget _lansWeapon;
    public RobotrWidgets _Robotwidget;
        public GameObject updatePlayerButton;
        public Button back;
        public GameObject masterWeapon;
        public Button changeWeaponButton;
        public GameObject switchButton;
        public Button infoButton;
        public Button updateWeaponButton;
        public Button ChagneLansq;
        public Button UpLansq;

        //调换界面；
        public GameObject Player;
        public GameObject Robot;
        public GameObject LansqBtn;
        public PlayerWidgets playerWidgets;


    /// <summary>
    /// Kept on the instance, so a later Init reopens the same member rather than resetting to the
    /// player.
    /// </summary>
    private TeamMemberType _curTag = TeamMemberType.Player;
    private TopMenu topback = new TopMenu();
    private static Action rl;



    public override void Init(params object[] options)
    {
        base.Init(options);
        #region 新方法

        if (_MainWeapon != null)
        {
            _MainWeapon.Init(new object[] { 0, WeaponPosType.Primary, WeaponPosType.Secondary });
        }
        // The player needs no unlock checks, so it goes straight to RefreshUI; a mercenary tag is
        // routed through UpgradeChange so its stage and level requirements are checked again.
        if (_curTag == TeamMemberType.Player)
        {
            RefreshUI();
        }
        else
            UpgradeChange((int)_curTag);
        #endregion
    }


        public  void BattleBtn() {
            PageManager.Instance.GoPage("UpgradePage");    
        }
    public void UpgradeBtnClicked()
    {
        // Mercenary tags pass both the raw slot value from the server data and its zero-based
        // index to the role page; the vehicle tag does nothing and unknown tags only log.
        switch (_curTag)
        {
            case TeamMemberType.Player:

                EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_UpgradePlayer_Upgrade.ToString());
               PageManager.Instance.GoPage("MainRolePage");
                 break;
            case TeamMemberType.Lans_1:
                PageManager.Instance.GoPage("LansquenetRolePage", UserRoleManager.Instance.userRoleInfo.srvData.slots[0], 0);
                break;
            case TeamMemberType.Lans_2:
                PageManager.Instance.GoPage("LansquenetRolePage", UserRoleManager.Instance.userRoleInfo.srvData.slots[1], 1);
                break;
            case TeamMemberType.Lans_3:
                PageManager.Instance.GoPage("LansquenetRolePage", UserRoleManager.Instance.userRoleInfo.srvData.slots[2], 2);
                break;
            case TeamMemberType.vehicle:

                break;
            default:
                Debug.Log("[CommandoButtomMenu] UpgradeBtnClicked Error");
                break;
        }

        
    }

    #region 工具函数
    /// <summary>
    /// 弹出没有佣兵可加入的页面；
    /// </summary>
    private void PopNoLansJoinUpView()
    {
        // Builds a one-button popup with a close cross and localised texts; its button opens the
        // store page with arguments 1 and 1.
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.OneBtn;
        options.needX = true;
        options.title = Localization.Instance.GetText("warn001");
        options.content = Localization.Instance.GetText("warn012");
        options.tipMBtn = Localization.Instance.GetText("button103");
        options.actionMBtn = () =>
        {
            PageManager.Instance.GoPage("StorePage", 1,1);
        };
        HudManager.Instance.PopSimplePopView(options);

    }

    /// <summary>
    /// Switches the shown member to the tag whose integer value is index. Nothing changes until
    /// stage level 11010 is won, and for any index other than 1 the player's level must also reach
    /// the unlock level of _unlockCondDict[index - 1], so index 3 checks entry 2.
    /// </summary>
    public void UpgradeChange(int index)

        //升级的Player的切换
    {
        if (!StageManager.Instance.IsStageLevelWin(11010))
        {
            HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("mp013"), "1-2"), false);
            return;
        }
        //判断是否有佣兵
        if (UserRoleManager.Instance.userRoleInfo.srvData.slots[0] == 0 && (int)GlobalMiscData.TutorialPhase < (int)TutorialPhase.Buy_Grenades_Wait) 
        {
                // The tutorial event is sent only while the first mercenary slot is empty and the
                // tutorial has not reached Buy_Grenades_Wait.
                EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_LansquenetUpgrade.ToString());
        }
        // The upgrade button is shown up front and hidden again below only when the chosen
        // mercenary slot is empty.
        updatePlayerButton.SetActive(true);
        //得到level
        if (index != 1)
        {
            int level = UserRoleManager.Instance.userRoleInfo.srvData.lv;
            int vip = UserRoleManager.Instance.userRoleInfo.srvData.vip;
            if (level < _Robotwidget._ConmmandoBottomMenu._unlockCondDict[index - 1].unlock_lv)
            {
                HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("float001"), _Robotwidget._ConmmandoBottomMenu._unlockCondDict[index - 1].unlock_lv), false);
                return;
            }
        }
        
            switch ((TeamMemberType)index)
            {
                case TeamMemberType.Player:
                    _curTag = TeamMemberType.Player;
                   Player.SetActive(true);
                   Robot.SetActive(false);
                   UpLansq.gameObject.SetActive(false);
                    break;
                case TeamMemberType.Lans_1:
                    _curTag = TeamMemberType.Lans_1;
                    break;
                case TeamMemberType.Lans_2:
                    _curTag = TeamMemberType.Lans_2;
                    break;
                case TeamMemberType.Lans_3:
                    _curTag = TeamMemberType.Lans_3;
                    break;
            }

            if (index != 1)
            {
                // UpgradeBtnClicked reads Lans_1 from slots[0], and here slots[(int)_curTag - 2]
                // is read for each non-player tag, so the three mercenary tags map to indexes 0 to
                // 2. A zero entry means an empty slot, which shows the join-up button instead of
                // the robot.
                if (UserRoleManager.Instance.userRoleInfo.srvData.slots[(int)_curTag - 2] != 0)
                {
                    Player.SetActive(false);
                    Robot.SetActive(true);
                    UpLansq.gameObject.SetActive(false);
                }
                else
                {
                    Player.SetActive(false);
                    Robot.SetActive(false);
                    UpLansq.gameObject.SetActive(true);
                    updatePlayerButton.SetActive(false);

                }
            }
        RefreshUI();
        
        
    }

    /// <summary>
    /// Initialises the robot widget with (int)_curTag - 1, then sets up the view for the tag. The
    /// player case loads its primary weapon slot into playerWidgets, while each mercenary case
    /// initialises _lansWeapon with its 1-based number and 0-based slot index.
    /// </summary>
    private void RefreshUI()
    {
        _Robotwidget.Init((int)_curTag - 1);
        switch (_curTag)
        {
            case TeamMemberType.Player:
                //优先初始化主角
                playerWidgets.Init(UserRoleManager.Instance.userRoleInfo.srvData.primary);
                //ui 主角
                Player.SetActive(true);
                Robot.SetActive(false);
                ChagneLansq.gameObject.SetActive(false);
                UpLansq.gameObject.SetActive(false);
                updatePlayerButton.SetActive(true);
                
                break;
            case TeamMemberType.Lans_1:
                Player.SetActive(false);
                if(_lansWeapon!=null)
                _lansWeapon.Init(1, WeaponPosType.Primary, WeaponPosType.Secondary,(int)_curTag-2);
                //优先初始化佣兵
                _Robotwidget.OnChangeSlotIndex((int)_curTag - 2); 
                if (UserRoleManager.Instance.userRoleInfo.srvData.slots[(int)_curTag - 2] != 0)
                {
                // The null check is needed because invoking an event with no subscribers throws;
                // for an empty slot this whole block is skipped, leaving the Robot view as
                // UpgradeChange set it.
                if (OnChangeSlot!=null)
                {
                    OnChangeSlot((int)_curTag - 2);
                }
                    Robot.SetActive(true);
                }
                break;
            case TeamMemberType.Lans_2:
               Player.SetActive(false);
                if(_lansWeapon!=null)
                _lansWeapon.Init(2, WeaponPosType.Primary, WeaponPosType.Secondary, (int)_curTag-2);
              
                //优先初始化佣兵
                _Robotwidget.OnChangeSlotIndex((int)_curTag - 2);
                if (UserRoleManager.Instance.userRoleInfo.srvData.slots[(int)_curTag - 2] != 0)
                {
                    if (OnChangeSlot != null)
                    {
                        OnChangeSlot((int)_curTag - 2);
                    }
                    Robot.SetActive(true);
                }
                break;
            case TeamMemberType.Lans_3:
                Player.SetActive(false);
                if(_lansWeapon!=null)
                _lansWeapon.Init(3, WeaponPosType.Primary, WeaponPosType.Secondary,(int)_curTag-2);
                //优先初始化佣兵
                _Robotwidget.OnChangeSlotIndex((int)_curTag - 2);
                if (UserRoleManager.Instance.userRoleInfo.srvData.slots[(int)_curTag - 2] != 0)
                {
                    if (OnChangeSlot != null)
                    {
                        OnChangeSlot((int)_curTag - 2);
                    }


                    Robot.SetActive(true);
                }
                break;
            
        }
    }

    /// <summary>
    ///用于佣兵加入的功能
    /// </summary>
    public void UpBtnClicked()
    {
        if (StorageManager.Instance.HasLansquenetCanJoinUp())
        {
            // SlotType is built from the zero-based slot index plus one, so Lans_2, whose slot
            // index is 1, opens the selection page with SlotType value 2.
            PageManager.Instance.GoPage("SelectLansquenetPage", (SlotType)((int)_curTag - 2 + 1));
        }
        else
        {
            PopNoLansJoinUpView();
        }
    }
    #endregion
}
