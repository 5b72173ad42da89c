/*
 * Shows a player's avatar fetched by URL through ImageCacheManager, with a loading image visible
 * until the fetch ends, plus an optional VIP text and background. The id of the pending download
 * task is kept so the task can be removed when the widget is refreshed or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;


public class PlayerIconWidget : MonoBehaviour
{
    public Image _icon;
    public Image _loading;
    public Text _vip;
	public Image _vipBgImg;

    private int _taskId;//任务id
	private Label _vipLab;

	void Awake() {
		_loading.gameObject.SetActive (false);
		if (_vip != null) {
			_vipLab = _vip.gameObject.GetComponent<Label>();
		}

	}

    void OnDestroy()
    {
        ClearTask();
    }


    /// <summary>
    /// 刷新玩家信息
    /// </summary>
    /// <param name="url"></param>
    /// <param name="vip"></param>
    public void Refresh(string url,int vip =-1)
    {
        _loading.gameObject.SetActive(true);
        // A positive id means a tracked download. The old task is removed before the new id is
        // stored.
        int taskId = ImageCacheManager.Instance.GetPlayerIcon(url, OnGetIconFinish);
        if (taskId > 0)
        {
            ClearTask();
            _taskId = taskId;
        }

		// The default of -1 leaves the VIP display untouched, 0 hides the background, and a
		// positive level formats the localized "charge008" text with that number.
		if (vip > 0) {
			if (_vip != null) {
				_vip.text = string.Format(Localization.Instance.GetText("charge008"), vip);
			}
			// _vipLab is set only when _vip exists, so _vip.text is safe to read here.
			if (_vipLab != null) {
				_vipLab.Text = _vip.text;
			}
			if (_vipBgImg != null) {
				_vipBgImg.gameObject.SetActive (true);
			}
		} else if(vip == 0){
			if (_vipBgImg != null) {
				_vipBgImg.gameObject.SetActive (false);
			}
		}
    }

    void ClearTask()
    {
        if (_taskId > 0)
        {
            ImageCacheManager.Instance.RemoveDownloadTask(_taskId);
        }
    }

    /// <summary>
    /// 获取头像结束
    /// </summary>
    /// <param name="ec"></param>
    /// <param name="sp"></param>
    void OnGetIconFinish(Ixvovik.GetImageErrCode ec, Sprite sp)
    {
        // On failure or a null sprite, the default player icon is shown if ImageCache is
        // available. The loading image is hidden in every case.
        if (ec == GetImageErrCode.success && sp != null)
        {
            _icon.overrideSprite = sp;
        }
        else if (ImageCache.Instance != null)
        {
            _icon.overrideSprite = ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.frame_photo_and_equip) + "icon_default_player");
        }
        _loading.gameObject.SetActive(false);
    }

}
