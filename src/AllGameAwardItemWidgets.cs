/*
 * Displays one reward entry with its icon, count and coloured frame. init stores a prop id, an
 * optional rev id and a count, then looks up the prop record. When the rev id is positive it also
 * looks up the rev record. RefreshUI then draws the entry, taking the frame colour from the rev
 * record's appraise value when one was loaded and from the prop's own colour otherwise.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class AllGameAwardItemWidgets : MonoBehaviour
{

    public Image ItemIcon;
    public Image ItemIconColor;
    public Label Num;
    int _id;
    int _revId;
    int _num;
    Props _prop;
    PropsRev _propRev;


    public void init(int id, int revId, int num)
    {
        _id = id;
        _revId = revId;
        _num = num;
        _prop = StorageManager.Instance.GetProps(_id);
        // A zero or negative rev id clears _propRev, so RefreshUI takes the plain branch instead
        // of using a record from an earlier init call.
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
        Num.Text = _num.ToString();
        if (_propRev != null)
        {
            ItemIcon.overrideSprite = ResUtil.GetBigPropIconByPropId(_id);
            int PropColor = WeaponData.GetWeaponColorWithStarLv(_propRev.appraise);
            ItemIconColor.color = ResUtil.GetLineColorByPropColor(PropColor);
            ItemIcon.SetNativeSize();
            // Rev items get a fixed tilt of -36 degrees and 20% scale after SetNativeSize; the
            // other branch sets neither rotation nor scale.
            ItemIcon.rectTransform.rotation = Quaternion.Euler(0, 0, -36f);
            ItemIcon.rectTransform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else
        {
            ItemIcon.overrideSprite = ResUtil.GetBigPropIconByPropId(_id);
            int Color = _prop.color;
            ItemIconColor.color = ResUtil.GetLineColorByPropColor(Color);
            ItemIcon.SetNativeSize();
        }
    }



}
