/*
 * Pop-up that lets the player trade component fragments of one color for weapons, with one tab per
 * fragment sub-type. Init reads the options (starting sub-type, color) and loads each sub-type's
 * component prop and its compose recipes. RefreshData then counts the owned fragments and rebuilds
 * one ExchangeWeaponWidget per recipe of the current tab, selecting the first. Start paints the
 * tab buttons, counts and list height, and subscribes to the selection and completion events. Tab
 * clicks and the UI_CEPP events keep _curFragmentCompose in step with the highlighted widget and
 * with ExchangeInfoWidget, which receives the same recipe, color and count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class ComponentExchangePopPage : PopPageBase
{
    public RectTransform content;
    public GridLayoutGroup contentGrid;
    public ExchangeInfoWidget exchangeInfoWidget;
    public GameObject exchangeWeaponWidgetObj;
    public Image[] typeBtns;
    public Sprite[] normalBtnSprites;
    public Sprite[] selectBtnSprites;
    public Text[] typeNums;

    /// <summary>
    /// Current tab; button index i maps to sub-type i + 5 (GetTypeByBtnIndex).
    /// </summary>
    private FragmentSubType _curComponentType;
    private PropColor _curComponentColor;

    /// <summary>
    /// Recipe shown in the detail panel and whose widget is highlighted; it is set to the first
    /// recipe on each rebuild and replaced by OnSelectChanged.
    /// </summary>
    private FragmentCompose _curFragmentCompose;

    /// <summary>
    /// Component prop per sub-type, filled once in Init; RefreshData iterates it to rebuild the
    /// counts.
    /// </summary>
    private Dictionary<FragmentSubType, Props> _componentDict = new Dictionary<FragmentSubType, Props>();
    private Dictionary<FragmentSubType, List<FragmentCompose>> _composeDict = new Dictionary<FragmentSubType, List<FragmentCompose>>();
    private Dictionary<FragmentSubType, int> _componentCountDict = new Dictionary<FragmentSubType, int>();
    /// <summary>
    /// Live list widgets keyed by recipe id, so OnSelectChanged can find the previously selected
    /// one and un-highlight it.
    /// </summary>
    private Dictionary<int, ExchangeWeaponWidget> _widgetDict = new Dictionary<int, ExchangeWeaponWidget>();

    void Start()
    {
        this.RefreshUI();

        this.AttachEvent();
    }

    void OnDestroy()
    {
        this.DetachEvent();
    }

    public override void Init(params object[] options)
    {
        base.Init(options);

        this._curComponentType = (FragmentSubType)options[0];
        this._curComponentColor = (PropColor)options[1];

        // Queries component props of the chosen color whose sub_type is at least 5, sorted by
        // sub_type so that row order matches tab order.
        List<Props> componentList = DAO<Props>.GetInfosWithSql(string.Format("select * from Props where type=4 and sub_type>={0} and color={1} order by sub_type", 
            5, 
            (int)this._curComponentColor));
        for(int i = 0; i < componentList.Count; i++)
        {
            // Rows are keyed by position, not by their own sub_type: the third row (i = 2) becomes
            // sub-type 7, so the table must hold exactly one row per consecutive sub-type.
            FragmentSubType subType = (FragmentSubType)(i + 5);

            this._componentDict.Add(subType, componentList[i]);

            List<FragmentCompose> list = DAO<FragmentCompose>.GetInfosWithCondition("FragmentCompose",
                                                                          "source_id",
                                                                          componentList[i].id);
            // A component with no recipes gets an empty list, so RefreshData can index
            // _composeDict for every tab and simply builds no widgets.
            if(list == null)
            {
                list = new List<FragmentCompose>();
            }
            this._composeDict.Add(subType, list);
        }

        this.RefreshData();

        // Must follow RefreshData, which makes the first recipe current; the count passed is the
        // number of fragments of the current tab the player owns.
        exchangeInfoWidget.Init(new object[] { this._curFragmentCompose, this._curComponentColor, this._componentCountDict[this._curComponentType]});
    }

    public void CloseBtnClicked()
    {
        this.Close();
    }

    public void TypeBtnClicked(int index)
    {
        this._curComponentType = this.GetTypeByBtnIndex(index);

        this.RefreshData();

        this.RefreshUI();

        // Sends recipe, color and count in the order ExchangeInfoWidget.OnDataChanged unpacks
        // them.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_CEPP_ComponentTypeChanged, this._curFragmentCompose, this._curComponentColor, this._componentCountDict[this._curComponentType]);
    }

    private void RefreshData()
    {
        // Counts are reread from storage on every refresh, so they reflect fragments spent or
        // gained since Init.
        this._componentCountDict.Clear();
        foreach (KeyValuePair<FragmentSubType, Props> p in _componentDict)
        {
            this._componentCountDict.Add(p.Key, this.GetCountByPropId(p.Value.id));
        }

        // Old widgets are destroyed before the new tab's widgets are created, and the dictionary
        // is cleared so their ids can be added again.
        foreach(KeyValuePair<int,ExchangeWeaponWidget> p in this._widgetDict)
        {
            Destroy(p.Value.gameObject);
        }
        this._widgetDict.Clear();

        List<FragmentCompose> fragmentComposeList = this._composeDict[this._curComponentType];
        int count = this._componentCountDict[this._curComponentType];
        for (int i = 0; i < fragmentComposeList.Count; i++)
        {
            GameObject tmp = Instantiate(this.exchangeWeaponWidgetObj);
            tmp.transform.SetParent(this.content, false);
            ExchangeWeaponWidget widget = tmp.GetComponent<ExchangeWeaponWidget>();

            // The first recipe starts selected and becomes current. If the list is empty, no
            // widget is made and _curFragmentCompose keeps its previous value (null after a first
            // Init).
            if(i == 0)
            {
                this._curFragmentCompose = fragmentComposeList[i];
                widget.Init(new object[] {fragmentComposeList[i], this._curComponentColor, count, true});
            }
            else
            {
                widget.Init(new object[] { fragmentComposeList[i], this._curComponentColor, count, false });
            }
            
            // Dictionary.Add throws on a repeated recipe id within one tab.
            this._widgetDict.Add(fragmentComposeList[i].id, widget);
        }
        
    }

    private void RefreshUI()
    {
        // Index 0 is the button for sub-type 5; only the current tab's button gets its selected
        // sprite.
        int index = this.GetBtnIndexByType(this._curComponentType);
        for (int i = 0; i < this.typeBtns.Length; i++)
        {
            if (i == index)
            {
                this.typeBtns[i].overrideSprite = this.selectBtnSprites[i];
            }
            else
            {
                this.typeBtns[i].overrideSprite = this.normalBtnSprites[i];
            }
        }

        for(int i = 0; i < this.typeNums.Length; i++)
        {
            FragmentSubType type = this.GetTypeByBtnIndex(i);
            // Reads counts filled by RefreshData, so Init must have run before Start calls
            // RefreshUI.
            this.typeNums[i].text = "X" + this._componentCountDict[type];
        }

        // The height fits the list rows but never drops below 425: three widgets with cell height
        // 150 and spacing 10 give 480, while two give 320, which is raised to 425.
        this.content.sizeDelta = new Vector2(this.content.rect.width, Mathf.Max(425f, this._widgetDict.Count * (contentGrid.cellSize.y + contentGrid.spacing.y)));
    }

    private FragmentSubType GetTypeByBtnIndex(int index)
    {
        return (FragmentSubType)(index + 5);
    }

    private int GetBtnIndexByType(FragmentSubType type)
    {
        return (int)type - 5;
    }

    private int GetCountByPropId(int propId)
    {
        // A fragment the player has never owned has no storage entry and counts as 0.
        PropInfo info = StorageManager.Instance.GetPropInfoWithType(PropType.Fragment, propId);
        if(info == null)
        {
            return 0;
        }
        return info.count;
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponCompleted, OnExchangeCompleted);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponSelected, OnSelectChanged);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponCompleted, OnExchangeCompleted);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponSelected, OnSelectChanged);
    }

    /// <summary>
    /// ExchangeInfoWidget sends this event after a successful exchange; the page just closes.
    /// </summary>
    private object[] OnExchangeCompleted(bool hasCallback, params object[] options)
    {
        this.Close();

        return null;
    }

    private object[] OnSelectChanged(bool hasCallback, params object[] options)
    {
        // The clicked widget has already highlighted itself, so only the previous current widget
        // is reset here before the new recipe is recorded.
        this._widgetDict[this._curFragmentCompose.id].CancleSelected();

        this._curFragmentCompose = (FragmentCompose)options[0];

        return null;
    }
}
