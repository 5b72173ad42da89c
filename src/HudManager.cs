/*
 * Opens popups and wait overlays by loading prefabs from Resources and instantiating them. The
 * plain wait view, the PVP and GVE matching views and the PVP invite notice are created on first
 * use and kept in fields. After that they are only shown or hidden. Every other dialog is a fresh
 * object per call. Most helpers fill a SimplePopPage.Options with localized strings, a style and
 * button actions, then pass it to PopSimplePopView, so repeated calls stack separate dialogs. The
 * plain wait view is reference-counted, so each PopWaitView needs its own HideWaitView or delayed
 * hide before the view disappears.
 */
using UnityEngine;
using Ixvovik;

public class HudManager : MonoBehaviour 
{
	/// <summary>
	/// Plain wait view, instantiated once by PopWaitView and then reused; here it is only
	/// deactivated, never destroyed.
	/// </summary>
	private SimpleAlertWidget1 _popSimp1 = null;
	/// <summary>
	/// Counts outstanding PopWaitView calls. Pop, Pop, Hide leaves 1 and the view stays up; the
	/// second Hide brings it to 0 and hides it.
	/// </summary>
	private int _popSimp1Ref = 0;
	/// <summary>
	/// PVP matching view, created by PopWaitViewPVP and reused; HideWaitViewPVP only deactivates
	/// it.
	/// </summary>
	private SimpleAlertPVP _popPVP = null;
	private SimpleAlertGVE _popGVE = null;
	
	/// <summary>
	/// Invite notice, created once by PopPvpInviteNotify and afterwards only toggled.
	/// </summary>
	private PvpInviteNotifyPopPage _popPvpNotify = null;
	
	/// <summary>
	/// Resolves through GameRoot and returns null whenever GameRoot.Instance is null. The dialog
	/// helpers call Instance.PopSimplePopView, so they rely on GameRoot holding a manager.
	/// </summary>
	public static HudManager Instance
	{
		get
		{
			if(GameRoot.Instance != null)
			{
				return GameRoot.Instance.hudManager;
			}
			return null;
		}
	}
	
	
	////////////////////////
	//Public Api
	////////////////////////
	
	
	// Initialize
	public bool Init()
	{
		// Performs no setup and returns true.
		return true;
	}
	

	/// <summary>
	/// Creates a new SimpleAlertWidget on every call and keeps no reference. With dontDestroy the
	/// object survives scene loads through DontDestroyOnLoad.
	/// </summary>
	public void PopSimpleAlertView(string msg, bool dontDestroy = false)
	{
		GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/Widgets/SimpleAlertWidget")) as GameObject;
		SimpleAlertWidget widget = obj1.GetComponent<SimpleAlertWidget>();
		if (dontDestroy == true)
		{
			DontDestroyOnLoad(obj1);
		}
		widget.InitMsg(msg);
	}
	
	/// <summary>
	/// The plain wait view is judged by its reference count, not its active flag, while the PVP
	/// view is judged by activeSelf. The GVE view is not consulted.
	/// </summary>
	public bool WaitViewIsShow()
	{
		if (_popSimp1Ref > 0)
		{
			return true;
		}
		
		if (_popPVP != null && _popPVP.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}
	
	// 弹出等待页面
	public void PopWaitView(string title = null)
	{
		// Created only on the first call; later calls reuse the same instance.
		if (_popSimp1 == null)
		{
			GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/Widgets/SimpleAlertWidget1")) as GameObject;
			_popSimp1 = obj1.GetComponent<SimpleAlertWidget1>();
		}
		_popSimp1.gameObject.SetActive(true);
		// The title is reapplied on every call, including when it is null.
		_popSimp1.SetTitle(title);
		// Each call adds one to the count, so nested callers each need their own hide.
		_popSimp1Ref++;
	}
	
	// 延迟关闭带标题的等待页面
	public void HideWaitViewDelay(float delayTime, string title = null)
	{
		// When the view has never been created, nothing is scheduled and the count is left
		// unchanged.
		if (_popSimp1 != null)
		{
			_popSimp1.SetTitle(title);
			// The title changes at once. MonoBehaviour.Invoke then calls HideWaitView by name
			// after delayTime seconds, which removes one from the count just like a direct call.
			Invoke("HideWaitView", delayTime);
		}
	}
	
	// 关闭等待页面
	public void HideWaitView()
	{
		// The count drops even when the view does not exist or the count is already zero, so it
		// can go below zero. The view is hidden whenever the count ends at zero or less.
		_popSimp1Ref--;
		if (_popSimp1 != null && _popSimp1Ref <= 0)
		{
			_popSimp1.gameObject.SetActive(false);
		}
	}
	
	// 弹出等待PVP匹配页面
	public void PopWaitViewPVP()
	{
		// isNew forces Init on a freshly created view even if it starts active.
		bool isNew = false;
		if (_popPVP == null)
		{
			GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/Widgets/SimpleAlertWidget1PVP")) as GameObject;
			_popPVP = obj1.GetComponent<SimpleAlertPVP>();
			isNew = true;
		}
		// A view that already exists and is active returns early, so a repeated call while it is
		// showing does not run Init again.
		if (isNew == false && _popPVP.gameObject.activeInHierarchy == true)
		{
			return;
		}
		_popPVP.Init();
		_popPVP.gameObject.SetActive(true);
	}
	
	// 关闭等待PVP匹配页面
	public void HideWaitViewPVP()
	{
		// Only deactivates; the object is kept for the next PopWaitViewPVP.
		if (_popPVP != null)
		{
			_popPVP.gameObject.SetActive(false);
		}
	}
	
	
	// 弹出等待GvE匹配页面
	public void PopWaitViewGVE()
	{
		// Same create-once, skip-if-showing pattern as PopWaitViewPVP, applied to the GVE view.
		bool isNew = false;
		if (_popGVE == null)
		{
			GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/Widgets/SimpleAlertWidgetGVE")) as GameObject;
			_popGVE = obj1.GetComponent<SimpleAlertGVE>();
			isNew = true;
		}
		if (isNew == false && _popGVE.gameObject.activeInHierarchy == true)
		{
			return;
		}
		_popGVE.Init();
		_popGVE.gameObject.SetActive(true);
	}
	
	// 关闭等待GvE匹配页面
	public void HideWaitViewGVE()
	{
		if (_popGVE != null)
		{
			_popGVE.gameObject.SetActive(false);
		}
	}
	
	// 提示用户等级升级-奖励-开启新功能
	public void PopUserLevelUpView(int fromLv, int toLv, System.Action clickCallback, bool unNeedClose = false)
	{
		// Makes a new view per call. Arguments go in as an object array in the order fromLv, toLv,
		// unNeedClose, and the click callback is set after Init.
		GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/Widgets/UserLevelUpView")) as GameObject;
		UserLevelUpView widget = obj1.GetComponent<UserLevelUpView>();
		if (widget != null)
		{
			widget.Init(new object[] { fromLv, toLv, unNeedClose });
			widget.SetClickCallback(clickCallback);
		}
	}
	
	// 通用弹出框
	// 一行提示，确定按钮 OR 确定 / 取消 按钮
	public void PopSimplePopView(SimplePopPage.Options option)
	{
		// Shared by all dialog helpers below. Each call makes a new SimplePopPage and passes the
		// options as the single element of its Init array.
		GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/Widgets/SimplePopView")) as GameObject;
		SimplePopPage widget = obj1.GetComponent<SimplePopPage>();
		if (widget != null)
		{
			widget.Init(new object[] { option });
		}
	}

	/// <summary>
	/// The title is the localized warn001 text followed by the code in parentheses, so code 502
	/// ends in "(502)". The middle button runs callback.
	/// </summary>
	public void PopErrPopView(int code, string msg, System.Action callback)
	{
        SimplePopPage.Options option = new SimplePopPage.Options();
        option.style = SimplePopPage.Style.OneBtn;
        option.title = Localization.Instance.GetText("warn001") + "(" + code + ")";
        option.content = msg;
        option.tipMBtn = Localization.Instance.GetText("button089");
        option.actionMBtn = callback;
		Instance.PopSimplePopView(option);
	}
	
	// 客户端弹窗
	public void PopPromoteWarnTip(System.Action callback, string str)
	{
        SimplePopPage.Options option = new SimplePopPage.Options();
        option.style = SimplePopPage.Style.TwoBtn;
		option.title = "";
        option.content = str;
        option.actionRBtn = callback;
		Instance.PopSimplePopView(option);
	}
	
	// 客户端强更弹窗
	public void PopUpdateVersionWarnTip(System.Action callback, string str)
	{
        SimplePopPage.Options option = new SimplePopPage.Options();
        option.style = SimplePopPage.Style.TwoBtn;
        option.title = Localization.Instance.GetText("warn001");
        option.content = str;
        option.actionRBtn = callback;
		Instance.PopSimplePopView(option);
	}
	
	// 通用确定提示弹框
	public void PopTipPopView(string tipContent, System.Action okCallback = null)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.OneBtn;
        option.title = Localization.Instance.GetText("warn001");
		option.content = tipContent;
		option.actionMBtn = okCallback;
		
		Instance.PopSimplePopView(option);
	}
	
	// 提示网络不佳弹窗
	public void PopNoNetPopView()
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.OneBtn;
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn037");
        option.tipMBtn = Localization.Instance.GetText("button002");
		option.actionMBtn = () =>
		{
			Application.Quit();
		};
		Instance.PopSimplePopView(option);
	}
	
	// 停服提示弹窗
	public void PopStopServerNotice()
	{
        SimplePopPage.Options option = new SimplePopPage.Options();
        option.style = SimplePopPage.Style.OneBtn;
        option.title = Localization.Instance.GetText("warn029");
        option.content = Localization.Instance.GetText("warn030");
        option.tipMBtn = Localization.Instance.GetText("button002");
		option.actionMBtn = () =>
		{
			Application.Quit();
		};
		Instance.PopSimplePopView(option);
	}
	
	// 玩家被踢掉通知
	public void PopBeKickedNotice()
	{
        SimplePopPage.Options option = new SimplePopPage.Options();
        option.style = SimplePopPage.Style.OneBtn;
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn076");
        option.tipMBtn = Localization.Instance.GetText("button002");
		// Logs the player out, then returns to EnterPage. Inside the UI scene this is a page
		// switch; otherwise UIScene is loaded and told to open EnterPage. true is passed either
		// way.
		option.actionMBtn = () =>
		{
			LoginManager.Instance.LogOutCurPlayer();
			if (PageManager.Instance.IsInUIScene)
			{
				PageManager.Instance.GoPage("EnterPage", new object[]{ true });
			}
			else
			{
				PageManager.Instance.GoScene("UIScene", new object[]{ "EnterPage", true });
			}
		};
		Instance.PopSimplePopView(option);
	}
	
	/// <summary>
	/// Reads the PurchaseItem with id goodsId and fills the template with its price as {0} and
	/// item1_num as {1}. The left action is empty and the right runs retryCallback.
	/// </summary>
	public void PopNotEnouphCoupon(int goodsId, System.Action retryCallback)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		PurchaseItem purchaseItem = DAO<PurchaseItem>.GetById(goodsId);
		
        option.title = Localization.Instance.GetText("warn001");
        option.content = string.Format(Localization.Instance.GetText("warn023"), purchaseItem.price, purchaseItem.item1_num);
        option.tipLBtn = Localization.Instance.GetText("button001");
        option.tipRBtn = Localization.Instance.GetText("button002");
        option.actionLBtn = () =>
		{
		};
		option.actionRBtn = () =>
		{
			retryCallback();
		};
		Instance.PopSimplePopView(option);
	}
	
	/// <summary>
	/// The right button opens ChargePage; the left has a caption but no action.
	/// </summary>
	public void PopRaid10NeedVip3()
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn053");
        option.tipLBtn = Localization.Instance.GetText("button002");
        option.tipRBtn = Localization.Instance.GetText("button003");
		option.actionRBtn = () =>
		{
			PageManager.Instance.GoPage("ChargePage");
		};
		Instance.PopSimplePopView(option);
	}
	
	/// <summary>
	/// Same layout as PopRaid10NeedVip3 with the warn051 message.
	/// </summary>
	public void PopRaidWith1StarNeedVip1()
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn051");
        option.tipLBtn = Localization.Instance.GetText("button002");
        option.tipRBtn = Localization.Instance.GetText("button003");
		option.actionRBtn = () =>
		{
			PageManager.Instance.GoPage("ChargePage");
		};
		Instance.PopSimplePopView(option);
	}
	
	/// <summary>
	/// isEpOut picks the template: warn022 when true, warn002 when false. Either is filled with
	/// diamond, ep and times as {0}, {1}, {2}; for example false, 50, 120, 2 formats warn002 with
	/// those three values.
	/// </summary>
	public void PopEpNotEnough(bool isEpOut, int diamond, int ep, int times, System.Action retryCallback)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
        option.title = Localization.Instance.GetText("warn001");
		
		string str = Localization.Instance.GetText("warn022");
		if (isEpOut == false)
		{
			str = Localization.Instance.GetText("warn002");
		}
        option.content = string.Format(str, diamond, ep, times);
        option.tipLBtn = Localization.Instance.GetText("button001");
        option.tipRBtn = Localization.Instance.GetText("button002");
		// Only the right button acts, running retryCallback.
		option.actionRBtn = () =>
		{
			retryCallback();
		};
		Instance.PopSimplePopView(option);
	}
	
	
	/// <summary>
	/// A one-button notice with no callback attached.
	/// </summary>
	public void PopEpBuyCountOver()
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.OneBtn;
		
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn004");
        option.tipLBtn = Localization.Instance.GetText("button003");
		Instance.PopSimplePopView(option);
	}
	
	
	public void PopEpBuyExceptVipUpdate()
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn003");
        option.tipLBtn = Localization.Instance.GetText("button001");
        option.tipRBtn = Localization.Instance.GetText("button003");
		option.actionRBtn = () =>
		{
		};
		Instance.PopSimplePopView(option);
	}
	
	
	/// <summary>
	/// No title is set; the right button opens ChargePage.
	/// </summary>
	public void PopNeedVip5()
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
		option.content = Localization.Instance.GetText("warn052");
		option.tipLBtn = Localization.Instance.GetText("button002");
		option.tipRBtn = Localization.Instance.GetText("button213");
		option.actionRBtn = () =>
		{
			PageManager.Instance.GoPage("ChargePage");
		};
		Instance.PopSimplePopView(option);
	}
	
	
	public void PopResetTimeOver()
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.OneBtn;
		
		option.content = Localization.Instance.GetText("warn021");
		option.tipLBtn = Localization.Instance.GetText("button002");
		Instance.PopSimplePopView(option);
	}
	
	/// <summary>
	/// Fills warn020 with diamond as {0} and count as {1}; the right button runs retryCallback.
	/// </summary>
	public void PopResetTimeUseDiamond(int diamond, int count, System.Action retryCallback)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
		string str = Localization.Instance.GetText("warn020");
		option.content = string.Format(str, diamond, count);
		option.tipLBtn = Localization.Instance.GetText("button001");
		option.tipRBtn = Localization.Instance.GetText("button002");
		option.actionRBtn = () =>
		{
			retryCallback();
		};
		Instance.PopSimplePopView(option);
	}
	
	/// <summary>
	/// Builds the same dialog as PopResetTimeUseDiamond.
	/// </summary>
	public void BuyDiamondPopView(int diamond, int count, System.Action retryCallback)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
		string str = Localization.Instance.GetText("warn020");
		option.content = string.Format(str, diamond, count);
		option.tipLBtn = Localization.Instance.GetText("button001");
		option.tipRBtn = Localization.Instance.GetText("button002");
		option.actionRBtn = () =>
		{
			retryCallback();
		};
		Instance.PopSimplePopView(option);
	}
	//钻石不够购买通用
	public void BuyDiamondPop(System.Action rightCallback,System.Action leftCallback)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
        string str = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("float080");
        option.tipLBtn = Localization.Instance.GetText("shop052");
		option.tipRBtn = Localization.Instance.GetText("shop013");
        option.actionRBtn = () =>
        {
			rightCallback();
        };
		option.actionLBtn = () =>
		{
			leftCallback();
		};
        Instance.PopSimplePopView(option);
	}
    


	/// <summary>
	/// params gathers trailing arguments into callbackParams, which the left button hands to
	/// retryCallback on click. The right button runs okCallback. Both callbacks are null-checked,
	/// so either may be omitted.
	/// </summary>
	public void PopRetryNetErrPopView(string errMsg, System.Action okCallback, System.Action<object[]> retryCallback, params object[] callbackParams)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
        option.title = Localization.Instance.GetText("warn001");
        option.content = errMsg;
        option.tipLBtn = Localization.Instance.GetText("button089");
        option.tipRBtn = Localization.Instance.GetText("button053");
		option.actionLBtn = () =>
		{
			if (retryCallback != null)
			{
				retryCallback(callbackParams);
			}
		};
		option.actionRBtn = () =>
		{
			if (okCallback != null)
			{
				okCallback();
			}
		};
		Instance.PopSimplePopView(option);
	}

    /// <summary>
    /// Sets needX. The right button adds ChargePage with AddPage rather than GoPage, and the left
    /// shows an advert.
    /// </summary>
    public void PopDiamondPopView()
    {
        SimplePopPage.Options option = new SimplePopPage.Options();

        option.style = SimplePopPage.Style.TwoBtn;
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn011");
        option.tipRBtn = Localization.Instance.GetText("button003");
        option.title = Localization.Instance.GetText("warn001");
        option.tipLBtn = Localization.Instance.GetText("shop013");
        option.needX = true;
        option.actionRBtn = () =>
        {
            PageManager.Instance.AddPage("ChargePage");
        };
        option.actionLBtn = () =>
        {
            advertManager.Instance.showAdvert();
        };
        Instance.PopSimplePopView(option);
    }
    /// <summary>
    /// The right button pops GoldBugPopPage and the left shows an advert.
    /// </summary>
    public void PopGoldPopView()
    {
        SimplePopPage.Options option = new SimplePopPage.Options();

        option.style = SimplePopPage.Style.TwoBtn;
        option.title = Localization.Instance.GetText("warn001");
        option.content = Localization.Instance.GetText("warn008");
        option.tipRBtn = Localization.Instance.GetText("button006");
        option.tipLBtn = Localization.Instance.GetText("shop013");
        option.actionRBtn = () =>
        {
            PageManager.Instance.PopPage("GoldBugPopPage");
        };
        option.actionLBtn = () =>
        {
            advertManager.Instance.showAdvert();
        };
        Instance.PopSimplePopView(option);
    }
	/// <summary>
	/// One-button dialog whose middle button runs callback.
	/// </summary>
	public void PopDiamondNotEnoughForRevive(System.Action callback)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		
		option.style = SimplePopPage.Style.OneBtn;
		option.title = Localization.Instance.GetText("warn001");
		option.content = Localization.Instance.GetText("warn073");
		option.actionMBtn = callback;
		Instance.PopSimplePopView(option);
	}
	
	
	public void PopPvpInviteNotify()
	{
		// Created on the first call, then only reactivated; HidePvpInviteNotify deactivates it
		// without destroying it.
		if (_popPvpNotify == null)
		{
			GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/PopPages/PvpInviteNotifyPopPage")) as GameObject;
			_popPvpNotify = obj1.GetComponent<PvpInviteNotifyPopPage>();
		}
		_popPvpNotify.gameObject.SetActive(true);
	}
	
	public void HidePvpInviteNotify()
	{
		if (_popPvpNotify != null)
		{
			_popPvpNotify.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Makes a new instance on every call with no reference kept, so nothing in this manager hides
	/// it.
	/// </summary>
	public void PopGvEInviteNotify()
	{
		GameObject obj1 = Instantiate(Resources.Load("Prefabs/UI/PopPages/GvEInviteNotifyPopPage")) as GameObject;
	}
	
	/// <summary>
	/// The right button runs callback; the left has a caption but no action.
	/// </summary>
	public void PopGVEWillExitDialog(System.Action callback)
	{
		SimplePopPage.Options option = new SimplePopPage.Options();
		option.style = SimplePopPage.Style.TwoBtn;
		
		option.title = Localization.Instance.GetText("warn001");
		option.content = Localization.Instance.GetText("warn088");
		option.tipLBtn = Localization.Instance.GetText("button001");
		option.tipRBtn = Localization.Instance.GetText("button002");
		option.actionRBtn = () =>
		{
			callback();
		};
		Instance.PopSimplePopView(option);
	}
}
