/*
 * Shows an activity advertisement image that is downloaded through ImageCacheManager, with the
 * fallback sprite and a loading indicator shown while the download runs. Refresh builds a
 * language-specific URL and starts the download. It keeps the returned task id so that a later
 * Refresh with a new task, or OnDestroy, removes the earlier pending task. OnGetAdImgFinish
 * applies the sprite only on success and hides the loading indicator in every case.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class ActivityAdImage : MonoBehaviour
{
    public Image _imgAd;
    public Image _loading;
    public Sprite _spNormalAd;
    int _taskId;

    void Awake()
    {
        _loading.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        ClearTask();
    }

    public void Refresh(string url)
    {
        _loading.gameObject.SetActive(true);

        if (_spNormalAd != null)
        {
            _imgAd.overrideSprite = _spNormalAd;
        }

        // Example: ".../banner.png" yields "banner.png", and with CurLanguage "en" the URL becomes
        // ".../banner_en.png". A file name with no dot or several dots keeps the URL unchanged.
        string filename = url.Substring(url.LastIndexOf('/') + 1);
        if (filename != null)
        {
            string[] fsrray = filename.Split('.');
            if (fsrray != null && fsrray.Length == 2)
            {
                string file1 = fsrray[0];
                string file2 = fsrray[1];
                string newFileName = string.Format("{0}_{1}.{2}", file1, Localization.Instance.CurLanguage, file2);
                url = url.Replace(filename, newFileName);
            }
        }

        var taskId = ImageCacheManager.Instance.GetADVImage(url, OnGetAdImgFinish);
        // Only a positive id counts as a pending task. Otherwise the previously stored task is
        // left in place.
        if (taskId > 0)
        {
            ClearTask();
            _taskId = taskId;
        }
    }

    void OnGetAdImgFinish(GetImageErrCode ec, Sprite sp)
    {
        if (ec == GetImageErrCode.success && sp != null)
        {
            _imgAd.overrideSprite = sp;
        }

        _loading.gameObject.SetActive(false);
    }

    void ClearTask()
    {
        if (_taskId > 0)
        {
            ImageCacheManager.Instance.RemoveDownloadTask(_taskId);
        }
    }
}
