/*
 * Shows the skill of the lansquenet placed in one team slot, with icon, localized name,
 * description and colour line. It hides itself when the slot is empty. Init maps the slot index to
 * a SlotType and sets up the bottom menu. RemoveLansq asks the server to empty the slot; on
 * success it redraws, refreshes the menu and broadcasts the slot index.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
public class RobotrWidgets : WidgetBase
{
	[Header("----- Lansquenet Skill -----")]
	public Image skillIcon;
	
	public Label skillName;
	public Label skillDesc;
	public Image skillColorImg;

	int _slotIndex;

    private SlotType _slotType = SlotType.Lans1;

	int _id;
	LansquenetRoleInfo _lansRoleInfo;

	public CommandoBottomMenu _ConmmandoBottomMenu;
	public override void Init (params object[] options)
	{
		_slotIndex = (int)options[0];
		_slotType = (SlotType)_slotIndex;

        // The menu's member type is the slot index plus one.
        _ConmmandoBottomMenu.Init((TeamMemberType)(_slotIndex + 1));

		RefreshData();
		RefreshUI();
	}
	public void OnChangeSlotIndex(int slotIndex)
	{
		_slotIndex = slotIndex;
		RefreshData();
		RefreshUI();
	}

    private void RefreshData()
    {
		_id = UserRoleManager.Instance.userRoleInfo.srvData.slots[_slotIndex];

		// A missing id leaves _lansRoleInfo null, which RefreshUI treats as an empty slot and
		// hides the widget.
		StorageManager.Instance.lansquenetDict.TryGetValue(_id, out _lansRoleInfo);

	}

    private void RefreshUI()
    {
		if(null == _lansRoleInfo){
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		skillName.Key = _lansRoleInfo.lansBaseInfo.skill_name;
		string temp = Localization.Instance.GetText(_lansRoleInfo.lansBaseInfo.skill_desc);
		// The localized description is a format string whose {0} receives the text of the skill's
		// first parameter.
		skillDesc.Text = string.Format(temp, _lansRoleInfo.GetSkillParam1Desc());
		skillIcon.overrideSprite = ResUtil.GetLansSkillById(_lansRoleInfo.lansBaseInfo.id);

		skillColorImg.color = ResUtil.GetLineColorByPropColor(_lansRoleInfo.lansProps.color);
		


    }
    public Sprite GetIcon()
    {
		// This needs a filled slot; it looks up the Props row by the lansquenet's id.
		Props propData = DAO<Props>.GetById(_lansRoleInfo.srvData.lansq_id);
		Sprite temp = ResUtil.GetPropIconByIconName(propData.icon, false);
		return temp;
    }


    public void RemoveLansq()
    {
        // Passing 0 as the new id clears the slot. On failure, the server's error code and message
        // are shown on two lines.
        StorageManager.Instance.ReqLansquenetChange(_slotType, 0,
            (selectId) =>
            {
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float004"), false);
				RefreshData();
				RefreshUI();
				_ConmmandoBottomMenu.Refresh();

				EventDispatcher.SendEvent (UIEventKeyDef.UI_CP_LansquenetDown,_slotIndex);
            },
            (errCode, errMsg) =>
            {
                HudManager.Instance.PopSimpleAlertView(errCode + "\n" + errMsg, false);
            });
    }
		
}
