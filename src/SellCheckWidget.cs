/*
 * Lets the player choose how many of one prop to sell, and then sends the sale. Init stores the
 * PropInfo, looks up the fragment recipe when the prop is a fragment, and wires press, click and
 * release on the minus and plus triggers to OnEventTrigger. A click steps the count once; a held
 * button starts a coroutine that steps it every duration seconds. The count stays between 0 and
 * the owned count, and the total is the count times the unit price. When the sell-start event
 * arrives, the widget slides to moveToPos and then shows its close button.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using Ixvovik;

public class SellCheckWidget : WidgetBase
{
    public Label propName;
    public Label propNum;
    public Label sellCountLabel;
    public Label totalPriceLabel;
    public Button closeBtn;
    public Image priceIcon;
    public Image propIcon;
    public Image PropColorIcon;

    public UIEventTrigger reduceTrigger;
    public UIEventTrigger addTrigger;

    /// <summary>
    /// Seconds between steps while a button is held. At 0.2, a one-second hold changes the count by
    /// about five.
    /// </summary>
    [Tooltip("Duration Of Reducing & Adding")]
    public float duration = 0.2f;
    /// <summary>
    /// Anchored position the widget slides to once selling starts. A moveDuration of 0 jumps there
    /// in one step.
    /// </summary>
    public Vector2 moveToPos;
    public float moveDuration = 0.2f;

    public Sprite goldSprite;
    public Sprite diamondSprite;

    public GameObject SellBtn;

    private RectTransform _rectTrans;
    /// <summary>
    /// Starts at 1 and is the value OK sends as cnt.
    /// </summary>
    private int _willSoldCount = 1;
    private int _totalPrice;

    /// <summary>
    /// The hold coroutines keep looping only while _state equals their own value, so any later
    /// event, including release setting None, ends them.
    /// </summary>
    enum TriggerState
    {
        None,
        Reducing,
        ReduceClick,
        Adding,
        AddClick
    }

    private TriggerState _state;

    private PropInfo _propInfo;

    private bool _isFragment = false;
    private FragmentCompose _fragmentCompose;
    void Awake()
	{
        // The cast throws if the object has no RectTransform. The close button stays hidden until
        // MoveTo finishes the slide-in.
        _rectTrans = (RectTransform)transform;
        closeBtn.gameObject.SetActive(false);
    }
	
	void Start () 
	{
        AttachEvent();

        // RefreshUI returns early without a prop, so Init must run before Start for anything to
        // show.
        RefreshUI();
	}

    void OnDestroy()
    {
        DetachEvent();
    }

    /// <summary>
    /// options[0] must be a PropInfo. Each call adds six more trigger entries, so calling Init
    /// twice fires each handler twice.
    /// </summary>
    public override void Init(params object[] options)
    {
        _propInfo = (PropInfo)options[0];

        RefreshData();

        reduceTrigger.AddEvent(EventTriggerType.PointerDown,
            delegate (BaseEventData data)
            {
                OnEventTrigger(TriggerState.Reducing, data);
            });

        reduceTrigger.AddEvent(EventTriggerType.PointerClick,
            delegate (BaseEventData data)
            {
                OnEventTrigger(TriggerState.ReduceClick, data);
            });

        reduceTrigger.AddEvent(EventTriggerType.PointerUp,
            delegate (BaseEventData data)
            {
                OnEventTrigger(TriggerState.None, data);
            });

        addTrigger.AddEvent(EventTriggerType.PointerDown,
            delegate (BaseEventData data)
            {
                OnEventTrigger(TriggerState.Adding, data);
            });

        addTrigger.AddEvent(EventTriggerType.PointerClick,
            delegate (BaseEventData data)
            {
                OnEventTrigger(TriggerState.AddClick, data);
            });

        addTrigger.AddEvent(EventTriggerType.PointerUp,
            delegate (BaseEventData data)
            {
                OnEventTrigger(TriggerState.None, data);
            });
    }

    public void MaxBtnClicked()
    {
        // Sets the count to everything owned, which is the same upper bound the plus button clamps
        // to.
        _willSoldCount = _propInfo.count;
        RefreshSoldCountUI();
    }

    public void OKBtnClicked()
    {
        // pid is the role's server id, id is the prop id, and cnt is the chosen count, all sent as
        // strings.
        var data = new Dictionary<string, string>();
        data.Add("pid",UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        data.Add("id", string.Empty+_propInfo.id);
        data.Add("cnt", string.Empty+_willSoldCount);

        // A netStatVersion of 1 posts directly over HTTP, and any other value goes through
        // SellItemService. Both success paths show the same alert and send SellSuccess, which
        // closes the hosting popup.
        if (GameRoot.netStatVersion == 1)
        {
            HttpManager.Instance.SendPopError(UIURLDefs.SellItem, "post", data, (JsonData m_data) =>
            {
                HudManager.Instance.PopSimpleAlertView("Sell Item Successed", false);

                EventDispatcher.SendEvent(UIEventKeyDef.UI_SPPP_SellSuccess);
            });
        }
        else
        {
            SellItemService.Instance.sellItem(data, (m_data) =>
            {
                HudManager.Instance.PopSimpleAlertView("Sell Item Successed", false);

                EventDispatcher.SendEvent(UIEventKeyDef.UI_SPPP_SellSuccess);
            });
        }
    }

    public void CloseBtnClicked()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SPPP_SellClose);
    }

    void OnEventTrigger(TriggerState state, BaseEventData data)
    {
        // _state is stored before the switch so that a running hold coroutine sees the change on
        // its next frame and stops.
        _state = state;

        switch (state)
        {
            case TriggerState.Reducing:
                // On a quick tap, down, up and click arrive in that order. The coroutine started
                // on down ends at up before duration has passed, so only the click's single step
                // counts.
                StartCoroutine(Reducing());
                break;

            case TriggerState.ReduceClick:
                // Clamped at 0. For example, a count of 0 stays 0 after another minus click.
                _willSoldCount = Mathf.Max(_willSoldCount-1,0);
                RefreshSoldCountUI();
                break;

            case TriggerState.Adding:
                StartCoroutine(Adding());
                break;

            case TriggerState.AddClick:
                // Clamped at the owned count. For example, owning 3 with the count at 3, a plus
                // click keeps it at 3.
                _willSoldCount = Mathf.Min(_willSoldCount + 1, _propInfo.count);
                RefreshSoldCountUI();
                break;

            default:
                break;
        }

    }

    IEnumerator Reducing()
    {
        float elapse = 0;
        // Subtracting duration keeps the leftover time. With 0.15 s frames and a duration of 0.2,
        // elapse goes 0.15, then 0.30 (step, leaving 0.10), then 0.25 (step, leaving 0.05).
        while (_state == TriggerState.Reducing && _willSoldCount > 0)
        {
            elapse += Time.deltaTime;
            if (elapse >= duration)
            {
                _willSoldCount--;
                RefreshSoldCountUI();
                elapse -= duration;
            }

            yield return null;
        }
    }

    IEnumerator Adding()
    {
        float elapse = 0;
        // Same stepping as Reducing, but it stops at the owned count instead of 0.
        while (_state == TriggerState.Adding && _willSoldCount < _propInfo.count)
        {
            elapse += Time.deltaTime;
            if (elapse >= duration)
            {
                _willSoldCount++;
                RefreshSoldCountUI();
                elapse -= duration;
            }

            yield return null;
        }
    }

    void PlayMoveAni()
    {
        // A zero duration would divide by zero in MoveTo's speed, so the widget jumps straight to
        // the target instead.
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
        // Per-second velocity; the position is speed*elapse measured from the start position,
        // so the move ends at toPos. Example: from (0,0) to toPos (300,0)
        // over 0.2 s gives speed (1500,0).
        Vector2 startPos = _rectTrans.anchoredPosition;
        Vector2 speed = (toPos - startPos) / duration;
        while (elapse < duration)
        {
            elapse += Time.deltaTime;
            // Clamping puts the last frame exactly on startPos + speed*duration.
            if (elapse > duration)
            {
                elapse = duration;
            }

            _rectTrans.anchoredPosition = startPos + speed * (elapse);

            yield return null;
        }

        // The close button appears only once the slide has finished.
        closeBtn.gameObject.SetActive(true);
    }


    void AttachEvent()
    {
        // SellStart is sent by SellPropWidget when its sell button is pressed for the first time.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SPPP_SellStart, OnSellStart);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SPPP_SellStart, OnSellStart);
    }

    /// <summary>
    /// Handler for the dispatcher's signature. It returns null because it sends no reply.
    /// </summary>
    object[] OnSellStart(bool hasCallback, object[] options)
    {
        SellBtn.SetActive(true);

        PlayMoveAni();

        return null;
    }

    void RefreshData()
    {
        if (_propInfo != null)
        {
            if (_propInfo.propCfg.type == (int)PropType.Fragment)
            {
                _isFragment = true;
                // Fetches the recipe whose source_id is this prop's id. Its count is the number of
                // fragments needed.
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

        //base info
        propName.Key = _propInfo.propCfg.name;
        propName.OriginalText.color = lineColor;

        // Fragments show owned over needed, such as "4 / 10", and other props show only the owned
        // count.
        string countSource = _isFragment ? _propInfo.count + " / " + _fragmentCompose.count : _propInfo.count+string.Empty;
        propNum.Text = string.Format("{0} <color=#03F35EFF>{1}</color>",Localization.Instance.GetText("p010"),countSource);


        propIcon.overrideSprite = ResUtil.GetPropIconByIconName(_propInfo.propCfg.icon,false);
        PropColorIcon.color= ResUtil.GetLineColorByPropColor(_propInfo.propCfg.color);

        RefreshSoldCountUI();
    }


    /// <summary>
    /// The total is the count times the unit price, so selling 3 at a price of 50 shows 150.
    /// Nothing changes while no prop is set.
    /// </summary>
    void RefreshSoldCountUI()
    {
        if (_propInfo != null)
        { 
            sellCountLabel.Text = _willSoldCount+string.Empty;
            totalPriceLabel.Text = ( _willSoldCount * _propInfo.propCfg.price) + string.Empty;
        }
    }
}
