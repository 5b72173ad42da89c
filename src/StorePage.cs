/*
 * The store page switches between sub-pages with tab buttons. Init takes an optional tab index and
 * a sub-page parameter, hands the parameter to every sub-page and hides them all. OnEnter then
 * highlights the current tab, shows its sub-page and frame, and sets the localized title. The
 * buy-success and parameter-changed events are registered on enter and removed on exit or destroy.
 * GetSaveOptions returns the tab and parameter so the page can be restored later.
 */
using UnityEngine;
using UnityEngine.UI;	
using Ixvovik;


public class StorePage : PageBase {
	
	public WidgetBase[] subPages;
	public Image[] btnImgs;
	public Image[] frame;
	public Sprite btnSpriteNormal;
	public Sprite btnSpriteLight;
	public Image fineWeaponsRedIcon; 
	public Label menuName;
	private Text menuname;
	public Button buyDiamondExp;
	public Button backButton;
	
	private int _preBtnTag = -1;
	private int _curBtnTag = -1;
	private object _curSubPageParam;
	
	public override void Init(params object[] options)
	{
		// Keeping the old tab lets RefreshUI switch off whatever was shown before a re-Init.
		_preBtnTag = _curBtnTag;
		if(options.Length > 0)
		{
			// When options are passed there must be at least two, an int tab index followed by the
			// sub-page parameter.
			_curBtnTag = (int)options[0];
			_curSubPageParam = options[1];
		}
		else
		{
			_curBtnTag = 0;
			_curSubPageParam = null;
		}
		
		// All sub-pages get the same parameter and start hidden, and RefreshUI later shows only
		// the current one.
		for (int i = 0; i < subPages.Length; ++i)
		{
			subPages[i].Init(_curSubPageParam);
			subPages[i].gameObject.SetActive(false);
		}
	}
	
	public override object[] GetSaveOptions()
	{
		return new object[2]{_curBtnTag, _curSubPageParam};
	}
	
	protected override void OnEnter()
	{
		base.OnEnter();
		RefreshData();
		RefreshUI();
		AttachEvent();
	}
	
	protected override void OnExit()
	{
		base.OnExit();
		DetachEvent();
	}
	
	/// <summary>
	/// Detaching here as well covers destruction while the page is still entered.
	/// </summary>
	private void OnDestroy()
	{
		DetachEvent();
	}
	
	public void SubPageBtnClicked(int tag)
	{
		if(_curBtnTag == tag)
		{
			return;
		}
		// A repeated click on the current tab returns early. Tags must be 0 to 6 and must be valid
		// indexes into btnImgs, subPages and frame.
		Assert.Be(tag >= 0 && tag <= 6, "[StorePage SubPageBtnClicked] Error tag = " + tag);
		_preBtnTag = _curBtnTag;
		_curBtnTag = tag;
		if(_curBtnTag == 1)
		{
			// Only tab 1 reports a store-item click to analytics.
			TalkingDataUtils.OnClickStoreItem();
		}
		RefreshUI();
	}
	
	private void RefreshData()
	{
	}

	private void RefreshUI() 
	{
		//处理相关按钮的高亮
		if(_preBtnTag != -1)
		{
			btnImgs[_preBtnTag].overrideSprite = btnSpriteNormal;
			subPages[_preBtnTag].gameObject.SetActive(false);
			frame[_preBtnTag].gameObject.SetActive(false);
		}
		if(_curBtnTag != -1)
		{
			btnImgs[_curBtnTag].overrideSprite = btnSpriteLight;
			var page = subPages[_curBtnTag];
			page.gameObject.SetActive(true);
			frame[_curBtnTag].gameObject.SetActive(true);
		}
		menuName.Key = GetMenuNameByTag(_curBtnTag);				
		fineWeaponsRedIcon.gameObject.SetActive(IsHaveFreeBuyWeapon());
	}
	
	//返回国际化翻译的Key值
	private string GetMenuNameByTag(int tag)
	{
		string strFineWeapons = "shop001";    
		switch(tag)
		{
		case 0:
			strFineWeapons = "shop001";			
			break;
		case 1:
			strFineWeapons = "shop001";   //珍稀武器
			break;
		case 2:
			strFineWeapons = "shop015";  //GP卷
			break;
		case 3:
			strFineWeapons = "shop025";  //钻石卷
			break;
		case 4:
			strFineWeapons = "shop029";
			break;
		case 5:
			strFineWeapons = "shop051";
			break;
		}
		return strFineWeapons;
	}

	private bool IsHaveFreeBuyWeapon()
	{
		// The red dot shows when either the gold or the diamond single buy is free.
		return StoreManager.Instance.IsFreeGoldBuyOne().isFree || StoreManager.Instance.IsFreeDiamondBuyOne().isFree;
	}
		
	private void AttachEvent()
	{			
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_FineWeapon_Buy_OneOrTen_Succ, OnBuySucc);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_SubPageParamChanged, OnSubPageParamChanged);
	}
	
	private void DetachEvent()
	{			
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_FineWeapon_Buy_OneOrTen_Succ, OnBuySucc);
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_SubPageParamChanged, OnSubPageParamChanged);
	}
	
	private object[] OnBuySucc(bool hasCallback, object[] options)
	{
		// After a purchase the free-buy red dot is recalculated, since the free offer may have
		// been used.
		fineWeaponsRedIcon.gameObject.SetActive(IsHaveFreeBuyWeapon());
		return null;
	}
	
	private object[] OnSubPageParamChanged(bool hasCallback, object[] options)
	{
		// Stores the sub-page's new parameter so GetSaveOptions returns it.
		_curSubPageParam = options[0];
		return null;
	}
}
