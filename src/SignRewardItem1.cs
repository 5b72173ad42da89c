/*
 * One reward slot of the daily sign-in list. Init sets the VIP badge, the signed and animation
 * markers, and the prop's colour, icon and count. Click and exit both send UI_DAILY_SIGN with the
 * prop and this transform; the exit message adds a trailing 1 so a listener can tell the two
 * apart.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class SignRewardItem1 : MonoBehaviour {
    public Image _itemFlag;
    public Image _signFlag;
    public Image _backGround;
    public Button _signButton;
    public Text _count;
    public Image _giftIcon;
    public Text _vipAward;
    public GameObject _vipRoot;
    public Image _imgAni;
    private int _id;
    private int _itemid;
    private Props _props;

    private bool _isClick;

    public void Init(int id, int itemid, int dayCount, int flag, int totalCount,int vipl,int vipt) {

        // The badge shows only when both VIP values are non-zero; vipl 3 and vipt 2 read "VIP3X2".
        if (vipl != 0 && vipt != 0)
        {
            _vipRoot.SetActive(true);
            _vipAward.text = "VIP"+vipl +"X"+vipt;
        }
        else {
            _vipRoot.SetActive(false);
        }
        _isClick = false;
        _id = id;
        _itemid = itemid;
        
        // flag 2 shows the signed mark and flag 3 shows the animation; any other flag hides both.
        if (flag != 2) {
            _signFlag.gameObject.SetActive(false);
        } else {
            _signFlag.gameObject.SetActive(true);
        }

        if (flag == 3)
        {
            _imgAni.gameObject.SetActive(true);
        }
        else {
            _imgAni.gameObject.SetActive(false);
        }
        // Cleared first so an unknown item id leaves _props null rather than the previous prop.
        // The early return then leaves the background, icon and count unchanged.
        _props = null;
        Props prop = DAO<Props>.GetById(_itemid);
        if (prop == null)
            return;
        _props = prop;
        _backGround.color = ResUtil.GetColorByPropColor(_props.color);
        _giftIcon.overrideSprite = ResUtil.GetSmallPropIconByProp(_props);
        _count.text = "X" +totalCount.ToString();
        if (prop.type == 4 )//碎片
        {
            _itemFlag.enabled = true;
        }
        else {
            _itemFlag.enabled = false;
        }
    }

    public void OnClick()
    {
        _isClick = true;
        EventDispatcher.SendEvent(UIEventKeyDef.UI_DAILY_SIGN, new object[] { _props, transform });
    }

    public void OnExit()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_DAILY_SIGN, new object[] { _props, transform, 1 });
    }
}
