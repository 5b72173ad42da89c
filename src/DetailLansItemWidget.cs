/*
 * A table cell for one lansquenet entry. Refresh stores the shared detail data and the role info
 * from options 0 and 1, then redraws. The redraw fills power, name, level, type sign, stars,
 * colour and portrait, and hides the selection and slot-type widgets. It then marks the entry as
 * used or unused according to whether its id is a key of the detail data's atlasLansDict. Clicking
 * opens "DetailAidePopPage" with the same role info.
 */
using Ixvovik;
using UnityEngine;

public class DetailLansItemWidget : UITableCell
{
    public enum Mode
    {
        None = 0,
        Storage = 1,
        Commando = 2
    }

    [Header("----- Common -----")]
    public UnityEngine.UI.Image icon;
    public UnityEngine.UI.Image typeSign;
    public Label fightingLabel;
    public Label name;
    public Label level;
    public StarLvWidget starLvWidget;
    public Sprite[] typeSprites;
    public PropColorBgWidget propColorBg;

    [Header("----- Commando Mode -----")]
    public UnityEngine.UI.Image selectSign;

    [Header("----- Storage Mode -----")]
    public GameObject slotTypeBgObj;
    public Label slotTypeLabel;
    public UnityEngine.UI.Image imgUseBg;
    public Label lbUse;
    public Label lbNoUse;

    private LansquenetRoleInfo _lansInfo;
    private Ixvovik.DetailInfoData _data;


    public override void Init()
    {
        base.Init();
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);

        // Callers must pass the detail data first and the role info second, or these casts throw.
        _data = (Ixvovik.DetailInfoData)options[0];
        _lansInfo = (LansquenetRoleInfo)options[1];

        RefreshUI();
    }

    public void ItemClicked()
    {
        Debug.Log("ItemClicked");
        if (_lansInfo == null)
        {
            return;
        }

        PageManager.Instance.PopPage("DetailAidePopPage", _lansInfo);
    }

    #region privateFun

    private void RefreshUI()
    {
        // With no role info the widgets are left as they were, showing whatever this reused cell
        // drew last.
        if (_lansInfo == null)
        {
            return;
        }

        // Battle power is rounded up, so 1234.2 shows as 1235.
        fightingLabel.Text = Localization.Instance.GetText("info001") + " " +
                             Mathf.CeilToInt(_lansInfo.roleAttr.battlePower) +
                             string.Empty;
        name.Key = _lansInfo.GetName();
        level.Text = Localization.Instance.GetText("info004") + " " + _lansInfo.srvData.lv;
        // weapon_type is 1-based: type 1 picks typeSprites[0], so the array must hold one sprite
        // per type in that order.
        typeSign.overrideSprite = typeSprites[_lansInfo.lansBaseInfo.weapon_type - 1];
        starLvWidget.SetShowLv(_lansInfo.srvData.star);
        propColorBg.SetColor((PropColor) _lansInfo.GetLanStarColor());
        icon.overrideSprite = Ixvovik.ResUtil.GetLansLargeById(_lansInfo.srvData.lansq_id);

        selectSign.gameObject.SetActive(false);
        slotTypeBgObj.SetActive(false);
        slotTypeLabel.gameObject.SetActive(false);

        // Only the presence of lansq_id matters, not the stored value. The two branches switch the
        // same three widgets in opposite ways.
        if (_data.atlasLansDict.ContainsKey(_lansInfo.srvData.lansq_id))
        {
            imgUseBg.gameObject.SetActive(false);
            lbUse.gameObject.SetActive(true);
            lbNoUse.gameObject.SetActive(false);
        }
        else
        {
            imgUseBg.gameObject.SetActive(true);
            lbUse.gameObject.SetActive(false);
            lbNoUse.gameObject.SetActive(true);
        }
    }

    #endregion
}
