/*
 * Recharge page that switches between a diamond purchase panel and a VIP panel and shows progress
 * toward the next VIP level. Init loads VIP levels ordered by id and passes them to both widgets.
 * It then shows the purchase panel and starts a three-second timer. If no store-init event
 * reporting success arrives before the timer ends, the player gets a warning, is sent back to the
 * main page, and the Google Play Store app is opened. The diamond-changed event, registered in
 * Awake and removed in OnDestroy, reruns RefreshUI.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class ChargePage : PageBase
{
	public Button _btnVip;
	public Button _btnCharge;
	public DiamondBuyWidget _diamond;
	public VipWidget _vip;

	public NumWidget _currVipNum;
	public Image _nextVipImg;
	public NumWidget _nextVipNum;
	public ProgressBar _prog;
	public Label _progNum;

	/// <summary>
	/// Rows with id above 0 in id order. RefreshUI indexes this list by the current VIP level,
	/// which picks the row with id level+1 when ids run 1, 2, 3 without gaps.
	/// </summary>
	private List<VipLevel> _vipLevels;
	private int _maxVipLevel;
    /// <summary>
    /// Level seen on the previous refresh. Init sets it before its first RefreshUI, so opening the
    /// page never counts as a level-up.
    /// </summary>
    private int _preVipLv;

    // Google
    bool isSuccessInIt = false;

	public override void Init(params object[] options)
	{
		_vipLevels = DAO<VipLevel>.GetInfosWithSqlPrepare("select * from VipLevel where id>0 order by id");
		_maxVipLevel = _vipLevels[_vipLevels.Count - 1].id;

		_vip.Init(_vipLevels);
		_diamond.Init(_vipLevels);
        _preVipLv = UserRoleManager.Instance.userRoleInfo.srvData.vip;
        RefreshUI();

        // GoogleOvertime checks isSuccessInIt after three seconds, so the init event must arrive
        // within that time.
        Invoke("GoogleOvertime", 3f);

        // 默认打开充值界面
        OnClickCharge();
    }

    void Awake()
	{
        base.OnAwake();

        EventDispatcher.RegEvent(DataEventDef.Data_DiamondChanged, OnDataChanged);

        // Google
        EventDispatcher.RegEvent(UIEventKeyDef.Google_Purchase_Init, OnGoogleEvent);
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(DataEventDef.Data_DiamondChanged, OnDataChanged);

        // Google
        EventDispatcher.UnRegEvent(UIEventKeyDef.Google_Purchase_Init, OnGoogleEvent);
    }

    private object[] OnDataChanged(bool hasCallback, object[] options) 
    { 
        RefreshUI();
        return null;
    }

    // Handle init
    private object[] OnGoogleEvent(bool hasCallback, object[] options)
    {
        // The event's first option carries the init result as a bool.
        isSuccessInIt = (bool)options[0];
        return null;
    }

    private void RefreshUI()
	{
        // 晶石
        int usedDiamond = UserRoleManager.Instance.userRoleInfo.srvData.vip;

        // 钻石
        int usedVipDiamond = UserRoleManager.Instance.userRoleInfo.srvData.diamond_acc;

		// usedDiamond holds srvData.vip and usedVipDiamond holds diamond_acc. At or above the top
		// level the next-level display hides and the bar shows full.
		_currVipNum.SetNum(usedDiamond);
		if(usedDiamond >= _maxVipLevel)
		{
			_nextVipImg.gameObject.SetActive(false);
			_nextVipNum.gameObject.SetActive(false);
			_progNum.gameObject.SetActive(false);
			_prog.SetProgress(1f);
		}
		else
		{
			_nextVipImg.gameObject.SetActive(true);
			_nextVipNum.gameObject.SetActive(true);
			_progNum.gameObject.SetActive(true);
			_nextVipNum.SetNum(usedDiamond+1);
			// Progress is accumulated / threshold of the row at the current level, using float
			// division. Example: level 2, 450 accumulated, threshold 1000 shows "450/1000" and
			// 0.45.
			_progNum.Text = string.Format("{0}/{1}",usedVipDiamond,_vipLevels[usedDiamond].diamond);
			_prog.SetProgress((float)usedVipDiamond/_vipLevels[usedDiamond].diamond);
		}

        // A broadcast refresh is requested only when the level rose since the last refresh and is
        // 8 or more. Updating _preVipLv afterwards makes each rise trigger once.
        if(usedDiamond >= 8 && usedDiamond > _preVipLv)
        {
            BroadcastManager.Instance.ReqUpdateBroadcastMsg();
        }
        
        _preVipLv = usedDiamond;
    }
	
	public void OnClickVip()
	{
		_btnVip.gameObject.SetActive(false);
		_diamond.gameObject.SetActive(false);
		_btnCharge.gameObject.SetActive(true);
		_vip.gameObject.SetActive(true);	
	}
	
	public void OnClickCharge()
	{
		_btnVip.gameObject.SetActive(true);
		_diamond.gameObject.SetActive(true);
		_btnCharge.gameObject.SetActive(false);
		_vip.gameObject.SetActive(false);
	}

    // Google
    void GoogleOvertime()
    {
        if (isSuccessInIt)
            return;

        // Clears any wait view before the warning. Confirming it goes to the main page and opens
        // the Play Store package.
        HudManager.Instance.HideWaitView();
        HudManager.Instance.PopPromoteWarnTip(() =>
        {
            PageManager.Instance.GoPage("GameMainPage");
            Booter.openPackage("com.android.vending"); 
        }, Localization.Instance.GetText("guide087"));
    }
}
