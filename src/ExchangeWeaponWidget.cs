/*
 * One row in the exchange list: it shows a recipe's target weapon, the owned versus required
 * fragments, a color background and a selected or normal background. ComponentExchangePopPage
 * creates it with the recipe, color, owned count and initial selection. A click selects the row
 * and raises the selection event carrying recipe, color and count, after which the page
 * un-highlights the previous row through CancleSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class ExchangeWeaponWidget : WidgetBase
{
    public Image bg;
    public Image sign;
    public Text name;
    public Text type;
    public Text num;
    public ProgressBar numProgress;
    public Sprite normalBgSprite;
    public Sprite selectedBgSprite;
    public Image purpleBg;
    public Image blueBg;
    public Sprite[] typeSprites;

    private FragmentCompose _fragCompose;

    private WeaponInfo _weaponInfo;

    private PropColor _propColor;

    private int _count;

    private bool _isSelected;

    public override void Init(params object[] options)
    {
        this._fragCompose = (FragmentCompose)options[0];
        this._propColor = (PropColor)options[1];
        this._count = (int)options[2];
        this._isSelected = (bool)options[3];

        this.RefreshData();

        this.RefreshUI();
    }

    //------------------  user event in unity inspector  ------------------

    public void WidgetClicked()
    {
        // Clicking the already selected row does nothing, so no duplicate selection event is sent.
        if (this._isSelected)
        {
            return;
        }

        this.WidgetSelectStageChanged(true);

        EventDispatcher.SendEvent(UIEventKeyDef.UI_CEPP_ExchangeWeaponSelected, this._fragCompose, this._propColor, this._count);
    }

    //------------------  outer call  ------------------

    public void CancleSelected()
    {
        this.WidgetSelectStageChanged(false);
    }

    //------------------  data query  ------------------

    private void RefreshData()
    {
        this._weaponInfo = DAO<WeaponInfo>.GetById(this._fragCompose.target_id);
    }

    //------------------  update ui  ------------------

    private void RefreshUI()
    {
        if (this._weaponInfo == null)
        {
            return;
        }

        // Weapon type is 1-based: type 2 uses typeSprites[1].
        this.sign.overrideSprite = this.typeSprites[this._weaponInfo.type - 1];
        this.name.text = Localization.Instance.GetText(this._weaponInfo.name);
        this.type.text = Localization.Instance.GetText(this._weaponInfo.type_desc);
        this.num.text = this._count + " / " + this._fragCompose.count;
        this.numProgress.SetProgress((float)this._count / (float)this._fragCompose.count);

        // Only blue and purple have backgrounds; any other color leaves both background objects as
        // they are.
        if(this._propColor == PropColor.Blue)
        {
            this.blueBg.gameObject.SetActive(true);
            this.purpleBg.gameObject.SetActive(false);
        }
        else if(this._propColor == PropColor.Purple)
        {
            this.blueBg.gameObject.SetActive(false);
            this.purpleBg.gameObject.SetActive(true);
        }

        if (this._isSelected)
        {
            this.bg.overrideSprite = this.selectedBgSprite;
        }
        else
        {
            this.bg.overrideSprite = this.normalBgSprite;
        }
    }

    private void WidgetSelectStageChanged(bool isSelected)
    {
        // Only the background sprite changes; the rest of the row is not redrawn.
        this._isSelected = isSelected;

        if(this._isSelected)
        {
            this.bg.overrideSprite = this.selectedBgSprite;
        }
        else
        {
            this.bg.overrideSprite = this.normalBgSprite;
        }
    }
}
