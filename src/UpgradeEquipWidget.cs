/*
 * Shows one equipment slot's level, for the player or a lansquenet role, plus a sign when that
 * slot can be upgraded. RefreshUI runs in Start and on every UI_MRP_Refresh or UI_LRP_Refresh
 * event; the handlers are registered in Awake and removed in OnDestroy. For non-player roles, Init
 * must set _roleId before Start, because RefreshUI looks up that role's data. Clicking opens
 * EquipmentUpgradePage with the slot index, role type and role id.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class UpgradeEquipWidget : MonoBehaviour {

	[SerializeField]
	private Label _lvLabel;

	[SerializeField]
	private RoleType _ownedRoleType;

	[SerializeField]
	private EquipmentType _upgradeEquipType;

	[SerializeField]
	private Image _canUpgradeSign;

    private int _roleId;
    private void Awake()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_MRP_Refresh, OnRefresh);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_LRP_Refresh, OnRefresh);
	}
	
	private void OnDestroy()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_MRP_Refresh, OnRefresh);
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LRP_Refresh, OnRefresh);
	}
	
	private object[] OnRefresh(bool hasCallback, object[] options)
	{
		RefreshUI();
		return null;
	}

	void Start () {

		RefreshUI();
	}

    public void Init(int roleId)
    { 
        this._roleId = roleId;
    }

	public void BtnClicked()
	{
		EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_Hat.ToString());
		// The page gets the zero-based slot index, the same offset RefreshUI uses.
		PageManager.Instance.PopPage("EquipmentUpgradePage", (int)_upgradeEquipType -1, _ownedRoleType,_roleId);
	}

	/// <summary>
	/// True only when the upgrade check finds nothing missing; every other result hides the sign.
	/// </summary>
	private bool IsCanBeUpgraded()
	{
		if (StorageManager.Instance.EquipmentIsEnough(_ownedRoleType, (int)_upgradeEquipType,_roleId) == StorageManager.EquipmentErrorCode.noError)
			return true;

		return false;
	}

	private void RefreshUI()
	{
		int equipLevel = 0;
		if (_ownedRoleType == RoleType.Player)
		{
			// equips is indexed by the EquipmentType value minus 1. For example, type value 1
			// reads equips[0].
			equipLevel = UserRoleManager.Instance.userRoleInfo.srvData.equips[(int)_upgradeEquipType - 1];
		}
		else
		{
			// For non-player roles the level comes from the lansquenet data stored under _roleId.
			equipLevel = StorageManager.Instance.GetLansquenetData(_roleId).srvData.equips[(int)_upgradeEquipType - 1];
		}
		_lvLabel.Text = Localization.Instance.GetText("info004") + " " + equipLevel;
		_canUpgradeSign.gameObject.SetActive(this.IsCanBeUpgraded());
	}
}
