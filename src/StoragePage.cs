/*
 * A storage page with one button, frame and sub-page per SubPageType from Weapon to subWeapon,
 * each array indexed by type minus 1. Init selects the sub-page and passes each sub-page its
 * remembered sub-index; RefreshUI then highlights the chosen button, shows only its sub-page and
 * sets the title. Sub-pages report their own selection changes by event. GetSaveOptions returns
 * the type and the index array in the order Init reads them, so the page can be rebuilt in the
 * same state.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoragePage : PageBase
{
    public enum SubPageType {None, Weapon, Aide, Fragment, Consumable, Material, Avatar, subWeapon}
    public WidgetBase[] subPages;
    public Button[] storageBtns;
    public Image[] frame;
    public Sprite btnNormal;
    public Sprite btnLight;
    public TopMenu topMenu;
    public GameObject obj;
    private GameObject[] objWeapon;

    private SubPageType _preSubPageType;
    private SubPageType _curSubPageType;

    /// <summary>
    /// One remembered sub-index per sub-page in enum order; the first entry starts at 1, the last
    /// at 2 and the rest at 0.
    /// </summary>
    private int[] _subPageIndexs = { 1, 0, 0, 0, 0, 0, 2 }; 

	void Start () {
	}

    public override void Init(params object[] options)
    {
        _preSubPageType = _curSubPageType;
        _curSubPageType = (SubPageType)(int)options[0];
        if (options.Length > 1)
            _subPageIndexs = (int[])options[1];
        for (int i = 0; i < subPages.Length; i++)
        {
            // Every sub-page is initialised, not only the shown one; the widgets shown here defer
            // their rebuild to LateUpdate, which runs only after RefreshUI activates them.
            subPages[i].Init(_subPageIndexs[i]);
        }
    }

    public override object[] GetSaveOptions()
    {
        return new object[] { _curSubPageType, _subPageIndexs };
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        AttachEvent();
        RefreshUI();
    }

    protected override void OnExit()
    {
        base.OnExit();
        DetachEvent();

        // GetComponentsInChildren without arguments skips inactive children, so only the active
        // CanvasGroups get their alpha reset.
        var com =transform.GetComponentsInChildren<CanvasGroup>();
        for(int i = 0; i < com.Length;i++)
        {
            com[i].alpha = 1;
        }
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    public void SubPageBtnClicked(int type)
    {
        Assert.Be(type >= 1 && type <= 7, "[StoragePage] Select SubPageType Error: type = " + type);

        _preSubPageType = _curSubPageType;
        _curSubPageType = (SubPageType)type;
        RefreshUI();
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_SubPageSubIndexSelected, OnSubPageSubIndexSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_SubPageSubIndexSelected, OnSubPageSubIndexSelected);
    }

    private object[] OnSubPageSubIndexSelected(bool hasCallback, object[] options)
    {
        int index = (int)options[0];
        // For Aide (2) the value is stored at index 1, and Init passes it back to the Aide widget
        // as its selected type.
        _subPageIndexs[(int)_curSubPageType - 1] = index;
        return null;
    }

    private void RefreshUI()
    {
        if (_preSubPageType != SubPageType.None)
        {
            storageBtns[(int)_preSubPageType - 1].image.overrideSprite = btnNormal;
            frame[(int)_preSubPageType - 1].gameObject.SetActive(false);
        }

        if (_curSubPageType != SubPageType.None)
        {
            storageBtns[(int)_curSubPageType - 1].image.overrideSprite = btnLight;
            frame[(int)_curSubPageType - 1].gameObject.SetActive(true);
        }

        for (int i = 0; i < subPages.Length; i++)
        {
            // Sub-page i belongs to type i+1, so subPages[2] shows for Fragment.
            if (_curSubPageType == (SubPageType)(i+1))
            {
                subPages[i].gameObject.SetActive(true);
            }
            else
            {
                subPages[i].gameObject.SetActive(false);
            }
        }

        // Weapon, subWeapon and None all keep this default title key.
        string titleKey = "arm009";
        switch (_curSubPageType)
        {
            case SubPageType.Weapon:
                titleKey = "arm009";
                break;
            case SubPageType.Aide:
                titleKey = "m021";
                break;
            case SubPageType.Fragment:
                titleKey = "depot015";
                break;
            case SubPageType.Consumable:
                titleKey = "m011";
                break;
            case SubPageType.Material:
                titleKey = "depot033";
                break;
            case SubPageType.Avatar:
                titleKey = "p014";
                break;
            default:
                break;
        }
        topMenu.MenuName.Key = titleKey;
    }
}
