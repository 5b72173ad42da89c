/*
 * Shows a single activity: a remark label with either the start/end range or a configured
 * display-date key, plus the ad image loaded through ActivityAdImage. Two button handlers act on
 * the stored data: one opens a TextPopPage with the activity text, and the other jumps by the
 * configured go_type. Until SetData has supplied data, both handlers do nothing.
 */
using System;
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class ActivityContent2 : MonoBehaviour
{
    public Image _imgAd;
    public Label _lbRemark;
    public ActivityAdImage _loadAd;
    private EventGroupData _data;

    public void SetData(EventGroupData egd)
    {
        _data = egd;
        RefreshUI();
    }

    public void OnClickAbort()
    {
        if (_data != null)
        {
            // The popup gets two arguments: the localized "button132" text and the localized
            // activity description txt1.
            PageManager.Instance.PopPage("TextPopPage",
                new object[] { Localization.Instance.GetText("button132"), Localization.Instance.GetText(_data._config.txt1) });
        }
    }

    public void OnClickEnter()
    {
        if (_data != null)
        {
            ActivityManager.Instance.GoType(_data._config.go_type);
        }
    }


    #region private method

    void RefreshUI()
    {
        if (_data != null)
        {
            _lbRemark.gameObject.SetActive(true);

            DateTime start = TimeUtil.GetServerTS(ActivityManager.Instance.GetStartTs(_data._config));
            start = start.ToLocalTime();

            DateTime end = TimeUtil.GetServerTS(ActivityManager.Instance.GetEndTs(_data._config));
            // As in the other activity content, the end is shown one second early, so an end of
            // 00:00 reads as 23:59 of the previous day.
            end = end.AddSeconds(-1);
            end = end.ToLocalTime();
            if (_data._config.disp_date == string.Empty)
            {
                _lbRemark.Text = string.Format("{0} <color=#00FF80FF>{1} - {2}</color>", Localization.Instance.GetText("event017"), start.ToString("MM/dd/yyyy HH:mm"), end.ToString("MM/dd/yyyy HH:mm"));
            }
            else
            {
                _lbRemark.Key = _data._config.disp_date;
            }

            _loadAd.Refresh(Ixvovik.HttpManager.Instance.CdnBase+ _data._config.adv);
        }
        else
        {
            _lbRemark.gameObject.SetActive(false);
        }
    }

    #endregion
}
