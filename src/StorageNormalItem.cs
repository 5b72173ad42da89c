/*
 * A table cell for one held consumable or material. Refresh takes the prop id, looks it up in the
 * dictionary chosen by the serialized type field, and redraws. Clicking opens the sell popup with
 * the looked-up info.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class StorageNormalItem : UITableCell
{
    public AccoutreType accoutreType;
    public Image triangle;
    public Image iconBg;
    public Image icon;
    public Label name;
    public Label num;

    public PropType type;

    public Image kuang;
    private int _id;
    private PropInfo _propInfo;

    public override void Init()
    {
        base.Init();
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        _id = (int)options[0];

        if (type == PropType.Consumable)
        {
            // A missing id sets _propInfo to null, and RefreshUI then leaves the cell's visuals as
            // they were.
            StorageManager.Instance.consumableDict.TryGetValue(_id, out _propInfo);
        }
        else if (type == PropType.Material)
        {
            StorageManager.Instance.materialDict.TryGetValue(_id, out _propInfo);
        }
        else
        {
            Debug.LogError("[StorageNormalItem] error Prop Type = " + type);
        }

        RefreshUI();
    }

    public void ItemClicked()
    {
        PageManager.Instance.PopPage("SellPropPopPage", _propInfo);
    }

    void RefreshUI()
    {
        if (_propInfo != null)
        {
            // One colour derived from the prop's color tints both the frame and the name.
            Color color = ResUtil.GetColorByPropColor(_propInfo.propCfg.color);
            kuang.color = color;
            icon.overrideSprite = ResUtil.GetPropIconByIconName(_propInfo.propCfg.icon, false);
            icon.SetNativeSize();
            name.Text = Localization.Instance.GetText(_propInfo.propCfg.name);
            name.OriginalText.color = color;
            // The rich text colours only the count: 5 held gives "<text>:
            // <color=#EE7700>5</color>".
            num.Text = Localization.Instance.GetText("p010") + ": <color=#EE7700>" + _propInfo.count + "</color>";
        }
    }
}
