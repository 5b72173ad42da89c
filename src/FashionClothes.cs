/*
 * Drives one fashion item cell: Init receives a decoration id and a selected flag, RefreshData
 * loads the props row and its purchase entry, and RefreshUI picks which of the equipped, owned or
 * not-owned buttons is shown. Cells coordinate through EventDispatcher: a click broadcasts
 * UI_Fashion_Cancl so every enabled cell hides its frame, then UI_Fashion_Change with the id.
 * Buying and equipping go through two-button popups. A successful purchase opens the equip prompt
 * and broadcasts UI_Fashion_OKCanel, which makes every enabled cell reload its state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ixvovik;

public class FashionClothes : WidgetBase {

    private int id;

    //已装备
    public Button Equiped;
    //已经拥有
    public Button Own;
    //没有拥有
    public Button notOwn;

    /// <summary>
    /// Selection frame; it is shown for the selected cell and hidden whenever any cell broadcasts
    /// UI_Fashion_Cancl.
    /// </summary>
    public GameObject Fame;

    public Image ClothesIcon;
    public Label Name;
    public Label Price;
    public Image priceIcon;

    private bool Selected;

    private Decoration _decoraion;

    private PurchaseItem _purchaseItemDecoration;

    /// <summary>
    /// Listens only while enabled, so disabled cells ignore selection and refresh broadcasts; the
    /// equipped button starts hidden until RefreshUI sets the real state.
    /// </summary>
    void OnEnable(){
        Equiped.gameObject.SetActive(false);
        Own.gameObject.SetActive (true);
        AttachEvent();
	}

	void OnDisable(){
        DetachEvent();
	}

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_Fashion_Cancl, CancleSelected);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_Fashion_OKCanel, OkCancl);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Fashion_Cancl, CancleSelected);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Fashion_OKCanel, OkCancl);
    }

    /// <summary>
    /// options[0] must be the int decoration id and options[1] the bool selected flag; either cast
    /// throws on any other type.
    /// </summary>
    public override void Init(params object[] options)
    {
        this.id = (int)options[0];
        this.Selected = (bool)options[1];
        RefreshData();
        RefreshUI();
    }

    private void RefreshData()
    {
        // The decoration comes from props by id, while the purchase entry is matched on its
        // Item1_id column; RefreshUI reads both, so both rows must exist.
        _decoraion = DAO<Decoration>.GetInfoWithSql(string.Format("select * from props where id={0}", this.id));
        _purchaseItemDecoration = DAO<PurchaseItem>.GetInfoWithCondition("PurchaseItem", "Item1_id", this.id); 
    }

    private void RefreshUI()
    {
        Fame.SetActive(Selected);
        // An id equal to the worn hat or the worn mask counts as equipped whatever the ownership
        // dictionary holds; otherwise ownership is decided by the id being a key in
        // DecorationDataDic.
        if (id == UserRoleManager.Instance.userRoleInfo.srvData.hat || id == UserRoleManager.Instance.userRoleInfo.srvData.mask)
        {
            Equiped.gameObject.SetActive(true);
            Own.gameObject.SetActive(false);
            notOwn.gameObject.SetActive(false);
        }
        else {
            if(!StorageManager.Instance.DecorationDataDic.ContainsKey(id))
            {
                this.Equiped.gameObject.SetActive(false);
                this.Own.gameObject.SetActive(false);
				this.notOwn.gameObject.SetActive(true);
            }
            else
            {
				this.Equiped.gameObject.SetActive(false);
				this.Own.gameObject.SetActive(true);
                this.notOwn.gameObject.SetActive(false);
            }
        }
        Name.Key = _purchaseItemDecoration.name;
        Price.Text = _purchaseItemDecoration.price.ToString();
        ClothesIcon.overrideSprite = ResUtil.GetFashionShowSprite(_decoraion.icon);
        priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(_purchaseItemDecoration.price_type);
    }

    //点击了时装item，发通知
    public void CloseDecoration()
    {
        // Sent first so every listening cell, this one included, hides its frame before this cell
        // shows its own at the end.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_Cancl);

        // Every branch sends the same UI_Fashion_Change event carrying this id.
        if(id == UserRoleManager.Instance.userRoleInfo.srvData.hat || id == UserRoleManager.Instance.userRoleInfo.srvData.mask)
        {
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_Change,this.id);
        }
        else{
            if(!StorageManager.Instance.DecorationDataDic.ContainsKey(id))
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_Change,this.id);
            }
            else{
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_Change,this.id);

            }
        }
        Equiped.enabled = true;
        Own.enabled = true;
        notOwn.enabled = true;

        this.Fame.SetActive(true);

    }

    /// <summary>
    /// Handler for UI_Fashion_Cancl; it ignores its arguments and returns null.
    /// </summary>
    public object[] CancleSelected(bool hasCallback, object[] options)
    {
        this.Fame.SetActive(false);
        return null;
    }

    /// <summary>
    /// Handler for UI_Fashion_OKCanel: reloads both rows and redraws, so the buttons follow changes
    /// in ownership or in the worn hat and mask.
    /// </summary>
    public object[] OkCancl(bool hasCallback, object[] options)
    {
        RefreshData();
        RefreshUI();
        return null;
    }


    /// <summary>
    /// Selects this cell before asking for confirmation; the popup's right button then calls
    /// BuyDecoraiton.
    /// </summary>
    public void BuyBTN()
    {
        CloseDecoration();
        popBuy("Buy?");

    }

    public void BuyDecoraiton()
    {
        Decoration _d = new Decoration();
        string str = string.Empty;
        // Reloads the purchase entry by item1_id. Price_type 1 is checked against gold and 2
        // against diamonds, and a short balance opens the matching top-up popup and stops the
        // purchase.
        PurchaseItem _purchaseItem = DAO<PurchaseItem>.GetInfoWithSql(string.Format("select * from PurchaseItem where item1_id={0}",this.id));
        if (_purchaseItem.price_type == 1 && _purchaseItem.price > UserRoleManager.Instance.userRoleInfo.srvData.gold)
        {
            HudManager.Instance.PopGoldPopView();
            return;
        }
        if (_purchaseItem.price_type == 2 && _purchaseItem.price > UserRoleManager.Instance.userRoleInfo.srvData.diamond)
        {
            HudManager.Instance.PopDiamondPopView();
            return;
        }
        // The id field takes the form purchaseId=1, for example 57=1 for purchase entry 57.
        if (_d != null)
        {
            str += _purchaseItem.id.ToString();
            str += "=";
            str += "1";
        }
        Dictionary<string, string> _dic = new Dictionary<string, string>();
        _dic.Add("id", str);
        _dic.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        // A netStatVersion of 1 sends the request through HttpManager; any other value uses
        // ShopPurchaseService with the same fields and callbacks.
        if (GameRoot.netStatVersion == 1)
        {
            HttpManager.Instance.SendPopError(UIURLDefs.ShopPurchase, "post", _dic, (data) =>
            {
                // On success the equip prompt opens and UI_Fashion_OKCanel makes every cell
                // reload, so this one switches to owned; a failure only sends UI_Fashion_3DChange.
                popEquip("Equip?");
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_OKCanel);
            }, (ec) =>
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
            }, null);
        }
        else
        {
            ShopPurchaseService.Instance.shopPurchase(_dic, (data) =>
            {
                popEquip("Equip?");
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_OKCanel);
            }, (ec) =>
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
            }, null);
        }
    }

    /// <summary>
    /// The right button runs the purchase, the left button's action is empty, and the Android back
    /// key is ignored.
    /// </summary>
    private void popBuy(string updateDesc)
    {
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.TwoBtn;

        options.title = Localization.Instance.GetText("warn001");
        options.content = updateDesc;
        options.ignorAndroidBack = true;
        options.tipLBtn = Localization.Instance.GetText("button001");
        options.tipRBtn = Localization.Instance.GetText("button002");
        options.actionLBtn = () => 
        {
        };
        options.actionRBtn = () =>
        {
            BuyDecoraiton();
        };
        HudManager.Instance.PopSimplePopView(options);
    }

    private void popEquip(string updateDesc)
    {
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.TwoBtn;

        options.title = Localization.Instance.GetText("warn001");
        options.content = updateDesc;
        options.ignorAndroidBack = true;
        options.tipLBtn = Localization.Instance.GetText("button001");
        options.tipRBtn = Localization.Instance.GetText("button002");
        options.actionLBtn = () =>
        {
        };
        options.actionRBtn = () =>
        {
            OkDecoration();
        };
        HudManager.Instance.PopSimplePopView(options);
    }

    public void OkDecoration()
    {
        // Reselects this cell first. The owned entry from DecorationDataDic supplies the id field
        // as type=props_id, for example 1=305, and the field stays empty when the id is not owned.
        CloseDecoration();
        DecorationData dedhat = new DecorationData();
        string str = string.Empty;
        StorageManager.Instance.DecorationDataDic.TryGetValue(id, out dedhat);
        if(dedhat != null)
        {
            str += ((int)dedhat.type).ToString();
            str += "=";
            str += dedhat.props_id.ToString();
        }
        Dictionary<string,string> _dic = new Dictionary<string, string>();
        _dic.Add("id", str);
        _dic.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        Debug.Log(_dic);
        if (GameRoot.netStatVersion == 1)
        {
            HttpManager.Instance.SendPopError(UIURLDefs.ChangeDecoration,"post",_dic,(data)=>{
                // Success and failure both send UI_Fashion_3DChange with the decoration type and
                // false.
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange,(int)dedhat.type,false);
            },(ec)=>{
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange, (int)dedhat.type, false);
            },null);
        }
        else
        {
            ChangeDecorationService.Instance.changeDecoration(_dic, (data) =>
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange, (int)dedhat.type, false);
            }, (ec) =>
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange, (int)dedhat.type, false);
            }, null);
        }
    }

    /// <summary>
    /// Clears the slot of this cell's decoration sub_type by sending sub_type=0, for example 2=0
    /// for sub_type 2. On success UI_Fashion_OKCanel refreshes every cell, and both outcomes send
    /// UI_Fashion_3DChange with no arguments.
    /// </summary>
    public void DisDecoration()
    {
        Decoration _d = UserRoleManager.Instance.GetUeserRoleDecoration(UserRoleManager.Instance.userRoleInfo.srvData.hat);
        string str = string.Empty;
        str = _decoraion.sub_type.ToString() + "=0";

        Dictionary<string, string> _dic = new Dictionary<string, string>();
        _dic.Add("id", str);
        _dic.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        Debug.Log(_dic);
        if(GameRoot.netStatVersion == 1)
        {
        HttpManager.Instance.SendPopError(UIURLDefs.ChangeDecoration,"post",_dic,(data)=>{
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_OKCanel);
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
        },(ec)=>{
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
        },null);
        }
        else
        {
            ChangeDecorationService.Instance.changeDecoration(_dic, (data) =>
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_OKCanel);
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
            }, (ec) =>
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Fashion_3DChange);
            }, null);
        }

    }
}
