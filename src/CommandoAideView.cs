/*
 * Shows the lansquenet role assigned to one command-post slot, with its weapon, info widget, large
 * icon and skill. The slot index picks a role id from the player's server slot array, and that id
 * is looked up in the storage lansquenet dictionary. RefreshData must run before RefreshUI, which
 * hides the whole view when no entry is found. Taking the role out of the slot uses one of two
 * request paths, chosen by GameRoot.netStatVersion. A non-null reply broadcasts the slot index and
 * rereads the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using DG.Tweening;

using LitJson;

/// <summary>
/// 指挥部-机动兵
/// </summary>
public class CommandoAideView : WidgetBase
{
    public WeaponWidget weaponWidget;
    public AideInfoWidget aideInfoWidget;
    public Image aideIcon;

    [Header("----- Lansquenet Skill -----")]
    public Image skillIcon;
    public Label skillName;
    public Label skillDesc;
    public Image skillColorImg;

    private int _slotIndex;
    private int _id;
    private LansquenetRoleInfo _lansRoleInfo;

    public override void Init(params object[] options)
    {
        // options[0] must be a boxed int slot index. aideInfoWidget.Init needs the _id that
        // RefreshData sets, so it sits between the two refresh calls.
        _slotIndex = (int)options[0];
        RefreshData();
        aideInfoWidget.Init(_id);
        RefreshUI();
    }

    public void OnChangeSlotIndex(int slotIndex)
    {
        _slotIndex = slotIndex;
        RefreshData();
        RefreshUI();
    }

    /// <summary>
    /// Both paths send the slot as the "slot" field. After a reply the slot is read again, and if
    /// its new id has no dictionary entry, RefreshUI hides this view.
    /// </summary>
    public void DownBtnClicked()
    {
        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("slot", "" + _slotIndex);
        if ( GameRoot.netStatVersion == 1 )
        {
            HttpManager.Instance.SendPopError(UIURLDefs.LansChange, "post", header, (JsonData data) =>
            {
                Debug.Log("[CommandoAideView LansChange] " + data.ToJson());
                if (data != null)
                {
                    EventDispatcher.SendEvent(UIEventKeyDef.UI_CP_LansquenetDown, _slotIndex);
                    RefreshData();
                    RefreshUI();
                }
            });
        }
        else
        {
            ChangeLansqService.Instance.changeLansq( header, (JsonData data) =>
            {
                Debug.Log("[CommandoAideView LansChange] " + data.ToJson());
                if (data != null)
                {
                    EventDispatcher.SendEvent(UIEventKeyDef.UI_CP_LansquenetDown, _slotIndex);
                    RefreshData();
                    RefreshUI();
                }
            });
        }

    }

    private void RefreshData()
    {
        // The slot array is indexed directly by _slotIndex. TryGetValue leaves _lansRoleInfo null
        // when the id is not in the dictionary, and RefreshUI treats that as an empty slot.
        _id = UserRoleManager.Instance.userRoleInfo.srvData.slots[_slotIndex];
        StorageManager.Instance.lansquenetDict.TryGetValue(_id, out _lansRoleInfo);
    }

    private void RefreshUI()
    {
        if (_lansRoleInfo == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        weaponWidget.OnChangeId(_id, WeaponPosType.Primary);
        aideInfoWidget.OnAideIdChanged(_id);
        aideIcon.overrideSprite = ResUtil.GetLansLargeById(_lansRoleInfo.lansBaseInfo.id);
        skillName.Key = _lansRoleInfo.lansBaseInfo.skill_name;

        // The localized skill description is a format template. Its {0} is filled with the role's
        // GetSkillParam1Desc text.
        string str = Localization.Instance.GetText(_lansRoleInfo.lansBaseInfo.skill_desc);

        skillDesc.Text = string.Format(str, _lansRoleInfo.GetSkillParam1Desc());

        skillIcon.overrideSprite = ResUtil.GetLansSkillById(_lansRoleInfo.lansBaseInfo.id);
        skillColorImg.color = ResUtil.GetLineColorByPropColor(_lansRoleInfo.lansProps.color);
    }

    
}
