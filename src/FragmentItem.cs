/*
 * Shows a held fragment with its progress toward composing. Init looks up the held PropInfo and
 * the FragmentCompose row whose source_id is the id. Start draws it once, and nothing here redraws
 * it later. Clicking opens the sell popup with the held info.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class FragmentItem : WidgetBase
{
    public Image icon;
    public Image sign;
    public Sprite[] signSprites;
    public Label numLabel;
    public Label name;
    public StarLvWidget starLvWidget;
    public PropColorBgWidget colorBg;

    private int _id;
    private PropInfo _propInfo;
    private FragmentCompose _fragmentCompose;
    private void Start()
    {
        RefreshUI();
    }

    public override void Init(params object[] options)
    {
        _id = (int)options[0];
        StorageManager.Instance.fragmentDict.TryGetValue(_id, out _propInfo);
        _fragmentCompose = DAO<FragmentCompose>.GetInfoWithCondition("FragmentCompose", "source_id", _id);
    }

    public void ItemClicked()
    {
        PageManager.Instance.PopPage("SellPropPopPage", _propInfo);
    }

    private void RefreshUI()
    {
        if (_propInfo != null)
        {
            icon.overrideSprite = ResUtil.GetPropIconByIconName(_propInfo.propCfg.icon,true);
            // Sign sprites start at sub_type 1, so sub_type 3 uses index 2.
            sign.overrideSprite = signSprites[_propInfo.propCfg.sub_type - 1];
            // Reads as held over required: 3 held of 10 gives "<text> 3/10".
            numLabel.Text = Localization.Instance.GetText("depot031") + " " + _propInfo.count + "/" + _fragmentCompose.count;
            name.Key = _propInfo.propCfg.name;
            starLvWidget.SetShowLv(_propInfo.propCfg.color);
            colorBg.SetColor((PropColor)_propInfo.propCfg.color);
        }
    }
}
