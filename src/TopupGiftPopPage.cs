/*
 * Pop-up that downloads a language-specific gift image from the CDN and reveals it, along with the
 * close and buy buttons, once the download finishes.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class TopupGiftPopPage : PopPageBase
{
    public Image _imgContent;
    public Image _imgLoad;
    public Button _btnClose;
    public Button _btnBuy;

    int _taskId;

    void Awake()
    {
        _imgLoad.gameObject.SetActive(false);
        _imgContent.gameObject.SetActive(false);
        _btnClose.gameObject.SetActive(false);
        _btnBuy.gameObject.SetActive(false);
    }

    void Start()
    {
        Refresh();
    }

    void OnDestroy()
    {
        ClearTask();
    }

    /// <summary>
    /// The loader stays visible until OnGetAdImgFinish runs. Only a positive task id is kept,
    /// replacing any earlier one, so OnDestroy can cancel a download still in progress.
    /// </summary>
    private void Refresh()
    {
        _imgLoad.gameObject.SetActive(true);

        int tid = ImageCacheManager.Instance.GetADVImagePng(string.Format("{0}/event/recharge/first_award_{1}.png", HttpManager.Instance.CdnBase, Localization.Instance.CurLanguage), OnGetAdImgFinish);

        if(tid>0)
        {
            ClearTask();
            _taskId = tid;
        }
    }

    /// <summary>
    /// The buttons appear on success and failure alike, so the pop-up can always be closed; a
    /// failed or empty result just hides the image.
    /// </summary>
    void OnGetAdImgFinish(GetImageErrCode ec, Sprite sp)
    {
        if(ec == GetImageErrCode.success && sp!=null)
        {
            _imgContent.overrideSprite = sp;
            _imgContent.gameObject.SetActive(true);
        }
        else
        {
            _imgContent.gameObject.SetActive(false);
        }
       
        _btnClose.gameObject.SetActive(true);
        _btnBuy.gameObject.SetActive(true);
        _imgLoad.gameObject.SetActive(false);
    }

    private void ClearTask()
    {
        if(_taskId>0)
        {
            ImageCacheManager.Instance.RemoveDownloadTask( _taskId );
        }
    }

    public void OnClickGo()
    {
        PageManager.Instance.GoPage("ChargePage");
    }

    public void OnClickClose()
    {
        Close();
    }
}
