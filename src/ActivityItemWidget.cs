/*
 * One entry in the activity list. Init stores the owning ActivityPage and the data and then fills
 * the title and an optional tag. A tap is forwarded to the owner's OnClickTap only when both the
 * owner and the data are set. With null data the widget keeps whatever it showed before.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class ActivityItemWidget : MonoBehaviour
{
    public Image _imgBg;
    public Label _lbTitle;
    public Image _imgTag;
    public Label _lbTag;
    public Button _btnTap;
    ActivityPage _owner;
    EventGroupData _data;

    public void Init(ActivityPage owner, EventGroupData egd)
    {
        _owner = owner;
        _data = egd;
        RefreshUI();
    }

    public void OnClickTap()
    {
        if (_data != null && _owner != null)
        {
            _owner.OnClickTap(_data);
        }
    }

    #region private method

    void RefreshUI()
    {
        if (_data != null)
        {
            _lbTitle.Key = _data._config.name;

            if (ActivityManager.Instance.TagIsValid(_data))
            {
                _imgTag.gameObject.SetActive(true);
                _lbTag.Key = _data._config.tag_txt;

                Sprite hot = ResUtil.GetHotIcon(_data._config.tag_color);
                // When no hot icon exists for tag_color, the tag image keeps its current sprite.
                if (hot != null)
                {
                    _imgTag.overrideSprite = hot;
                }
            }
            else
            {
                _imgTag.gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
