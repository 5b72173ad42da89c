/*
 * Shows fragments in two modes. The All button shows composable items, and any other button shows
 * held fragments, with no further filtering by the chosen type. Init stores the mode and marks the
 * widget dirty; LateUpdate and a fragment count event both rebuild the items, then RefreshUI
 * toggles which set is visible and sizes the content. Composable items are built once and kept,
 * while fragment items are destroyed and recreated on every rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StorageFragmentWidget : WidgetBase
{
    public Sprite AllBtnNormal;
    public Sprite AllBtnLight;
    public Sprite OtherBtnNormal;
    public Sprite OtherBtnLight;
    public Button[] SelectBtns;

    public GameObject componentItemPrefab;
    public GameObject fragmentItemPrefab;
    public ScrollRect scrollRect;
    public RectTransform content;
    public GridLayoutGroup contentGrid;
    public Label availableTip;

    private UIFragmentType _curSelectType;
    private UIFragmentType _preSelectType = UIFragmentType.None;

    private List<ComponentItem> _componentList = new List<ComponentItem>();
    private List<FragmentItem> _fragmentList = new List<FragmentItem>();

    private void OnEnable()
    {
        AttachEvent();

        if (content != null)
        {
            scrollRect.StopMovement();
            content.anchoredPosition = Vector2.zero;
        }
    }

    void OnDisable()
    {
        DetachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    private void LateUpdate()
    {
        if (_isDirty)
        {
            _isDirty = false;
            RefreshData();
            RefreshUI();
        }
    }

    public override void Init(params object[] options)
    {
        _curSelectType = (UIFragmentType)(int)options[0];
        _isDirty = true;
    }

    public void WeaponTypeSelectBtnClicked(int type)
    {
        Assert.Be(type >= 0 && type <= 4, "[StorageWeaponWidget] Select UILansquenetType Error: type = " + type);

        Debug.Log("UILansquenetType = " + type);
        _preSelectType = _curSelectType;
        // The chosen type is broadcast so StoragePage can keep it as this sub-page's index; the
        // redraw reuses the existing items.
        _curSelectType = (UIFragmentType)type;

        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_SubPageSubIndexSelected, _curSelectType);
        RefreshUI();
    }

    private void RefreshData()
    {
        if (_fragmentList.Count > 0)
        {
            // Fragment items are recreated on every rebuild, so the old ones are destroyed first
            // to avoid duplicates.
            for (int i = _fragmentList.Count - 1; i >= 0; i--)
            {
                Destroy(_fragmentList[i].gameObject);
            }
            _fragmentList.Clear();
        }

        // Composable items are created only on the first rebuild; later rebuilds refresh them
        // through OnRefresh instead.
        if (_componentList.Count == 0)
        {
            // Composable items are props of type 4 with sub_type 5 or above, highest color first,
            // then by id.
            List<Ixvovik.Props> propCfgs = Ixvovik.DAO<Ixvovik.Props>.GetInfosWithSql(string.Format("select * from Props where type={0} and sub_type>={1} order by color desc, id", 4, 5));
            for (int i = 0; i < propCfgs.Count; i++)
            {
                GameObject obj = GameObject.Instantiate(componentItemPrefab);
                obj.transform.SetParent(content, false);
                // New items start hidden so that RefreshUI alone decides which set shows;
                // ComponentItem's Start then draws the item on its first activation.
                obj.SetActive(false);
                ComponentItem comp = obj.GetComponent<ComponentItem>();
                comp.Init(propCfgs[i].id);
                _componentList.Add(comp);
            }
        }

        foreach (var prop in StorageManager.Instance.fragmentDict)
        {
            // Only fragments with sub_type 4 or below are shown, and only when they have a
            // FragmentCompose row whose count is not 999.
            if (prop.Value.propCfg.sub_type <= 4)
            {
                Ixvovik.FragmentCompose temp = Ixvovik.DAO<Ixvovik.FragmentCompose>.GetInfoWithCondition("FragmentCompose", "source_id", prop.Key);
                if (temp == null ||temp.count == 999)
                    continue;

                GameObject obj = GameObject.Instantiate(fragmentItemPrefab);
                obj.transform.SetParent(content, false);
                obj.SetActive(false);
                FragmentItem comp = obj.GetComponent<FragmentItem>();
                comp.Init(prop.Key);
                _fragmentList.Add(comp);
            }
        }
    }

    private void RefreshUI()
    {
        if (_preSelectType != UIFragmentType.None)
        {
            if (_preSelectType == UIFragmentType.All)
            {
                SelectBtns[(int)_preSelectType].image.overrideSprite = AllBtnNormal;
            }
            else
            {
                SelectBtns[(int)_preSelectType].image.overrideSprite = OtherBtnNormal;
            }
        }

        Sprite spr = AllBtnLight;
        bool show = true;
        // Each column holds two items, so 7 items give ceil(3.5) = 4 columns; with cell 180 and
        // spacing 20 the width is 800.
        float width = Mathf.Ceil(_componentList.Count / 2f) * (contentGrid.cellSize.x + contentGrid.spacing.x);
        if (_curSelectType != UIFragmentType.All)
        {
            spr = OtherBtnLight;
            show = false;
            width = Mathf.Ceil(_fragmentList.Count / 2f) * (contentGrid.cellSize.x + contentGrid.spacing.x);
        }
        SelectBtns[(int)_curSelectType].image.overrideSprite = spr;

        for (int i = 0; i < _componentList.Count; i++)
        {
            _componentList[i].gameObject.SetActive(show);
            if (show)
            {
                // Shown composable items re-read their held counts, which may have changed while
                // they were hidden.
                _componentList[i].OnRefresh();
            }
        }

        for (int i = 0; i < _fragmentList.Count; i++)
        {
            // Fragment items are shown exactly when composable items are hidden.
            _fragmentList[i].gameObject.SetActive(!show);
        }

        // Only the width changes; the content keeps its current height.
        content.sizeDelta = new Vector2(width, content.rect.height);
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(DataEventDef.Data_Storage_Prop_CountChanged, OnPropCountChanged);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(DataEventDef.Data_Storage_Prop_CountChanged, OnPropCountChanged);
    }

    private object[] OnPropCountChanged(bool hasCallback, object[] options)
    {
        PropType type = (PropType)(int)options[0];
        if (type == PropType.Fragment)
        {
            RefreshData();
            RefreshUI();
        }

        return null;
    }
}
