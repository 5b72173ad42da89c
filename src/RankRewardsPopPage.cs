/*
 * Pops up a rank reward notice built from the RankAwardData passed as Init's first option.
 * RefreshUI hides both badge images and both scope labels, fills the reward grid from data.items,
 * then branches on type. Types 1 and 11 go to RefreshPvp, and types 0 and 10 go to
 * RefreshChallenge. In each pair the lower value shows the friend image and label and the higher
 * value shows the zone image and label, and the rank caption is set to match. OnClickOk only
 * closes the page.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RankRewardsPopPage : PopPageBase
{
    public Image _imgFriend;

    public Image _imgZone;

    public Label _lbNo;

    public Label _lbZone;

    public Label _lbFreind;

    public RectTransform _rtRewords;

    public GameObject _itemObj;

    public Button _btnOk;

    public RankAwardData _data;

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init(params object[] options)
    {
        base.Init(options);

        // Needs at least one option. A first option of another type throws on the cast, while null
        // is allowed and leaves everything hidden.
        _data = (RankAwardData)options[0];

        RefreshUI();
    }

    /// <summary>
    /// 点击确定
    /// </summary>
    public void OnClickOk()
    {
        Close();
    }

    private void RefreshUI()
    {
        // All badges start hidden so only the chosen branch shows one image and label; a null
        // record or an unknown type shows none.
        _imgFriend.gameObject.SetActive(false);
        _imgZone.gameObject.SetActive(false);
        _lbFreind.gameObject.SetActive(false);
        _lbZone.gameObject.SetActive(false);

        if (_data == null)
        {
            return;
        }

        RefreshInfo();

        if (_data.type == 1 || _data.type == 11)
        {
            //竞技场
            RefreshPvp();
        }
        else if (_data.type == 0 || _data.type == 10)
        {
            //闯关
            RefreshChallenge();
        }
    }

    /// <summary>
    /// 刷新基本信息
    /// </summary>
    private void RefreshInfo()
    {
        DestoryAllChild(_rtRewords);

        if (_data.items != null)
        {
            for (int i = 0; i < _data.items.Length; i++)
            {
                Add(_data.items[i]);
            }
        }
    }

    private void Add(RankAwardItemData data)
    {
        GameObject item = Instantiate(_itemObj);
        RectTransform rt = item.GetComponent<RectTransform>();
        rt.SetParent(_rtRewords, false);
        // Each row is a VipRewardsItemWidget given the id, variant and count.
        VipRewardsItemWidget co = item.GetComponent<VipRewardsItemWidget>();
        co.Init(data.id, data.rev, data.count);
        float height = UiUtil.GetGridHeight(_rtRewords);
        _rtRewords.sizeDelta = new Vector2(_rtRewords.sizeDelta.x, height);
    }

    /// <summary>
    /// 竞技场
    /// </summary>
    private void RefreshPvp()
    {
        if (_data.type == 1)
        {
            _imgFriend.gameObject.SetActive(true);
            _lbFreind.gameObject.SetActive(true);
            _lbFreind.Key = "mail069";

            // Ranks 1 to 5 have fixed keys, and 0 or anything above 5 uses pk052.
            if (_data.rank == 1)
            {
                _lbNo.Text = Localization.Instance.GetText("pk057");
            }
            else if (_data.rank == 2)
            {
                _lbNo.Text = Localization.Instance.GetText("pk056");
            }
            else if (_data.rank == 3)
            {
                _lbNo.Text = Localization.Instance.GetText("pk055");
            }
            else if (_data.rank == 4)
            {
                _lbNo.Text = Localization.Instance.GetText("pk054");
            }
            else if (_data.rank == 5)
            {
                _lbNo.Text = Localization.Instance.GetText("pk053");
            }
            else
            {
                _lbNo.Text = Localization.Instance.GetText("pk052");
            }
        }
        else if(_data.type == 11)
        {
            _imgZone.gameObject.SetActive(true);
            _lbZone.gameObject.SetActive(true);
            _lbZone.Key = "mail067";

            // Zone ranks are shown as numbers: rank 42 fills argument 0 of mail070 with 42.
            _lbNo.Text = string.Format(Localization.Instance.GetText("mail070"), _data.rank);
        }
    }

    /// <summary>
    /// 排行
    /// </summary>
    private void RefreshChallenge()
    {
        if (_data.type == 0)
        {
            _imgFriend.gameObject.SetActive(true);
            _lbFreind.gameObject.SetActive(true);
            _lbFreind.Key = "mail063";
        }
        else if (_data.type == 10)
        {
            _imgZone.gameObject.SetActive(true);
            _lbZone.gameObject.SetActive(true);
            _lbZone.Key = "mail065";
        }

        _lbNo.Text = string.Format(Localization.Instance.GetText("mail070"), _data.rank);
    }

    private void DestoryAllChild(Transform tf)
    {
        for (int i = 0; i < tf.childCount; i++)
        {
            // Destroy is deferred until the end of the frame, so childCount stays fixed while
            // looping. DetachChildren then removes the old widgets from the grid at once.
            GameObject.Destroy(tf.GetChild(i).gameObject);
        }
        tf.DetachChildren();
    }
}
