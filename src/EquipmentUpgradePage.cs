/*
 * Shows the upgrade panel for one equipment slot of either the player or a lansquenet. The panel
 * holds current and next-level stats, the gold or diamond cost, up to five required materials, and
 * where the selected material drops. Awake collects the slot and material widgets. Init stores the
 * equipment index, role type and lansquenet id, then selects the slot; OnClickByAccoutre cascades
 * through ChangeInfo and ChangeMaterial, which selects the first material and rebuilds the drop
 * list. Upgrade requests must pass Check before being posted, and their success callbacks replay
 * the slot selection so every panel shows the new level.
 */
using Ixvovik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentUpgradePage : PopPageBase
{
    /// <summary>
    /// Moved horizontally under the selected slot widget by SwicthStateAllAccoutre.
    /// </summary>
    public RectTransform _arrowRt;
    public Text _consumeText;
    public Image _consumeIcon;
    public Text _dropText;
    public Text _dropDepot;
    public RectTransform _scrollContent;
    public AccoutreWidget _dropAccout;
    public Button oneClickButton;
    public Button closeButton;

    /// <summary>
    /// Indexed by equipment slot; both success callbacks compare the index with Length before using
    /// an entry, so having fewer particles than slots is tolerated.
    /// </summary>
    public ParticleSystem[] equipParticles;
    /// <summary>
    /// Prefab spawned at the slot's particle position when a lansquenet upgrade succeeds.
    /// </summary>
    public GameObject level_up_robot;

    /// <summary>
    /// Chooses which data source ChangeInfo and ChangeMaterial read and which upgrade request is
    /// sent.
    /// </summary>
    private RoleType _roleType;
    /// <summary>
    /// Key into StorageManager.lansquenetDict; it is dereferenced only for lansquenets but is also
    /// passed to EquipmentIsEnough for the player.
    /// </summary>
    private int _lansquenetId;

    /// <summary>
    /// The child paths must exist under this object. GetComponentsInChildren returns widgets in
    /// hierarchy order, and that order becomes the slot and material indexes handed out by
    /// InitAccoutre. _uiList is later queried by name for every stat text.
    /// </summary>
    void Awake()
    {
        _accoutres = transform.Find("BgImg/TopWidget").gameObject.GetComponentsInChildren<AccoutreWidget>();
        _materials = transform.Find("BgImg/InfoWidget").gameObject.GetComponentsInChildren<AccoutreWidget>();
        _uiList = transform.Find("BgImg/InfoWidget").gameObject.GetComponent<UIListUtil>();
    }

    void OnDestroy()
    {      
        _accoutres = null;
        _materials = null;
    }

    /// <summary>
    /// Options are positional: [0] the 0-based equipment slot, [1] the role type as an int, [2] the
    /// lansquenet id; each must be a boxed int or the unboxing cast throws. Widgets are wired
    /// first, then the slot from options[0] is selected, which fills every panel.
    /// </summary>
    public override void Init(params object[] options)
    {
        base.Init(options);
        _equipIdx = (int) options[0];
        _roleType = (RoleType)(int)options[1];
        _lansquenetId = (int) options[2];

        if(_roleType == RoleType.Player)
        {
            InitAccoutre();
        }

        if (_roleType == RoleType.Lansquenet)
        {
            InitAccoutreLans();
        }        

        OnClickByAccoutre(_equipIdx);
    }

    public override void Close()
    {
        // Raised on every close, whichever path triggered it, including a tollgate click that goes
        // through OnClose.
        EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_UpgradeClose.ToString());
        
        base.Close();
    }


    /// <summary>
    /// Slot widgets from TopWidget; a widget's position here is the 0-based equipment index, which
    /// the code turns into the 1-based equipment type by adding one.
    /// </summary>
    AccoutreWidget[] _accoutres;
    /// <summary>
    /// One red dot per equipment slot, lit when StorageManager reports that slot can be upgraded
    /// right now.
    /// </summary>
    public Image[] _redPoint;
    /// <summary>
    /// Arrow icons beside the stat rows: 0 level, 1 battle power, 2 defense, 3 HP, 4 the
    /// slot-specific row, 5 the extra row used only by slot 3.
    /// </summary>
    public Image[] _arrowList;
    int _equipIdx;
    /// <summary>
    /// Index into _materials of the material whose drop info is shown.
    /// </summary>
    int _matIdx;
    UIListUtil _uiList;
    /// <summary>
    /// ChangeMaterial reads entries 0 to 4 and maps them to the w, g, b, p and o columns of the
    /// upgrade row, so at least five widgets are expected.
    /// </summary>
    AccoutreWidget[] _materials;


    /// <summary>
    /// Each widget gets its array index and the click handler; the lansquenet variant below differs
    /// only by also passing the role type.
    /// </summary>
    private void InitAccoutre()
    {
        var i = 0;
        foreach (var it in _accoutres)
        {
            it.Init(i, OnClickByAccoutre);
            i++;            
        }

        i = 0;
        foreach (var it in _materials)
        {
            it.Init(i, OnClickByMaterial);
            i++;            
        }
    }

    private void InitAccoutreLans()
    {
        var i = 0;
        foreach (var it in _accoutres)
        {
            it.Init(i, OnClickByAccoutre, _roleType);
            i++;
        }

        i = 0;
        foreach (var it in _materials)
        {
            it.Init(i, OnClickByMaterial, _roleType);
            i++;
        }
    }

    /// <summary>
    /// Handles a slot click and is also the common refresh entry point after an upgrade. Red dots
    /// are recomputed for every slot, not just the clicked one, since affordability of any slot can
    /// change. Dot i maps to equipment type i + 1. _equipIdx must be set before the three refresh
    /// calls because they all read it.
    /// </summary>
    private void OnClickByAccoutre(int id)
    {
        for(int i = 0; i < _redPoint.Length; i++)
        {
            var check = StorageManager.Instance.EquipmentIsEnough(_roleType, i + 1, _lansquenetId);
            if (check == StorageManager.EquipmentErrorCode.success)
            {
                _redPoint[i].gameObject.SetActive(true);
            }
            else
            {
                _redPoint[i].gameObject.SetActive(false);
            }          
        }
        
        _equipIdx = id;
        SwicthStateAllAccoutre();
        ChangeInfo();
        ChangeMaterial();
    }

    /// <summary>
    /// Highlights the chosen material, then refreshes its name and stock line and rebuilds the list
    /// of tollgates where it drops; the last two both read _matIdx.
    /// </summary>
    private void OnClickByMaterial(int id)
    {
        _matIdx = id;
        SwicthStateAllMaterial();
        ChangeDropInfo();
        ChangeScroll();
    }

    /// <summary>
    /// The tollgate id is not used here; clicking a tollgate entry just closes this page.
    /// </summary>
    private void OnClickTollgate(int id)
    {
        OnClose();
    }

    /// <summary>
    /// Sends op 0, while OnClickLFull sends op 1; op goes to the server unchanged. Role types other
    /// than Player and Lansquenet send nothing.
    /// </summary>
    private void OnClickUprade()
    {
        if(_roleType == RoleType.Player )
        {
            SendUprade(0);
        }
        else if(_roleType == RoleType.Lansquenet)
        {
            SendLansqUprade(0);
        }
    }

    /// <summary>
    /// Only the player path raises the tutorial one-click event, and it does so before the request,
    /// even if Check then rejects it.
    /// </summary>
    private void OnClickLFull()
    {
        if(_roleType == RoleType.Player )
        {
            EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_OneClick.ToString());
            SendUprade(1);
        }
        else if(_roleType == RoleType.Lansquenet )
        {
            SendLansqUprade(1);
        }
    }

    /// <summary>
    /// Exactly one widget is highlighted, the one at _equipIdx. The arrow takes that widget's world
    /// x but keeps its own y and z, so it slides sideways under the selection.
    /// </summary>
    void SwicthStateAllAccoutre()
    {
        for(var i = 0; i < _accoutres.Length;i++)
        {
            if(_equipIdx != i)
            {
                _accoutres[i].SwitchState(false);
            }
            else
            {
                _accoutres[i].SwitchState(true);
                _arrowRt.position = new Vector3(_accoutres[i].gameObject.GetComponent<RectTransform>().position.x, 
                                                _arrowRt.position.y, 
                                                _arrowRt.position.z);
            }
        }
    }
    
    /// <summary>
    /// Maps a 1-based equipment type to its localized name: 1 to 5 are player slots and 6 to 10
    /// lansquenet slots, because ChangeInfo adds 6 instead of 1 for lansquenets. Any other value
    /// yields the literal "Error".
    /// </summary>
    private string GetTypeText(int type)
    {
        if(type==1)
        {
            return Localization.Instance.GetText("acc001");
        }
        else if(type==2)
        {
            return Localization.Instance.GetText("acc002");
        }
        else if(type==3)
        {
            return Localization.Instance.GetText("acc003");
        }
        else if(type==4)
        {
            return Localization.Instance.GetText("acc004");
        }
        else if(type==5)
        {
            return Localization.Instance.GetText("acc005");
        }
        else if(type == 6)
        {
            return Localization.Instance.GetText("acc021");
        }
        else if (type == 7)
        {
            return Localization.Instance.GetText("acc022");
        }
        else if (type == 8)
        {
            return Localization.Instance.GetText("acc023");
        }  
        else if (type == 9)
        {
            return Localization.Instance.GetText("acc024");
        } 
        else if (type == 10)
        {
            return Localization.Instance.GetText("acc025");
        } 
        return "Error";
    }

    /// <summary>
    /// Fills the stat panel for the selected slot. uplv is the slot's current level from server
    /// data. addAttr is the result of CompareWithEquipment from uplv to uplv + 1, and each next
    /// value is the current value plus that delta, shown with its arrow only when the delta is
    /// positive. Example: defense 120 with a delta of 15 shows 120 and 135.
    /// </summary>
    void ChangeInfo()
    {
        var uplv = 0;
        RoleAttribute currAttr = null;
        RoleAttribute addAttr = null;
        
        if(_roleType == RoleType.Player )
        {
            uplv = UserRoleManager.Instance.userRoleInfo.srvData.equips[_equipIdx];
            currAttr = UserRoleManager.Instance.userRoleInfo.roleAttr;
            addAttr = UserRoleManager.Instance.userRoleInfo.CompareWithEquipment((EquipmentType)(_equipIdx + 1), uplv, uplv + 1);
        }
        else if(_roleType == RoleType.Lansquenet )
        {
            // Indexing the dictionary throws KeyNotFoundException if _lansquenetId is not a key.
            var lansqInfo = StorageManager.Instance.lansquenetDict[_lansquenetId];
            uplv = lansqInfo.srvData.equips[_equipIdx];
            currAttr = lansqInfo.roleAttr;
            addAttr = lansqInfo.CompareWithEquipment((EquipmentType)(_equipIdx + 1), uplv, uplv + 1);
        }

        var equType = _uiList.GetObjWithString("TypeText") as Text;
        if(_roleType == RoleType.Lansquenet)
        {
            // Example: slot 0 gives type 6 for a lansquenet and type 1 for the player, so each
            // role gets its own set of names.
            equType.text = GetTypeText(_equipIdx + 6);
        }
        else
        {
            equType.text = GetTypeText(_equipIdx + 1);
        }        

        var curLvText = _uiList.GetObjWithString("LvValue") as Text;
        curLvText.text = uplv.ToString();

        var addLvText = _uiList.GetObjWithString("LvValue1") as Text;
        addLvText.gameObject.SetActive(true);        
        addLvText.text = (uplv+1).ToString();
        // The level arrow is always shown because the next level is always uplv + 1.
        _arrowList[0].gameObject.SetActive(true);

        var curFightText = _uiList.GetObjWithString("FightValue") as Text;
        curFightText.text = ((int)currAttr.battlePower).ToString();
        var addFightText = _uiList.GetObjWithString("FightValue1") as Text;
        if(addAttr.battlePower > 0)
        {
            _arrowList[1].gameObject.SetActive(true);
            addFightText.gameObject.SetActive(true);
            addFightText.text = ConvertUtil.ConvertIntString(currAttr.battlePower + addAttr.battlePower);
        }
        else
        {
            _arrowList[1].gameObject.SetActive(false);
            addFightText.gameObject.SetActive(false);
        }


        var curDefText = _uiList.GetObjWithString("DEFValue") as Text;
        curDefText.text = ((int)currAttr.defense).ToString();
        var addDefText = _uiList.GetObjWithString("DEFValue1") as Text;
        if (addAttr.defense > 0)
        {
            _arrowList[2].gameObject.SetActive(true);
            addDefText.gameObject.SetActive(true);
            addDefText.text = ConvertUtil.ConvertIntString(currAttr.defense + addAttr.defense);
        }
        else
        {
            _arrowList[2].gameObject.SetActive(false);
            addDefText.gameObject.SetActive(false);
        }

        var curHpText = _uiList.GetObjWithString("HPValue") as Text;
        curHpText.text = currAttr.maxHp.ToString();
        var addHpText = _uiList.GetObjWithString("HPValue1") as Text;        
        if(addAttr.maxHp > 0)
        {
            _arrowList[3].gameObject.SetActive(true);
            addHpText.gameObject.SetActive(true);
            addHpText.text = ConvertUtil.ConvertIntString(currAttr.maxHp + addAttr.maxHp);
        }
        else
        {
            _arrowList[3].gameObject.SetActive(false);
            addHpText.gameObject.SetActive(false);
        }

        var otherText = _uiList.GetObjWithString("OtherText") as Text;
        var otherValue = _uiList.GetObjWithString("OtherValue") as Text;
        var otherValue1 = _uiList.GetObjWithString("OtherValue1") as Text;
        // The optional rows are reset first so values from a previously selected slot never
        // linger; only slot 3 turns the extra row back on.
        otherText.gameObject.SetActive(false);
        otherValue.gameObject.SetActive(false);
        otherValue1.gameObject.SetActive(false);

        var critText = _uiList.GetObjWithString("CRIText") as Text;
        var critValueText = _uiList.GetObjWithString("CRIValue") as Text;
        var critValueText1 = _uiList.GetObjWithString("CRIValue1") as Text;
        critValueText1.gameObject.SetActive(false);
        _arrowList[4].gameObject.SetActive(false);
        _arrowList[5].gameObject.SetActive(false);
        // The fifth row depends on the slot and, for slots 2 to 4, also on the role. Slot 0 shows
        // critRate and slot 1 reloadSpeedFactor. Slot 2 shows propCdFactor or atkInterval, and
        // slot 3 shows critRate plus moveSpeedFactor or hurtAvoid. Slot 4 shows propStrength or
        // hitRate.
        if(_equipIdx == 0)
        {         
            critText.text = Localization.Instance.GetText("info009");
            critValueText.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.critRate, false);
            if(addAttr.critRate > 0)
            {
                _arrowList[4].gameObject.SetActive (true);
                critValueText1.gameObject.SetActive(true);
                critValueText1.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.critRate + addAttr.critRate, false);
            }
        }
        else if(_equipIdx == 1)
        {
            critText.text = Localization.Instance.GetText("info010");            
            critValueText.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.reloadSpeedFactor, false);
            if(addAttr.reloadSpeedFactor > 0)
            {
                _arrowList[4].gameObject.SetActive (true);
                critValueText1.gameObject.SetActive(true);
                critValueText1.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.reloadSpeedFactor + addAttr.reloadSpeedFactor, false);
            }
        }
        else if(_equipIdx == 2)
        {
            if (_roleType == RoleType.Player)
            {
                critText.text = Localization.Instance.GetText("info011");
                critValueText.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.propCdFactor, false);
                if (addAttr.propCdFactor > 0)
                {
                    _arrowList[4].gameObject.SetActive(true);
                    critValueText1.gameObject.SetActive(true);
                    critValueText1.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.propCdFactor + addAttr.propCdFactor, false);
                }
            }
            else if(_roleType == RoleType.Lansquenet)
            {
                critText.text = Localization.Instance.GetText("info014");
                // atkInterval is formatted as a plain float rather than a percentage, unlike the
                // factor rows.
                critValueText.text = ConvertUtil.ConvertFloatString(currAttr.atkInterval, false);
                if (addAttr.atkInterval > 0)
                {
                    _arrowList[4].gameObject.SetActive(true);
                    critValueText1.gameObject.SetActive(true);
                    critValueText1.text = ConvertUtil.ConvertFloatString(currAttr.atkInterval + addAttr.atkInterval, false);
                }
            }
        }
        else if(_equipIdx == 3)
        {
            critText.text = Localization.Instance.GetText("info009");
            critValueText.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.critRate, false);
            if (addAttr.critRate > 0)
            {
                _arrowList[4].gameObject.SetActive(true);
                critValueText1.gameObject.SetActive(true);
                critValueText1.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.critRate + addAttr.critRate, false);
            }

            otherText.gameObject.SetActive(true);
            otherValue.gameObject.SetActive(true);
            
            if(_roleType == RoleType.Player)
            {
                otherText.text = Localization.Instance.GetText("info012");
                // For the player, both the current and the next value show the speed derived from
                // the factor by GetMoveSpeedWithSpeedFactor, not the factor itself.
                otherValue.text = ConvertUtil.ConvertFloatString(UserRoleManager.Instance.userRoleInfo.GetMoveSpeedWithSpeedFactor(currAttr.moveSpeedFactor), false);
                
                if(addAttr.moveSpeedFactor > 0)
                {
                    _arrowList[5].gameObject.SetActive(true);
                    otherValue1.gameObject.SetActive(true);
                    otherValue1.text = ConvertUtil.ConvertFloatString(UserRoleManager.Instance.userRoleInfo.GetMoveSpeedWithSpeedFactor(currAttr.moveSpeedFactor + addAttr.moveSpeedFactor), false);
                }
            }
            else if(_roleType == RoleType.Lansquenet)
            {
                otherText.text = Localization.Instance.GetText("info015");
                otherValue.text = ConvertUtil.ConvertFloatString(currAttr.hurtAvoid, false);
                if(addAttr.hurtAvoid > 0)
                {
                    _arrowList[5].gameObject.SetActive (true);
                    otherValue1.gameObject.SetActive(true);
                    otherValue1.text = ConvertUtil.ConvertFloatString(currAttr.hurtAvoid + addAttr.hurtAvoid, false);
                }
            }            
        }
        else if(_equipIdx == 4)
        {           
            if(_roleType == RoleType.Player)
            {
                critText.text = Localization.Instance.GetText("info013");
                critValueText.text = currAttr.propStrength.ToString();
                if(addAttr.propStrength > 0)
                {
                    _arrowList[4].gameObject.SetActive (true);
                    critValueText1.gameObject.SetActive(true);
                    critValueText1.text = ConvertUtil.ConvertIntString(currAttr.propStrength + addAttr.propStrength);
                }
            }
            else if(_roleType == RoleType.Lansquenet)
            {
                critText.text = Localization.Instance.GetText("info016");
                critValueText.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.hitRate, false);
                if(addAttr.hitRate > 0)
                {
                    _arrowList[4].gameObject.SetActive (true);
                    critValueText1.gameObject.SetActive(true);
                    critValueText1.text = ConvertUtil.ConvertPercentStringMultiply100(currAttr.hitRate + addAttr.hitRate, false);
                }
            }
        }
        
    }

    /// <summary>
    /// Loads the upgrade cost row for the slot's current level; the player level is read first and
    /// replaced for lansquenets. The query matches role type, 1-based equipment type and level, and
    /// only the first row is used. If there is no row, the method returns and the cost and material
    /// widgets keep their earlier content.
    /// </summary>
    void ChangeMaterial()
    {
        var uplv = UserRoleManager.Instance.userRoleInfo.srvData.equips[_equipIdx];
        if (_roleType == RoleType.Lansquenet)
        {
            uplv = StorageManager.Instance.lansquenetDict[_lansquenetId].srvData.equips[_equipIdx];
        }
        var upInfos = DAO<EquipmentUpgrade>.GetInfosWithSqlPrepare("select * from EquipmentUpgrade where user_type=? and type=? and lv=? order by lv", (int)_roleType, _equipIdx + 1, uplv);
        if(upInfos.Count < 1)
        {
            return;
        }
        var upInfo = upInfos[0];
        // Diamond cost takes precedence, and gold is shown only when cost_diamond is zero or less.
        // Example: cost_diamond 0 and cost_gold 500 shows the gold icon and "500".
        if(upInfo.cost_diamond > 0)
        {
            _consumeIcon.overrideSprite = ResUtil.GetDiamondIcon();
            _consumeText.text = upInfo.cost_diamond.ToString();
        }
        else
        {
            _consumeIcon.overrideSprite = ResUtil.GetGoldIcon();
            _consumeText.text = upInfo.cost_gold.ToString();
        }

        // Each material widget is shown only when its need is positive. The first material is
        // auto-selected only when entry 0 is needed; otherwise _matIdx and the drop panel stay as
        // they were.
        var acc_w = _materials[0];
        if(upInfo.need_w <= 0)
        {
            acc_w.gameObject.SetActive(false);
        }
        else
        {
            acc_w.gameObject.SetActive(true);
            acc_w.Refresh(upInfo.mat_id_w, upInfo.need_w);
            // Refreshes the drop info and tollgate list for the first material of the new row.
            OnClickByMaterial(0);
        }

        var acc_g = _materials[1];
        if (upInfo.need_g <= 0)
        {
            acc_g.gameObject.SetActive(false);
        }
        else
        {
            acc_g.gameObject.SetActive(true);
            acc_g.Refresh(upInfo.mat_id_g, upInfo.need_g);
        }

        var acc_b = _materials[2];
        if (upInfo.need_b <= 0)
        {
            acc_b.gameObject.SetActive(false);
        }
        else
        {
            acc_b.gameObject.SetActive(true);
            acc_b.Refresh(upInfo.mat_id_b, upInfo.need_b);
        }

        var acc_p = _materials[3];
        if (upInfo.need_p <= 0)
        {
            acc_p.gameObject.SetActive(false);
        }
        else
        {
            acc_p.gameObject.SetActive(true);
            acc_p.Refresh(upInfo.mat_id_p, upInfo.need_p);
        }

        var acc_o = _materials[4];
        if (upInfo.need_o <= 0)
        {
            acc_o.gameObject.SetActive(false);
        }
        else
        {
            acc_o.gameObject.SetActive(true);
            acc_o.Refresh(upInfo.mat_id_o, upInfo.need_o);
        }
    }

    /// <summary>
    /// Highlights only the widget at _matIdx and switches all the others off.
    /// </summary>
    void SwicthStateAllMaterial()
    {
        for(var i = 0; i < _materials.Length; i++)
        {
            if(_matIdx != i)
            {
                _materials[i].SwitchState(false);
            }
            else
            {
                _materials[i].SwitchState(true);
            }
        }
    }

    /// <summary>
    /// The prop's name field is used as a localization key. The depot line is the "p010" text
    /// followed by the widget's current material count.
    /// </summary>
    void ChangeDropInfo()
    {
        var widget = _materials[_matIdx];
        _dropText.text = Localization.Instance.GetText(widget.PropData.name);
        _dropDepot.text = string.Format("{0} {1}", Localization.Instance.GetText("p010"), widget.MaterialCount.ToString());
        _dropAccout.Refresh(widget.PropData.id);
    }

    /// <summary>
    /// The entry is instantiated from the Resources prefab and parented with worldPositionStays
    /// false, so the layout under _scrollContent positions it. Clicks on it go to OnClickTollgate.
    /// </summary>
    void AddTollgateInfo(int tollgateid)
    {
        var go = Instantiate(Resources.Load("Prefabs/UI/NewWidget/TollgateInfoWidget")) as GameObject;
        go.transform.SetParent(_scrollContent, false);
        var tollInfoWidget = go.GetComponent<TollgateInfoWidget>();
        tollInfoWidget.Init(tollgateid, OnClickTollgate);
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so childCount does not shrink inside the
    /// loop. The children are also detached at once, or ChangeScroll would still count them when it
    /// measures the grid height. Resetting anchored y to 0 returns the list to its start.
    /// </summary>
    void ClearTollgateInfo()
    {
        for(var i = 0; i < _scrollContent.childCount; i++)
        {
            Destroy(_scrollContent.GetChild(i).gameObject);
        }
        _scrollContent.DetachChildren();
        _scrollContent.anchoredPosition = new Vector2(_scrollContent.anchoredPosition.x, 0);
    }

    /// <summary>
    /// Rebuilds the drop list from the DropGuide row whose id equals the material's prop id. Each
    /// of sl1 to sl6 that is positive becomes one entry, in that order. Example: sl1 = 1002, sl2 =
    /// 0 and sl3 = 1010 give two entries. The content height is then set from the grid so the
    /// scroll range fits the entries.
    /// </summary>
    void ChangeScroll()
    {
        ClearTollgateInfo();
        var widget = _materials[_matIdx];
        var dropitem = Ixvovik.DAO<Ixvovik.DropGuide>.GetById(widget.PropData.id);
        
        if(dropitem.sl1 > 0)
        {
            AddTollgateInfo(dropitem.sl1);
        }
        if(dropitem.sl2 > 0)
        {
            AddTollgateInfo(dropitem.sl2);
        }
        if(dropitem.sl3 > 0)
        {
            AddTollgateInfo(dropitem.sl3);
        }
        if(dropitem.sl4 > 0)
        {
            AddTollgateInfo(dropitem.sl4);
        }
        if(dropitem.sl5 > 0)
        {
            AddTollgateInfo(dropitem.sl5);
        }
        if(dropitem.sl6 > 0)
        {
            AddTollgateInfo(dropitem.sl6);
        }

        var height = UiUtil.GetGridHeight(_scrollContent);
        _scrollContent.sizeDelta = new Vector2(_scrollContent.sizeDelta.x, height);
    }

    void OnClose()
    {
        Close();
    }


    /// <summary>
    /// Turns the StorageManager result for the selected slot into feedback. Level and material
    /// shortages show an alert, diamond and gold shortages open their own pop views, and a missing
    /// config row shows a fixed message. Any other result, including success, returns true and lets
    /// the request go out.
    /// </summary>
    bool Check()
    {        
        var uplv = StorageManager.Instance.EquipmentIsEnough(_roleType, _equipIdx + 1, _lansquenetId);
        if (uplv == StorageManager.EquipmentErrorCode.levelError)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float005"));
            return false;
        }
        else if(uplv == StorageManager.EquipmentErrorCode.materialNoEnough)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float006"));
            return false;
        }
        else if(uplv == StorageManager.EquipmentErrorCode.diamondNoEnough)
        {
            HudManager.Instance.PopDiamondPopView();
            return false;
        }
        else if(uplv == StorageManager.EquipmentErrorCode.goldNoEnough)
        {
            HudManager.Instance.PopGoldPopView();
            return false;
        }
        else if (uplv == StorageManager.EquipmentErrorCode.configNoExist)
        {
            HudManager.Instance.PopSimpleAlertView("local data error");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Type is sent 1-based and pid is the player's server id. A netStatVersion of 1 posts over
    /// HTTP; any other value goes through EquipUpgradeService. Both report back to OnUpradeSucc.
    /// </summary>
    void SendUprade(int op)
    {
        if(!Check())
        {
            return;
        }
        var postData = new Dictionary<string, string>();
        postData.Add("type", (_equipIdx + 1).ToString());
        postData.Add("op", op.ToString());
        postData.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());

        if (GameRoot.netStatVersion == 1)
            Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.EquipUpgrade, "post", postData, OnUpradeSucc);
        else
            EquipUpgradeService.Instance.equipUpgrade(postData, OnUpradeSucc);
    }

    /// <summary>
    /// Replaying the slot selection re-reads the new level, stats, costs and red dots.
    /// UI_MRP_Refresh lets MainRolePage update its full-level marker. The slot's particle plays
    /// only if the array has an entry at that index.
    /// </summary>
    void OnUpradeSucc(LitJson.JsonData data)
    {
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Widget_LvUp);
        OnClickByAccoutre(_equipIdx);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_MRP_Refresh);
        
        if(_equipIdx < equipParticles.Length)
        {
            equipParticles[_equipIdx].Play();
        }
    }




    /// <summary>
    /// Unlike the player path, this one always posts over HTTP and sends the lansquenet id instead
    /// of pid.
    /// </summary>
    void SendLansqUprade(int op)
    {
        if (!Check())
        {
            return;
        }
        var postData = new Dictionary<string, string>();
        postData.Add("id", _lansquenetId.ToString());
        postData.Add("type", (_equipIdx + 1).ToString());
        postData.Add("op", op.ToString());
      
        Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.EquipUpgradeLansq, "post", postData, (LitJson.JsonData data)=> {
            OnLansqUpradeSucc(data);
            });
    }

    /// <summary>
    /// Refreshes like the player path but raises UI_LRP_Refresh, and spawns level_up_robot at the
    /// slot particle's position instead of playing the particle.
    /// </summary>
    void OnLansqUpradeSucc(LitJson.JsonData data)
    {
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Widget_LvUp);
        OnClickByAccoutre(_equipIdx);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_LRP_Refresh);

        if (_equipIdx < equipParticles.Length)
        {
            var robot = (GameObject)Instantiate(level_up_robot, equipParticles[_equipIdx].transform.position, Quaternion.identity);
        }

    }
}
