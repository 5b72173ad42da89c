/*
 * Runs a decoration preview page. Init loads the mall skin goods into DecoList. Refresh then
 * filters that list by sub-type into InitDecoraion and passes it, with the current DecorationID,
 * to the FashionWidget. Picks arrive through the UI_Fashion_Change event, which updates
 * SelectedFashionDecoDic and the 3D preview. Refresh also fires that event to preselect the hat
 * and mask stored on the server. Handlers are registered in OnEnable and removed in OnDisable, and
 * the isRefresh and isRestore flags decide whether Refresh rebuilds the list and whether the
 * selection overrides DecorationID.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

public class FashionShowPage : PageBase
{

    public Animator _ani;
    public bool _fsplay = false;
    public Player3DShow _player3D;
    public GameObject DecoraionContent;
    public GameObject HatFrame;
    public GameObject MaskFrame;
    public FashionWidget _fashionwidget;
	public GameObject _EquipBtn;
	public GameObject _RemoveBtn;
	public GameObject _restoreBtn;
    /// <summary>
    /// Tab last chosen through ChangeFashion; RestoreDecoration refreshes this tab.
    /// </summary>
    private FashionType _FashionType = FashionType.HAT;
    /// <summary>
    /// When false, Refresh skips rebuilding and hands the widget the list it already holds.
    /// </summary>
    private bool isRefresh = true;
	/// <summary>
	/// Refresh sets this to true when it finishes; while it is true, a two-item selection no longer
	/// overrides DecorationID.
	/// </summary>
	private bool isRestore = false;  
    /// <summary>
    /// Shared by the event handler and Refresh: the last id received or preselected, which the
    /// widget shows as selected.
    /// </summary>
    private int DecorationID;
    private Dictionary<int, DecorationData> FashionDecoDic = new Dictionary<int, DecorationData>();
	/// <summary>
	/// Decorations picked in this session, matched by sub_type against new picks.
	/// </summary>
	private List<Decoration> SelectedFashionDecoDic = new List<Decoration> ();
	private List<Decoration> InitDecoraion = new List<Decoration>();
    private List<Decoration> DecoList = new List<Decoration>();
    /// <summary>
    /// Animator state hash that ChangeFashionCamre last played; it starts at 0, so the first call
    /// plays Head.
    /// </summary>
    private int hashcode;
    
    private void Awake()
    {
        base.OnAwake();
    }
    
	
    private void Start()
    {
        DecoraionContent.SetActive(true);
        _fsplay = true;
    }

	private void OnEnable()
	{
		// Emptying the selection lets the next Refresh preselect the server's stored hat again,
		// because that path needs a count of zero.
		SelectedFashionDecoDic.Clear ();
		AttachEvent ();

	}

	private void OnDisable()
	{		
		DetachEvent ();
	}

    private void AttachEvent()
	{
		EventDispatcher.RegEvent (UIEventKeyDef.UI_Fashion_Change, ChangeDecorationEvent);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_Fashion_3DChange, CallbackRefresh);
	}

	
	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_Fashion_Change, ChangeDecorationEvent);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Fashion_3DChange, CallbackRefresh);
	}

    /// <summary>
    /// Each goods entry's first element is a PurchaseItem id; its item1_id gives the prop, whose id
    /// loads the Decoration row. Refresh(HAT) runs only after the list arrives, and the error
    /// callback does nothing, so a failed request leaves the page unrefreshed.
    /// </summary>
    public override void Init(params System.Object[] options)
    {
		FashionDecoDic.Clear ();
        FashionDecoDic = StorageManager.Instance.DecorationDataDic;
        StoreManager.Instance.ReqShopGoodsList(StoreType.Mall,SubStoreType.Skin, delegate(List<int[]> goodsList) 
        {
            for (int i = 0; i < goodsList.Count; i++)  
            {
                PurchaseItem pitem = DAO<PurchaseItem>.GetById(goodsList[i][0]);
                Props pros = StorageManager.Instance.GetProps(pitem.item1_id);
                Decoration deco = DAO<Decoration>.GetInfoWithSql(string.Format("select * from props where id ={0}", pros.id));
                DecoList.Add(deco);
            } 
            Refresh(FashionType.HAT);
        }
		, delegate(int ec , string em) 
		{ 

		});
 
    }
	
    public void ChangeFashion(int FT)
    {
        // FT comes from the UI as an int and is cast to FashionType.
        FashionType ft = (FashionType)FT;
		isRestore = false;
        switch (ft)
        {
            case FashionType.HAT:
                // The stored type stays HAT on repeated presses, so RestoreDecoration refreshes
                // the visible tab; the list itself uses ft.
                if (_FashionType == FashionType.SKIN || _FashionType == FashionType.MASK)
                {
                    _FashionType = FashionType.HAT;
                }
                else
                {
                    _FashionType = FashionType.HAT;
                }
                isRefresh = true;
                Refresh(ft);
                MaskFrame.SetActive(false);
                HatFrame.SetActive(true);
                break;
            case FashionType.MASK:
                if(_FashionType == FashionType.SKIN || _FashionType == FashionType.HAT)
                {
                    _FashionType = FashionType.MASK;
                }
                else
                {
                    _FashionType = FashionType.MASK;
                }
                isRefresh=true;
                Refresh(ft);
                MaskFrame.SetActive(true);
                HatFrame.SetActive(false);
                break;
            // The SKIN case leaves both frames as they are and changes the stored type only when
            // coming from HAT or MASK.
            case FashionType.SKIN:
                if(_FashionType == FashionType.HAT || _FashionType == FashionType.MASK)
                {
                    _FashionType = FashionType.SKIN;
                }
                isRefresh=true;
                Refresh(ft);
                break;
        }
    }
    
    public void ChangeFashionCamre()
    {
        // The child "3Dshow" is looked up on every call. Each call toggles the state: 0 or Body
        // plays Head, and Head plays Body.
        _ani = (this.gameObject.transform.FindChild("3Dshow")).GetComponent<Animator>();
        _ani.enabled = true;
        if (hashcode == Animator.StringToHash("Base Layer.Head"))
        {
            hashcode = Animator.StringToHash("Base Layer.Body");
            _ani.Play(hashcode);
        }
        else
        {
            hashcode = Animator.StringToHash("Base Layer.Head");
            _ani.Play(hashcode);
        }
    }

	private object[] ChangeDecorationEvent(bool hasCallback , params object[] options)
	{
		// options[0] must be an int decoration id.
		DecorationID = (int)options [0];
        Decoration deco = new Decoration();
        deco = DAO<Decoration>.GetInfoWithSql(string.Format("select * from props where id={0}",DecorationID));
		// The first pick is stored directly and previewed without the sub_type comparison.
		if (SelectedFashionDecoDic.Count == 0 && deco != null) 
		{
			SelectedFashionDecoDic.Add (deco);
            _player3D.RefreshPreviewDecoration(DecorationID);
			return null;
		}
		// An id of 0 changes neither the selection nor the preview.
		if (DecorationID != 0) 
		{
			// A pick of a new sub_type is added while fewer than two are held; a pick of a held
			// sub_type replaces that entry. For example, [hat A] plus mask M gives [A, M].
			for (int j = 0; j < SelectedFashionDecoDic.Count; j++)
			{
				if (deco.sub_type != SelectedFashionDecoDic [j].sub_type && SelectedFashionDecoDic.Count < 2)
				{              
					SelectedFashionDecoDic.Add (deco);

				}
				else if (deco.sub_type == SelectedFashionDecoDic [j].sub_type)
				{
					SelectedFashionDecoDic.Remove (SelectedFashionDecoDic [j]);
					SelectedFashionDecoDic.Add (deco);

				}
			}
            _player3D.RefreshPreviewDecoration(DecorationID);
			
		}
		return null;
	}

    /// <summary>
    /// options[0] is an int FashionType and options[1] the bool for isRefresh. The 3D hat and mask
    /// are reset even when no options are passed.
    /// </summary>
    private object[] CallbackRefresh(bool hasCallback , params object[] options)
    {
        _player3D.RefreshDecorationHat();
        _player3D.RefreshDecorationMask();

        if (options != null && options.Length > 0)
        {
            FashionType type = (FashionType)((int)options[0]);
            isRefresh = (bool)options[1];

            Refresh(type);
        }
        return null;
    }
    
    void Refresh(FashionType type)
    {
        if(isRefresh)
        {
            InitDecoraion.Clear();

		    for(int i = 0; i < DecoList.Count; i++)
		    {
                // Only decorations whose sub_type equals the tab's enum value are listed.
                if(DecoList[i].sub_type == (int)type)
                {
				    InitDecoraion.Add(DecoList[i]);
                    // 开始游戏之前刷新当前角色的默认装饰
                    if (SelectedFashionDecoDic.Count <= 0)
                    {
                        if (type == FashionType.HAT && DecoList[i].id == UserRoleManager.Instance.userRoleInfo.srvData.hat)
                        {
                            DecorationID = DecoList[i].id;
                            EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_Change, DecorationID);
                        }                        
                    }
                    else if (SelectedFashionDecoDic.Count <= 1)
                    {
                        if (type == FashionType.MASK && DecoList[i].id == UserRoleManager.Instance.userRoleInfo.srvData.mask)
                        {   
                            DecorationID = DecoList[i].id;  
                            EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_Change, DecorationID);
                        }
                    }   
                }
            }

            // Once two are selected, outside a restore, the pick matching this tab becomes the
            // highlighted id.
            if(SelectedFashionDecoDic.Count == 2 && !isRestore)
		    {
			    for (int j = 0; j < SelectedFashionDecoDic.Count; j++)
			    {
                    if (SelectedFashionDecoDic[j].sub_type == (int)type)
                    {
                        DecorationID = SelectedFashionDecoDic[j].id;
                    }
                }
            }
            // Sorts with Decoration's default comparer.
            InitDecoraion.Sort();

        }
        // The widget is initialized on every call, even when the list was not rebuilt.
        _fashionwidget.Init( InitDecoraion , DecorationID , isRefresh);
		isRestore = true;
    }

	public void FBshareClick()
	{
		FBManager.Instance.FBShare();
	}
	public void RestoreDecoration()
	{
		// Clearing isRestore lets the final Refresh take DecorationID from the two restored picks.
		isRestore = false;
        
        _player3D.RefreshDecorationHat();
        _player3D.RefreshDecorationMask();

		// The hat is announced before the mask, so the saved pair goes through the same selection
		// logic as user picks.
		DecorationID = UserRoleManager.Instance.userRoleInfo.srvData.hat;
		EventDispatcher.SendEvent (UIEventKeyDef.UI_Fashion_Change, DecorationID);
		DecorationID = UserRoleManager.Instance.userRoleInfo.srvData.mask;
		EventDispatcher.SendEvent (UIEventKeyDef.UI_Fashion_Change, DecorationID);
        isRefresh=true;
		Refresh (_FashionType);
	}

	private void ButtonModeChange(int mode)
	{
		// Modes 1 and 2 show Remove and mode 3 shows Equip; any other value leaves both buttons
		// unchanged.
		switch(mode)
		{
		    case 1:
			    _EquipBtn.SetActive(false);
			    _RemoveBtn.SetActive(true);
			    break;

		    case 2 :
			    _EquipBtn.SetActive(false);
			    _RemoveBtn.SetActive(true);
			    break;

		    case 3:
			    _EquipBtn.SetActive(true);
			    _RemoveBtn.SetActive(false);
			    break;
		}
	}
}
