/*
 * Shows a composable item and how many of it are held. Init only stores the id and loads data;
 * drawing happens in Start or in OnRefresh, so Init must run before the object's first active
 * frame for Start to draw filled-in data. Clicking opens the exchange popup with the item's
 * sub_type and color.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class ComponentItem : WidgetBase
{
    public Image componentIcon;
    public Image componentSign;
    public Sprite[] signSprites;
    public Label numLabel;
    public Label componentName;
    public StarLvWidget starLvWidget;
    public PropColorBgWidget colorBg;

    private int _componentId;       // 合成的道具id
    private Props _propCfg;         // 合成的道具配置信息
    private PropInfo _propInfo;     // 拥有的碎片信息

    private void Start()
    {
        RefreshUI();
    }

    public override void Init(params object[] options)
    {
        _componentId = (int)options[0];
        RefreshData();
    }

    public void ItemClicked()
    {
        PageManager.Instance.PopPage("ComponentExchangePopPage", _propCfg.sub_type, _propCfg.color);
    }

    public void OnRefresh()
    {
        RefreshData();
        RefreshUI();
    }

    private void RefreshData()
    {
        _propCfg = DAO<Props>.GetById(_componentId);
        // A missing entry sets _propInfo to null, which RefreshUI shows as a count of zero.
        StorageManager.Instance.fragmentDict.TryGetValue(_componentId, out _propInfo);
    }

    private void RefreshUI()
    {
        if (_propCfg != null)
        {
            componentIcon.overrideSprite = ResUtil.GetPropIconByIconName(_propCfg.icon, false);
            // Sign sprites start at sub_type 5: sub_type 5 uses index 0 and sub_type 6 uses index
            // 1.
            componentSign.overrideSprite = signSprites[_propCfg.sub_type - 5];
            componentName.Key = _propCfg.name;
            starLvWidget.SetShowLv(_propCfg.color);
            colorBg.SetColor((PropColor)_propCfg.color);

            int count = 0;
            if (_propInfo != null)
            {
                count = _propInfo.count;
            }
            numLabel.Text = "X " + count;
        }
    }
}
