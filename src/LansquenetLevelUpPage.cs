/*
 * The level-up page for one lansquenet. Init requires the id in options[0], initializes the
 * role-info and upgrade widgets, and fills the name, type, color bar and portrait. Selections from
 * the item and lansquenet selection pages arrive as UI_LLSIP_SelectedItemsData and
 * UI_LSSIP_SelectedLansData. Each is turned into an UpgradeItemData array for the upgrade widget.
 * OnEvent handles string-tagged messages for exp changes and finished upgrades.
 */
using UnityEngine;
using UnityEngine.UI;

public class LansquenetLevelUpPage : PageBase
{
	public Label lansquenetName;

	public Label lansquenetType;

	public Image lansquenetColorImg;

	public LansquenetRoleInfoWidget lansRoleInfoWidget;

	public UpgradeWidget upgradeWidget;

	public Image lanIcon;

	private int _lansquenetId;

	private bool _isFullLevel;

	private void Start()
	{
		AttachEvent();
	}

	private void OnDestroy()
	{
		DetachEvent();
	}

	public override void Init(params object[] options)
	{
		Assert.Be(options.Length > 0, "[LansquenetRolePage] Init Options Error");
		base.Init(options);

		_lansquenetId = (int)options[0];

		lansRoleInfoWidget.Init(_lansquenetId);
		upgradeWidget.Refresh(_lansquenetId);

		RefreshUI();
	}

	/// <summary>
	/// The saved options hold only the id, matching what Init reads from options[0].
	/// </summary>
	public override object[] GetSaveOptions()
	{
		return new object[]
		{
			_lansquenetId
		};
	}

	public override object[] OnEvent(params object[] paras)
	{
		// paras[0] is the tag. "expChange" expects an int exp amount in paras[1]. "Upgrade"
		// expects an int id in paras[1], which is passed to upgradeWidget.Refresh. Other tags are
		// ignored.
		string a = (string)paras[0];

		if (a == "expChange")
		{
			int b = (int)paras[1];
			lansRoleInfoWidget.AddExpChanged(b);
		}
		else if (a == "Upgrade")
		{
			// IsUpgrade is set only when LvupType casts to 0, and before Refresh runs.
			if ((int)lansRoleInfoWidget.LvupType == 0)
			{
				lansRoleInfoWidget.IsUpgrade = true;
			}
			lansRoleInfoWidget.Refresh();
			int c = (int)paras[1];
			upgradeWidget.Refresh(c);
		}
		return null;
	}

	private void RefreshUI()
	{
		// The dictionary indexer throws KeyNotFoundException if the id isn't stored.
		LansquenetRoleInfo lansquenetRoleInfo = StorageManager.Instance.lansquenetDict[_lansquenetId];

		lansquenetName.Key = lansquenetRoleInfo.GetName();
		lansquenetType.Key = lansquenetRoleInfo.GetTypeDesc();
		lansquenetColorImg.color = Ixvovik.ResUtil.GetLineColorByPropColor(lansquenetRoleInfo.GetLanStarColor());
		lanIcon.overrideSprite = Ixvovik.ResUtil.GetLansLargeById(lansquenetRoleInfo.lansBaseInfo.id);
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_LLSIP_SelectedItemsData, OnLvUpItemsSelected);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_LSSIP_SelectedLansData, OnStarUpLansSelected);
	}

	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LLSIP_SelectedItemsData, OnLvUpItemsSelected);
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LSSIP_SelectedLansData, OnStarUpLansSelected);
	}

	private object[] OnLvUpItemsSelected(bool hasCallback, object[] options)
    {
        // The map runs from item id to count, and each pair becomes one card entry; e.g. {101:2,
        // 105:1} gives two entries.
        var itemsIdCount = (System.Collections.Generic.Dictionary<int, int>)options[0];
        var newUpItemData = new UpgradeItemData[itemsIdCount.Count];

        int i = 0;
        foreach (var kv in itemsIdCount)
        {
            newUpItemData[i] = new UpgradeItemData(UpgradeItemType.card, kv.Key, kv.Value);
            i++;
        }

		upgradeWidget.Refresh(_lansquenetId, newUpItemData);

		return null;
	}

	private object[] OnStarUpLansSelected(bool hasCallback, object[] options)
	{
        // Each selected lansquenet id becomes one lansquenet entry with count 1.
        var idList = (System.Collections.Generic.List<int>)options[0];
        var newUpLansData = new UpgradeItemData[idList.Count];

		for (int i = 0; i < idList.Count; i++)
		{
			Debug.Log("Select Id = " + idList[i]);
            newUpLansData[i] = new UpgradeItemData(UpgradeItemType.lansquenet, idList[i], 1);
		}
        upgradeWidget.Refresh(_lansquenetId, newUpLansData);

		return null;
	}
}
