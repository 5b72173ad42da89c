/*
 * Page listing avatar skins taken from the purchase table, with one AvatarItemSelect per skin. It
 * tracks the chosen skin through the same UI_AIS_AvatarSelected event that the items broadcast. It
 * shows the names of the equipped and the selected skin. The info button opens MainRoleAvatarPage
 * for the selection. The change button acts on the skin's ownership state: when the skin is owned
 * it requests the change and goes back, when in use it shows an alert, and when not owned it shows
 * an alert and opens the detail page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using System.Collections.Generic;

public class SelectAvatarPage : PageBase
{
    public RectTransform content;
    public GridLayoutGroup contentGrid;
    public GameObject itemPrefab;
    public Label equipedSkinName;
    public Label selectedSkinName;

    /// <summary>
    /// Pairs of avatar id and item; in the code here the list is only appended to, and its count
    /// sets the content width.
    /// </summary>
    private List<KeyValuePair<int, AvatarItemSelect>> _avatarItems = new List<KeyValuePair<int, AvatarItemSelect>>();
    /// <summary>
    /// 0 means nothing is selected; only the selection event changes it.
    /// </summary>
    private int _selectedSkinId;


    private void Start()
    {
        AttachEvent();
    }

    private void OnDestroy()
    {
        DetachEvent();
    }

    #region PageBase
    public override void Init(params object[] options)
    {
        RefreshData();
        RefreshUI();
    }
    #endregion

    public void SkinInfoBtnClicked()
    {
        // With no selection an alert is shown instead of opening the page.
        if (_selectedSkinId == 0)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float008"), false);
            return;
        }

        PageManager.Instance.GoPage("MainRoleAvatarPage", false, _selectedSkinId);
    }

    public void ChangeBtnClicked()
    {
        if (_selectedSkinId == 0)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float008"), false);
            return;
        }

        AvatarState state = StorageManager.Instance.GetStateByAvatarId(_selectedSkinId);
        switch (state)
        {
            case AvatarState.InUse:
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float094"), false);
                break;
            case AvatarState.Own:
                StorageManager.Instance.ReqAvatarChange(_selectedSkinId, () => {
                    PageManager.Instance.Back();
                }, (ec, em) => { });
                break;
            case AvatarState.NotOwn:
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float009"), false);
                PageManager.Instance.GoPage("MainRoleAvatarPage", false, _selectedSkinId);
                break;
        }
    }

    #region private
    private void RefreshData()
    {
        // Reads purchase rows with store_type 1 and shop_type 4, then keeps only rows whose
        // item1_id is 205001, one entry per matching row.
        List<PurchaseItem> storeSkinList = DAO<PurchaseItem>.GetInfosWithCondition("PurchaseItem", "store_type", 1, "shop_type", 4);
        List<int> avatars = new List<int>();
        for (int i = 0; i < storeSkinList.Count; i++)
        {
            if (storeSkinList[i].item1_id == 205001)
            {
                avatars.Add(storeSkinList[i].item1_id);
            }
        }

        AddItems(avatars);
    }

    private void RefreshUI()
    {
        // When GetProps returns null the label is set to an empty string.
        equipedSkinName.Text = GetSkinNameBySkinId(UserRoleManager.Instance.GetAvatarId());
        selectedSkinName.Text = GetSkinNameBySkinId(_selectedSkinId);
    }
    
    private void AddItems(List<int> avatars)
    {
        for (int i = 0; i < avatars.Count; i++)
        {
            // Each item is initialised at once; its event registration happens later in its own
            // Start.
            GameObject item = Instantiate(itemPrefab);
            item.transform.SetParent(content, false);

            AvatarItemSelect itemInst = item.GetComponent<AvatarItemSelect>();
            itemInst.Init(avatars[i]);

            KeyValuePair<int, AvatarItemSelect> pair = new KeyValuePair<int, AvatarItemSelect>(avatars[i], itemInst);
            _avatarItems.Add(pair);
        }
        // Width is the left padding plus cell size and spacing per item, e.g. padding 10, cell
        // 200, spacing 20 and 3 items give 10 + 220 × 3 = 670.
        float cellWidth = contentGrid.padding.left + (contentGrid.cellSize.x + contentGrid.spacing.x) * _avatarItems.Count;
        content.sizeDelta = new Vector2(cellWidth, content.sizeDelta.y);
    }

    private string GetSkinNameBySkinId(int skinId)
    {
        Props props = StorageManager.Instance.GetProps(skinId);
        if (props == null)
        {
            return string.Empty;
        }

        return Localization.Instance.GetText(props.name);
    }
    #endregion

    #region EventHandler
    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_AIS_AvatarSelected, OnAvatarSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_AIS_AvatarSelected, OnAvatarSelected);
    }

    private object[] OnAvatarSelected(bool hasCallback, object[] options)
    {
        int avatarId = (int)options[0];
        bool isOn = (bool)options[1];

        // An off event means the clicked item was deselected, so nothing stays chosen. When
        // another item switches on, the old one clears silently and only this on event arrives.
        if(isOn)
        {
            _selectedSkinId = avatarId;
        }
        else
        {
            _selectedSkinId = 0;
        }
        RefreshUI();

        return null;
    }
    #endregion
}
