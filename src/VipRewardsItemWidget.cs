/*
 * Shows one VIP reward entry: its icon, count, border colour and fragment marker. The colour comes
 * from the revision record's appraise value when a revision id is given, and otherwise from the
 * prop's own colour.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class VipRewardsItemWidget : MonoBehaviour {
    public Image _imgIcon;
    public Image _imgColorBg;
    public Label _lbNum;
    public Image _imgBg;
    public Image _frag;
    private int _id;
    private int _revId;
    private int _num;
    private Props _prop;
    private PropsRev _propRev;

    public void Init(int id,int revId,int num)
    {
        _id = id;
        _revId = revId;
        _num = num;

        _prop = StorageManager.Instance.GetProps(_id);
        // An id of 0 or below clears _propRev, so a reused widget does not keep a previous
        // revision.
        if (_revId > 0)
        {
            _propRev = DAO<PropsRev>.GetById(_revId);
        }
        else
        {
            _propRev = null;
        }
        
        RefreshUI();
    }

    private void RefreshUI()
    {
        _lbNum.Text = _num.ToString();
        if (_propRev != null)
        {
            _imgIcon.overrideSprite = Ixvovik.ResUtil.GetSmallPropIconByProp(_prop);
            // The appraise value goes through the weapon star-to-colour mapping before becoming
            // the border colour.
            int c2 = WeaponData.GetWeaponColorWithStarLv(_propRev.appraise);
            _imgColorBg.color = ResUtil.GetLineColorByPropColor(c2);
        }
        else
        {
            _imgIcon.overrideSprite = Ixvovik.ResUtil.GetSmallPropIconByProp(_prop);
            int c2 = _prop.color;
            _imgColorBg.color = ResUtil.GetLineColorByPropColor(c2);
        }
        // Props of type 4 show the _frag marker. A null prop hides it.
        if (_prop != null && _prop.type == 4)
        {
            _frag.gameObject.SetActive(true);
        }
        else
        {
            _frag.gameObject.SetActive(false);
        }
    }
}
