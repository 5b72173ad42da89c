/*
 * Shows one reward entry: Init stores the prop id, variant id and count and looks up the prop
 * record. It then sets the count text and the small icon found by prop id.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class RankRewardsItem : MonoBehaviour
{
    public Image _icon;

    public Label _count;

    private int _id;

    private int _revId;

    private int _num;

    private Props _prop;

    private PropsRev _propRev;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(int id, int revId, int num)
    {
        _id = id;
        _revId = revId;
        _num = num;

        _prop = StorageManager.Instance.GetProps(_id);

        _propRev = null;

        RefreshUI();
    }

    private void RefreshUI()
    {
        _count.Text = _num + "";
        _icon.overrideSprite = ResUtil.GetSmallPropIconByPropId(_id);
    }
}
