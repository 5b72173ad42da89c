/*
 * Fills an activity panel from an EventGroupData: the ad image, a remark label and a scrolling
 * list of item widgets. SetData stores the data and rebuilds everything. RefreshUI first removes
 * the previous item children and then, with data present, formats the remark from server
 * timestamps converted to local time. It adds one ActivityPropsItemWidget for each event item
 * whose status is non-zero, growing the content height after each add. With null data it clears
 * the list and hides the remark.
 */
using System;
using UnityEngine;
using Ixvovik;
using System.Collections.Generic;
using UnityEngine.UI;

public class ActivityContent1 : MonoBehaviour
{
    public Image _imgAd;
    public Label _lbRemark;
    public RectTransform _rtContent;
    public GameObject _itemObj;
    public ActivityAdImage _loadAd;

    private EventGroupData _data;

    public void SetData(EventGroupData egd)
    {
        _data = egd;
        RefreshUI();
    }


    #region private method

    void RefreshUI()
    {
        DestoryAllChild(_rtContent);

        if (_data != null)
        {
            DateTime start = TimeUtil.GetServerTS(ActivityManager.Instance.GetStartTs(_data._config));
            start = start.ToLocalTime();

            DateTime end = TimeUtil.GetServerTS(ActivityManager.Instance.GetEndTs(_data._config));
            // One second is taken off the end so the label shows the last covered minute, e.g. an
            // end of 00:00 on the 2nd displays as "23:59" on the 1st.
            end = end.AddSeconds(-1);
            end = end.ToLocalTime();

            _lbRemark.gameObject.SetActive(true);
            _loadAd.Refresh(Ixvovik.HttpManager.Instance.CdnBase + _data._config.adv);

            // Only an exactly empty disp_date shows the computed green date range. Any other
            // value, null included, takes the else branch and shows localized disp_date text.
            if (_data._config.disp_date == string.Empty)
            {
                _lbRemark.Text = string.Format("<color=#00FF80FF>{0} - {1}</color>\n{2}", start.ToString("MM/dd/yyyy HH:mm"), end.ToString("MM/dd/yyyy HH:mm"), Localization.Instance.GetText(_data._config.txt1));
            }
            else
            {
                _lbRemark.Text = string.Format("{0} {1}", Localization.Instance.GetText(_data._config.disp_date), Localization.Instance.GetText(_data._config.txt1));
            }

            List<int> itemDatas = ActivityManager.Instance.GetEventItem(_data._config.id);
            if (itemDatas != null)
            {
                for(int i=0; i<itemDatas.Count; i++)
                {
                    var itdata = ActivityManager.Instance.GetItem(itemDatas[i]);
                    if(itdata == null)
                        continue;

                    if(itdata._status != 0)
                    {
                        Add(itdata);
                    }
                }
            }
        }
        else
        {
            _lbRemark.gameObject.SetActive(false);
        }
    }

    void Add(EventItemData eid)
    {
        GameObject obj = Instantiate(_itemObj);
        obj.transform.SetParent(_rtContent, false);
        
        ActivityPropsItemWidget widget = obj.GetComponent<ActivityPropsItemWidget>();
        widget.Init(eid);

        // The grid height is recomputed after every add so the scroll content always fits the
        // items added so far.
        float height = UiUtil.GetGridHeight(_rtContent);
        _rtContent.sizeDelta = new Vector2(_rtContent.sizeDelta.x, height);
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so DetachChildren empties the container
    /// immediately. Without it, the old children would still be counted by the next GetGridHeight
    /// and would sit beside the new items.
    /// </summary>
    void DestoryAllChild(Transform tf)
    {
        for (int i = 0; i < tf.childCount; i++)
        {
            Destroy(tf.GetChild(i).gameObject);
        }

        tf.DetachChildren();
    }
    #endregion
}
