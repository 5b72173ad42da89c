/*
 * Lists the reward rows for one ranking type. Init starts on type 0, and each tab handler sets
 * _type to 0, 10, 1 or 11. RefreshUI then clears the content, queries the RankAward rows of that
 * type and adds one caption row per record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ixvovik;

public class RankRewardsCaptionPopPage : PopPageBase
{
    public TapBarWidget _tapWidget;

    public Label _lbTitle;

    public Label _lbRemark;

    public RectTransform _rtContent;

    public GameObject _itemObj;

    private int _type;

    public override void Init(params object[] options)
    {
        base.Init(options);

        _type = 0;

        RefreshUI();
    }

    public void OnClickClose()
    {
        Close();
    }

    public void OnClickSurvivalFriend()
    {
        _type = 0;
        RefreshUI();
    }

    public void OnClickSurvivalServer()
    {
        _type = 10;
        RefreshUI();
    }

    public void OnClickPvpFriend()
    {
        _type = 1;
        RefreshUI();
    }

    public void OnClickPvpServer()
    {
        _type = 11;
        RefreshUI();
    }

    private void RefreshUI()
    {
        DestoryAllChild(_rtContent);

        List<RankAward> infos = null;
        // A null result leaves the list empty after the clear above.
        infos = DAO<RankAward>.GetInfosWithSqlPrepare("select * from RankAward where type=?", new object[] { _type });
        if (infos != null)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                Add(infos[i]);
            }
        }
    }

    private void Add (RankAward ra)
    {
        GameObject item = Instantiate(_itemObj);
        RectTransform rt = item.GetComponent<RectTransform>();
        rt.SetParent(_rtContent, false);
        RankRewardsCaptionItem co = item.GetComponent<RankRewardsCaptionItem>();
        co.SetData(ra);
        // The height is recomputed after every added row so the content rect grows with the grid.
        float height = UiUtil.GetGridHeight(_rtContent);
        _rtContent.sizeDelta = new Vector2(_rtContent.sizeDelta.x, height);
    }

    private void DestoryAllChild(RectTransform tf)
    {
        for (int i = 0; i < tf.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount holds steady in this
            // loop. DetachChildren then takes the old rows off the content at once.
            GameObject.Destroy(tf.GetChild(i).gameObject);
        }
        tf.DetachChildren();
    }
}
