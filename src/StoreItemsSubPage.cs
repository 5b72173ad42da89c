/*
 * Switches between the store's category tabs. Each tab is matched by index to a button image, a
 * frame and a StoreItemsScroll. Init picks the starting tab and resets every scroll. RefreshUI
 * runs from LateUpdate after Init, or directly on a click; it dims the previous tab, highlights
 * the current one and tells its scroll to refetch.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商城物品界面。
/// </summary>
public class StoreItemsSubPage : WidgetBase
{
    /// <summary>
    /// These values also serve as indexes into subBtnImgs, frame and itemsScrolls, so those arrays
    /// must follow this order. None marks that there is no previous tab.
    /// </summary>
    public enum WidgetBtnTag
    {
        None = -1,
        Weapon = 0,
        Aide = 1,
        Skin = 2,
        Consumable = 3
    }

    public Sprite firstBtnSpriteNormal;
    public Sprite firstBtnSpriteLight;
    public Sprite otherBtnSpriteNormal;
    public Sprite otherBtnSpriteLight;
    public Image[] subBtnImgs;
    public Image[] frame;

    public StoreItemsScroll[] itemsScrolls;

    private WidgetBtnTag _curBtnTag;        // 当前按钮tag
    private WidgetBtnTag _preBtnTag = WidgetBtnTag.None;        // 前一个按钮tag

    #region MonoBehaviour Functions

    void LateUpdate()
    {
        if (_isDirty)
        {
            Log.D("LateUpdate >> isDirty");
            _isDirty = false;

            // 若 _dirty 状态为 true，则刷新数据和界面。
            RefreshUI();
        }
    }

    #endregion

    public override void Init(params object[] options)
    {
        // On the first Init, _curBtnTag still holds its default of Weapon (0), so _preBtnTag
        // becomes Weapon rather than None.
        _preBtnTag = _curBtnTag;

        if (options.Length == 0 || options[0] == null)
        {
            _curBtnTag = WidgetBtnTag.Weapon;
        }
        else
        {
            _curBtnTag = (WidgetBtnTag)options[0];
        }

        // Init on a scroll only marks it dirty. Every scroll is hidden here, and RefreshUI then
        // shows the chosen one.
        for (int i = 0; i < itemsScrolls.Length; ++i)
        {
            itemsScrolls[i].Init();
            itemsScrolls[i].gameObject.SetActive(false);
        }

        // 设 _isDirty 为 true，在 LateUpdate 中做数据和界面刷新。
        _isDirty = true;
    }

    #region Event Functions

    public void SubWidgetBtnClicked(int tag)
    {
        if (tag == (int)_curBtnTag)
        {
            return;
        }

        _preBtnTag = _curBtnTag;
        _curBtnTag = (WidgetBtnTag)tag;

        // The new tag is broadcast first; RefreshUI then runs immediately instead of waiting for
        // LateUpdate.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_SubPageParamChanged, _curBtnTag);
        RefreshUI();
    }

    #endregion

    #region Private Functions

    private void RefreshUI()
    {
        // 第一次进来是为空的
        if (_preBtnTag != WidgetBtnTag.None)
        {
            // The Weapon tab uses its own first-button sprites, while every other tab shares the
            // other pair.
            Sprite preSprite = ((int)_preBtnTag == (int)WidgetBtnTag.Weapon) ? firstBtnSpriteNormal : otherBtnSpriteNormal;
            subBtnImgs[(int)_preBtnTag].overrideSprite = preSprite;
            frame[(int)_preBtnTag].gameObject.SetActive(false);
            itemsScrolls[(int)_preBtnTag].gameObject.SetActive(false);
        }

        if (_curBtnTag != WidgetBtnTag.None)
        {
            Sprite curSprite = ((int)_curBtnTag == (int)WidgetBtnTag.Weapon) ? firstBtnSpriteLight : otherBtnSpriteLight;
            subBtnImgs[(int)_curBtnTag].overrideSprite = curSprite;
            frame[(int)_curBtnTag].gameObject.SetActive(true);
            itemsScrolls[(int)_curBtnTag].gameObject.SetActive(true);
        }

        StoreItemsScroll scroll = (StoreItemsScroll)itemsScrolls[(int)_curBtnTag];
        scroll.gameObject.SetActive(true);
        scroll.Refresh();
    }

    #endregion
}
