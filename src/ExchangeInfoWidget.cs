/*
 * Detail panel for the recipe chosen in ComponentExchangePopPage: it shows the target weapon, its
 * level and description, and the owned versus required fragments, and it sends the exchange
 * request. Init and OnDataChanged take the same three options (recipe, color, owned count), look
 * up the weapon and revision rows, and redraw. It listens to tab changes and widget selections so
 * it follows the page's current recipe. A successful exchange raises the completion event that
 * makes the page close.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class ExchangeInfoWidget : WidgetBase
{
    public Image header;
    public Image sign;
    public Image icon;
    public Text name;
    public Text lv;
    public Text rate;
    public Text desc;
    public Text type;
    public Text num;
    public PropColorBgWidget colorBg;
    public ProgressBar numProgress;
    public Sprite[] typeSprites;

    private FragmentCompose _curFragmentCompose;

    private PropColor _curComponentColor;

    /// <summary>
    /// Fragments of the current color and sub-type that the player owns, compared against the
    /// recipe's count.
    /// </summary>
    private int _count;

    private WeaponInfo _weaponInfo;

    private PropsRev _propsRev;

    void Start()
    {
        this.AttachEvent();
    }

    void OnDestroy()
    {
        this.DetachEvent();
    }

    public override void Init(params object[] options)
    {
        this._curFragmentCompose = (FragmentCompose)options[0];
        this._curComponentColor = (PropColor)options[1];
        this._count = (int)options[2];

        this.RefreshData();

        this.RefreshUI();

    }

    //------------------  user event in unity inspector  ------------------

    public void ExchangeBtnClicked()
    {
        // Blocks the request locally when the player owns fewer fragments than the recipe needs,
        // e.g. 7 owned against 10 required.
        if(this._count < this._curFragmentCompose.count)
        {
            HudManager.Instance.PopSimpleAlertView("Not Enough Component", false);
            return;
        }

        StorageManager.Instance.ReqFragmentComposeToWeapon(this._curFragmentCompose.source_id, this._curFragmentCompose.target_id,
            () =>
            {
                // Sent before the reward page opens, so ComponentExchangePopPage closes itself in
                // its handler.
                EventDispatcher.SendEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponCompleted);

                PageManager.Instance.PopPage("StoreGetWeaponPopPage", this._curFragmentCompose.target_id, this._curFragmentCompose.rev_id);
            },
            (ec, em) =>
            {
                HudManager.Instance.PopSimpleAlertView("[ExchangeInfoWidget ExchangeBtnClicked] errCode_succ = " + ec + " : " + em, false);
            });
    }

    //------------------  data query  ------------------

    private void RefreshData()
    {
        // A null recipe (a tab without recipes) clears the weapon, so RefreshUI leaves the panel
        // as it was.
        if(this._curFragmentCompose == null)
        {
            this._weaponInfo = null;
            return;
        }
        this._weaponInfo = DAO<WeaponInfo>.GetById(this._curFragmentCompose.target_id);
        this._propsRev = DAO<PropsRev>.GetById(this._curFragmentCompose.rev_id);
    }

    //------------------  update ui  ------------------

    private void RefreshUI()
    {
        if(this._weaponInfo == null)
        {
            return;
        }

        this.colorBg.SetColor(this._curComponentColor);
        this.icon.overrideSprite = StorageManager.Instance.GetPropIconByPropId(this._weaponInfo.id);
        // Weapon type is 1-based: type 1 uses typeSprites[0].
        this.sign.overrideSprite = this.typeSprites[this._weaponInfo.type - 1];
        this.name.text = Localization.Instance.GetText(this._weaponInfo.name);
        this.lv.text = string.Format("{0} {1}", Localization.Instance.GetText("info004"), this._propsRev.level);
        this.rate.text = this._weaponInfo.appraise;
        this.desc.text = Localization.Instance.GetText(this._weaponInfo.desc);
        this.type.text = Localization.Instance.GetText(this._weaponInfo.type_desc);
        this.num.text = this._count + " / " + this._curFragmentCompose.count;
        // Ratio of owned to required fragments: 3 owned of 10 gives 0.3, and owning more than
        // required gives a value above 1.
        this.numProgress.SetProgress((float)this._count / (float)this._curFragmentCompose.count);
    }

    //------------------  events  ------------------

    private void AttachEvent()
    {
        // Both events carry recipe, color and count in the order OnDataChanged unpacks them.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CEPP_ComponentTypeChanged, OnDataChanged);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponSelected, OnDataChanged);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CEPP_ComponentTypeChanged, OnDataChanged);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponSelected, OnDataChanged);
    }

    private object[] OnDataChanged(bool hasCallback, params object[] options)
    {
        this._curFragmentCompose = (FragmentCompose)options[0];
        this._curComponentColor = (PropColor)options[1];
        this._count = (int)options[2];

        this.RefreshData();

        this.RefreshUI();

        return null;
    }
}
