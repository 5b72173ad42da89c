/*
 * Shows one reward item: Init looks up the prop by id in storage and, when found, sets its small
 * icon and name key, then tints both the name and the background with the prop's color; an unknown
 * id leaves the widget untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class CoopAwardItemWidget : MonoBehaviour
{
    public Image _icon;
    public Label _lbName;
    public Image _imgBg;
    public Image _imgTriangle;

    private int _propId;

    private Props _prop;

    public void Init(int propId)
    {
        _propId = propId;

        RefreshData();

        RefreshUI();
    }

    //----------------- query data ---------------
    private void RefreshData()
    {
        _prop = StorageManager.Instance.GetProps(_propId);
    }

    //----------------- update ui ------------
    private void RefreshUI()
    {
        if (_prop != null)
        {
            _icon.overrideSprite = ResUtil.GetSmallPropIconByPropId(_prop.id);
            _lbName.Key = _prop.name;
            _lbName.OriginalText.color = ResUtil.GetColorByPropColor(_prop.color);
            _imgBg.color = ResUtil.GetColorByPropColor(_prop.color);
        }
    }
}
