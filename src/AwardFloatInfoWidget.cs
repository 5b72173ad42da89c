/*
 * Shows the details of one award. Refresh keeps the given props record and redraws the icon,
 * background color, name color, name, type and description from it. A null record is ignored, so
 * the last display stays.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class AwardFloatInfoWidget : WidgetBase
{
    public Image propIcon;
    public Image colorTriangle;
    public Image propColorBg;
    public Label awardName;
    public Label awardType;
    public Label awardDesc;

    private Props _awardInfo;
    
    public void Refresh(Props awardInfo)
    {
        if (awardInfo == null)
        {
            return;
        }
        
        _awardInfo = awardInfo;
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Type 1 props use icon_special instead of icon, and the same type-1 flag is passed on to
        // the icon lookup.
        propIcon.overrideSprite = ResUtil.GetPropIconByIconName(_awardInfo.type == 1 ? _awardInfo.icon_special : _awardInfo.icon, _awardInfo.type == 1);
        propIcon.SetNativeSize();
        
        propColorBg.color = ResUtil.GetColorByPropColor(_awardInfo.color);
        
        awardName.Key = _awardInfo.name;
        awardName.OriginalText.color = ResUtil.GetColorByPropColor(_awardInfo.color);
        
        // An empty tname leaves the type label blank instead of being looked up.
        awardType.Text = _awardInfo.tname == string.Empty ? string.Empty : Localization.Instance.GetText(_awardInfo.tname);
        
        awardDesc.Key = _awardInfo.desc;
    }
}
