/*
 * Shows connection type, ping and a signal icon. Refresh stores the ping and redraws; Start draws
 * once with the stored value, which is 0 until Refresh is called. Nothing is drawn while
 * NetworkManager.Instance is null. The branch follows Application.internetReachability: offline
 * shows a fixed "0ms" and icon_cellular_1, local area network uses wifi icons and carrier data
 * uses cellular icons.
 */
using UnityEngine;
using Ixvovik;

public class NetworkWidget : MonoBehaviour 
{
	public UnityEngine.UI.Image	_imgNetIcon;
	public Label _lbNet;
	public Label _lbPing;
	
	/// <summary>
	/// Last value given to Refresh, displayed in milliseconds with an "ms" suffix.
	/// </summary>
	private int _currentPing;

	void Start () 
	{
		RefreshUI();
	}
	
	public void Refresh(int ping)
	{
		_currentPing = ping;
		RefreshUI();
	}
	
	private void RefreshUI()
	{
		if (NetworkManager.Instance == null)
		{
			return;
		}
		
		int ping = _currentPing;
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			_lbNet.Key = "mp020";
			_lbPing.Text = "0ms";
			_lbPing.OriginalText.color = new Color(210f/255, 225f/255, 235f/255, 1);
			_imgNetIcon.overrideSprite = 
				ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.up_bar) + "icon_cellular_1");
		}
		else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			_lbNet.Key = "mp011";
			_lbPing.Text = ping.ToString() + "ms";
			// Below 100 gives icon level 4, 100 to 199 gives level 3, and 200 or more gives level
			// 2, each with its own text color. For example, ping 150 on wifi shows "150ms" with
			// icon_wifi_3.
			if (ping < 100)
			{
				_lbPing.OriginalText.color = new Color(0, 1, 128f/255, 1);
				_imgNetIcon.overrideSprite = 
					ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.up_bar) + "icon_wifi_4");
			}
			else if (ping >= 100 && ping < 200)
			{
				_lbPing.OriginalText.color = new Color(1, 211f/255, 78f/255, 1);
				_imgNetIcon.overrideSprite = 
					ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.up_bar) + "icon_wifi_3");
			}
			else
			{
				_lbPing.OriginalText.color = new Color(1, 1, 1, 1);
				_imgNetIcon.overrideSprite = 
					ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.up_bar) + "icon_wifi_2");
			}
		}
		else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			_lbNet.Key = "mp012";
			_lbPing.Text = ping.ToString() + "ms";
			// Same bands as the wifi branch, using cellular icons.
			if (ping < 100)
			{
				_lbPing.OriginalText.color = new Color(0, 1, 128f/255, 1);
				_imgNetIcon.overrideSprite = 
					ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.up_bar) + "icon_cellular_4");
			}
			else if (ping >= 100 && ping < 200)
			{
				_lbPing.OriginalText.color = new Color(1, 211f/255, 78f/255, 1);
				_imgNetIcon.overrideSprite = 
					ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.up_bar) + "icon_cellular_3");
			}
			else
			{
				_lbPing.OriginalText.color = new Color(1, 1, 1, 1);
				_imgNetIcon.overrideSprite = 
					ImageCache.Instance.GetSpriteByPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.up_bar) + "icon_cellular_2");
			}
		}
	}
}
