/*
 * Shows one owned prop's details and the actions that fit its kind. Init stores the PropInfo and,
 * for fragments, the recipe that uses this prop as its source; RefreshUI then picks a layout on
 * Start. Star boxes list possible loot and show progress toward a star condition, plain boxes show
 * an open button, other props show a sell button, and fragments show owned over needed. The first
 * sell press sends the sell-start event that SellCheckWidget reacts to and slides this panel to
 * moveToPos.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;
using System.Collections.Generic;
using System.Collections;

public class SellPropWidget : WidgetBase
{
    [Header("----- Common -----")]
    public Label title;
    public Label propDesc;
    public Label price;
    public Image priceIcon;
    public Button closeBtn;

    public Vector2 moveToPos;
    public float moveDuration;

    public Sprite goldSprite;
    public Sprite diamondSprite;

    [Header("----- For Consumable & Material & Box & StarBoxNormal Prop -----")]
    public Label propName;
    public Label propNum;
    public Image propIcon;
    public Image triangle;
    public Image propBg;
    public Button sellBtn;

    public Button BoxBtn;
    public Button StarBoxBtn;
    public GameObject propNormalInfoObj;


    public Label PossibleItem; //可能包含的道具 显示文本用的
    public GameObject PossibleItemObj; //可能包含的道具 显示文本用的



    public GameObject StarBoxProgress;
    public ProgressBar _starBoxPrpgress;
    public Label StarProgressLabel;
    public Label StarBoxNeed;
    public Label StarBoxOwne;



    [Header("----- For Fragment Prop -----")]
    public Image fragmentIcon;
    public ProgressBar fragmentProgress;
    public UnityEngine.UI.Text fragmentNum;
    public Label fragmentName;
    public StarLvWidget fragmentStarLv;
    public Button sellBtnWithCompose;
    public Button composeBtn;
    public GameObject fragmentInfoObj;
    public PropColorBgWidget colorBg;

    /// <summary>
    /// Set on the first sell press and never reset here, so sell-start fires at most once per
    /// widget.
    /// </summary>
    private bool isSellClicked = false;

    private RectTransform _rectTrans;
    private PropInfo _propInfo;

    private bool _isFragment = false;
    private FragmentCompose _fragmentCompose;

    void Awake()
    {
        _rectTrans = (RectTransform)transform;
    }

    void Start()
    {
        RefreshUI();
    }

    public override void Init(params object[] options)
    {
        _propInfo = (PropInfo)options[0];
        RefreshData();
    }

    public void SellBtnClicked()
    {
        // While item selling is locked, this shows the lock prompt for "itemSell" and stops.
        if (!Booter.IsItemSellUnlocked)
        {
            Booter.OnLockClick("itemSell");
            return;
        }

        if (isSellClicked)
        { 
            return;
        }

        isSellClicked = true;
         
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SPPP_SellStart);

        PlayMoveAni();
    }

    public void OKBtnClicked()
    {
        var data = new Dictionary<string, string>();
        data.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        // The id field is the prop id followed by "=1", so prop 205 sends "205=1" to the use-item
        // endpoint.
        data.Add("id", string.Empty + _propInfo.id + "=1");

        // Uses the same netStatVersion split as SellCheckWidget: 1 posts over HTTP, and anything
        // else goes through UseItemService.
        if (GameRoot.netStatVersion == 1)
        {
            HttpManager.Instance.SendPopError(UIURLDefs.UseItem, "post", data, (JsonData awards) =>
            {
                Debug.Log("succData = " + awards.ToJson());
                // Round-trips the reply through JSON text to turn it into the AwardData list the
                // awards popup takes.
                List<AwardData> netAwards = JsonMapper.ToObject<List<AwardData>>(awards.ToJson());

                PageManager.Instance.PopPage("StoreGetBoxPopPage", _propInfo.id, netAwards, false, BoxType.Props);

                RefreshUI();
                RefreshData();
            });
        }
        else
        {
            UseItemService.Instance.useItem(data, (awards) =>
            {
                Debug.Log("succData = " + awards.ToJson());
                List<AwardData> netAwards = JsonMapper.ToObject<List<AwardData>>(awards.ToJson());

                PageManager.Instance.PopPage("StoreGetBoxPopPage", _propInfo.id, netAwards, false, BoxType.Props);
                RefreshUI();
                RefreshData();
            });
        }
    }

    public void CloseBtnClicked()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SPPP_SellClose);
    }

    public void ComposeBtnClicked()
    {
        // Does nothing unless the prop is a fragment that has a recipe and enough copies are
        // owned.
        if (!IsComposeEnable())
        {
            return;
        }

        StorageManager.Instance.ReqFragmentComposeToWeapon(_propInfo.id, _fragmentCompose.target_id,
            () =>
            {
                // ComposeCompleted is sent first, which closes the hosting popup. The weapon popup
                // then opens with the recipe's target id and revision id.
                EventDispatcher.SendEvent(UIEventKeyDef.UI_SPPP_ComposeCompleted);
                PageManager.Instance.PopPage("StoreGetWeaponPopPage", _fragmentCompose.target_id, _fragmentCompose.rev_id);
            },
            (int ec, string em) =>
            {
                // A failed compose shows the error code and message in a simple alert.
                HudManager.Instance.PopSimpleAlertView("[SellPropWidget ComposeBtnClicked] errCode_succ = " + ec + " : " + em);
            });

    }

    void PlayMoveAni()
    {
        // A zero duration would divide by zero in MoveTo, so the panel jumps to the target
        // instead.
        if (moveDuration == 0)
        {
            _rectTrans.anchoredPosition = moveToPos;
        }
        else
        {
            StartCoroutine(MoveTo(moveToPos, moveDuration));
        }
    }

    IEnumerator MoveTo(Vector2 toPos, float duration)
    {
        float elapse = 0;
        Vector2 startPos = _rectTrans.anchoredPosition;
        Vector2 speed = (toPos - startPos) / duration;
        while (elapse < duration)
        {
            elapse += Time.deltaTime;
            if (elapse > duration)
            {
                elapse = duration;
            }

            // Position is measured from the start position; at the end this hides
            // the close button.
            _rectTrans.anchoredPosition = startPos + speed * (elapse);

            yield return null;
        }

        closeBtn.gameObject.SetActive(false);
    }

    void RefreshData()
    {
        if (_propInfo != null)
        {
            if (_propInfo.propCfg.type == (int)PropType.Fragment)
            {
                _isFragment = true;
                _fragmentCompose = DAO<FragmentCompose>.GetInfoWithCondition("FragmentCompose", "source_id", _propInfo.id);
            }
        }
    }

    void RefreshUI()
    {
        if (_propInfo == null)
        {
            return;
        }

        Color lineColor = ResUtil.GetLineColorByPropColor(_propInfo.propCfg.color);


        if (!_isFragment)
        {
            //宝箱是可能包含的道具 文本需要显示出来
            if (_propInfo != null && _propInfo.propCfg.sub_type == (int)ConsumableSubType.StarBox)
            {
                List<LootItem> lootList = new List<LootItem>();
                PossibleItem.Text = string.Empty;
                // Loads the loot rows whose pkg_id equals the prop config id. Each row adds one
                // line of "name xmax".
                lootList = DAO<LootItem>.GetInfosWithSql(string.Format("select * from LootItem where pkg_id={0}", _propInfo.propCfg.id));
                for (int i = 0; i < lootList.Count; i++)
                {
                    Props props = StorageManager.Instance.GetProps(lootList[i].item_id);
                    PossibleItem.Text += Localization.Instance.GetText(props.name) + " x" + lootList[i].max + "\n";
                }

                // Both values are floats so that the ratio below is not integer division. For
                // example, 12 stars out of 30 gives 0.4.
                float needCount = _propInfo.propCfg.condition;
                float ownedCount = StageManager.Instance.GetTotalStarGot();

                StarBoxNeed.Text = (int)needCount + string.Empty;

                if (ownedCount >= needCount)
                {
                    StarBoxOwne.Text = string.Format("<color=#3EB906C8>{0} </color>", (int)ownedCount);
                }
                else
                {
                    StarBoxOwne.Text = (int)ownedCount + string.Empty;
                }

                // Built from the texts already formatted above, so the colour tag on the owned
                // count carries into "owned/need".
                StarProgressLabel.Text = string.Format(StarBoxOwne.Text + "/" + StarBoxNeed.Text);

                _starBoxPrpgress.SetFullType(ProgressBar.EFullType.Normal);
                if (ownedCount >= needCount)
                {
                    // Once enough stars are owned, the bar is full and the star box button
                    // appears.
                    _starBoxPrpgress.SetProgress(1);
                    StarBoxBtn.gameObject.SetActive(true);
                }
                else
                {
                    StarBoxBtn.gameObject.SetActive(false);
                    _starBoxPrpgress.SetProgress(ownedCount / needCount);
                }
                BoxBtn.gameObject.SetActive(false);
                sellBtn.gameObject.SetActive(false);
                StarBoxProgress.SetActive(true);
                propDesc.gameObject.SetActive(false);
            }
            else if (_propInfo.propCfg.sub_type == (int)ConsumableSubType.Box)
            {
                StarBoxBtn.gameObject.SetActive(false);
                BoxBtn.gameObject.SetActive(true);
                sellBtn.gameObject.SetActive(false);
                StarBoxProgress.SetActive(false);
                // Plain boxes put their description into the possible-items label and hide the
                // normal description.
                PossibleItem.Key = _propInfo.propCfg.desc;
                propDesc.gameObject.SetActive(false);
            }
            else
            {
                StarBoxBtn.gameObject.SetActive(false);
                BoxBtn.gameObject.SetActive(false);
                sellBtn.gameObject.SetActive(true);
                StarBoxProgress.SetActive(false);
                // Other props hide the possible-items block and show only the sell button.
                PossibleItemObj.gameObject.SetActive(false);

            }

            fragmentInfoObj.SetActive(false);
            propNormalInfoObj.SetActive(true);
            composeBtn.gameObject.SetActive(false);
            sellBtnWithCompose.gameObject.SetActive(false);

            //base info
            propName.Key = _propInfo.propCfg.name;
            propName.OriginalText.color = lineColor;

            propNum.Text = string.Format("{0} <color=#03F35EFF>{1}</color>", Localization.Instance.GetText("p010"), _propInfo.count);

            propIcon.overrideSprite = ResUtil.GetPropIconByIconName(_propInfo.propCfg.icon, false);

            propBg.color = ResUtil.GetLineColorByPropColor(_propInfo.propCfg.color);

            propDesc.Key = _propInfo.propCfg.desc;

            price.Text = _propInfo.propCfg.price + string.Empty;
        }
        else
        {
            fragmentInfoObj.SetActive(true);
            propNormalInfoObj.SetActive(false);

            bool enableCompose = IsComposeEnable();
            // A composable fragment swaps the sell button for the compose button and a
            // sell-with-compose button.
            sellBtn.gameObject.SetActive(!enableCompose);
            composeBtn.gameObject.SetActive(enableCompose);
            sellBtnWithCompose.gameObject.SetActive(enableCompose);

            fragmentIcon.overrideSprite = ResUtil.GetPropIconByIconName(_propInfo.propCfg.icon,true);
            if (_fragmentCompose != null)
            {
                fragmentNum.text = _propInfo.count + " / " + _fragmentCompose.count;
            }
            fragmentName.Key = _propInfo.propCfg.name;
            fragmentStarLv.SetShowLv(_propInfo.propCfg.color);
            if (_fragmentCompose != null)
            {
                // Progress is owned over needed as floats, so 4 of 10 gives 0.4. It is skipped
                // when no recipe was found.
                fragmentProgress.SetProgress((float)_propInfo.count / (float)_fragmentCompose.count);
            }
            colorBg.SetColor((PropColor)_propInfo.propCfg.color);
            propDesc.Key = _propInfo.propCfg.desc;

            price.Text = _propInfo.propCfg.price + string.Empty;
        }
    }

    bool IsComposeEnable()
    {
        // True only for a fragment that has a recipe with needed count at most owned. For example,
        // needing 10 while owning 10 enables compose.
        if (_isFragment && _fragmentCompose != null && _fragmentCompose.count <= _propInfo.count)
        {
            return true;
        }

        return false;
    }
}
