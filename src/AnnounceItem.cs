/*
 * Fills one announcement row: title and hot-text labels, and a hot icon shown unless icon is -1. A
 * click plays the button sound and broadcasts UI_ANNOUNCE_CLICK with the row itself as the
 * argument.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class AnnounceItem : MonoBehaviour
{
	public Label _title;
    public Label _titleDesc;
    public Image _hotIcon;
    private int _announceID;
    public OverrideButton _oButton;

    public Announcement _aItem { get; set; }

    public void Init(Announcement ai)
    {
        _aItem = ai;
        _title.Key = _aItem.title;
        _titleDesc.Key = _aItem.hot;
        if (ai.icon == -1)
        {
            _hotIcon.gameObject.SetActive(false);
        }
        else
        {
            _hotIcon.gameObject.SetActive(true);
        }
        // The sprite is assigned even when the icon is hidden, so ResUtil also receives -1.
        _hotIcon.overrideSprite = ResUtil.GetHotIcon(ai.icon);
	}

	public void OnClick()
	{
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Btn_Normal, 1);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_ANNOUNCE_CLICK, this);
	}

    public void SetHighLight(bool beHigh)
    {
        _oButton.SetHighLight(beHigh);
    }
}
