/*
 * Shows a result popup after an aide purchase. Init plays a sound, stores the goods id, then loads
 * the purchase item, its props and the props revision before filling the icon, type, name, star
 * text and colours. Callers can register one callback with SetOkCallback; OkBtnClicked runs it,
 * sends the award-close and tutorial-restart events, and then closes the page.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;

#endregion
/// <summary>
/// 购买辅助成功界面
/// </summary>
public class StoreGetAidePopPage : PopPageBase
{
    #region Fields

    public Image aideIcon;
    public Image frame;
    public Label aideType;
    public Label aideName;
    public Label star;
    public StarLvWidget starLvWidget;
   
    /// <summary>
    /// Purchase item id taken from options[0] in Init.
    /// </summary>
    private int _goodsId;
    private PurchaseItem _purchaseItem;
    private Ixvovik.Props _props;
    private PropsRev _propsRev;

    /// <summary>
    /// Optional; null means OK only sends events and closes.
    /// </summary>
    private System.Action _okCallback;

    #endregion

    #region Interface
    public override void Init(params object[] options)
    {
        base.Init(options);
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Buy_Aide_Suc);
        _goodsId = (int)options[0];

        // RefreshUI reads the records RefreshData loads, so this order is required.
        RefreshData();
        RefreshUI();
    }

    /// <summary>
    /// Has an empty body, so the page is dismissed only through OkBtnClicked's base.Close.
    /// </summary>
    public override void Close()
    {
         
    }

    public void OkBtnClicked()
    {
        // The callback runs before the close events are sent.
        if (null != _okCallback)
        {
            _okCallback();
        }
        EventDispatcher.SendEvent(UIEventKeyDef.UI_DAW_AchiveAward_Close);
        EventDispatcher.SendEvent(TutorialMainUI.EventType.ReStart_Tutorial.ToString());
        base.Close();
    }
    #endregion

    #region Public Methond

    public void SetOkCallback(System.Action callback)
    {
        // Replaces any earlier callback; passing null clears it.
        _okCallback = callback;
    }
    #endregion

    #region Helper
    private void RefreshData()
    {
        _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);
        _props = StorageManager.Instance.GetProps(_purchaseItem.item1_id);
        // The star level used for colours and star text comes from the revision record, not from
        // the props record.
        _propsRev = DAO<PropsRev>.GetById(_purchaseItem.item1_rev_id);
    }

    private void RefreshUI()
    {
        aideIcon.overrideSprite = ResUtil.GetLansLargeById(_props.id);
        aideType.Key = _props.stname;
        aideName.Key = _purchaseItem.name;
        // The name text and the frame get the same star-based colour.
        aideName.OriginalText.color = ResUtil.GetColorByStarLv(_propsRev.star);
        frame.color = ResUtil.GetColorByStarLv(_propsRev.star);
        star.Text = ResUtil.static_SwitchStar(_propsRev.star);
    }
    #endregion

}
