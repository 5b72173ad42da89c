/*
 * Overhead UI for a pawn. Init stores the owner and both cameras and builds the panel prefab under
 * _canvasTransform, so the canvas must be assigned before Init. Each Update maps the pawn's UI
 * point from the world camera's viewport into the UI camera's world space and moves the panel and
 * round indicator there. The HP bar is shown through ShowPanel and hidden through HidePanel,
 * except that a low but non-zero HP keeps it visible. In PvP the local player's title switches to
 * the killer title while the PvP timer runs.
 */
using UnityEngine;
using Ixvovik;

public class UIAgent : HObject
{
    public GameObject panelPrefab;
    public GameObject RoundIndicatorPrefab;

    [SerializeField]
    public Transform _uiPointTransform;

    ProgressBar _hpProgressBar;
    protected RectTransform _panelRT;
    RoundIndicator _roundIndicator;
    RectTransform _roundIndicatorRT;
    protected RectTransform _canvasTransform;
    protected BotPanel _botPanel;
    protected UserNameAndTitle _name;

    protected Pawn _owner;
    protected Camera _worldCamera;
    /// <summary>
    /// UI摄像机，场景下所有Widget渲染均使用UI摄像机进行渲染。
    ///                    UI摄像机在战斗场景中定位为低头俯视式摄像机，这样主要是为了减少后期投射阴影产生误差。
    /// </summary>
    protected Camera _uiCamera;

    public bool isShow { get; set; }

    private bool _lowHp = false;
    /// <summary>
    /// 低于多少血显示怪物血条
    /// </summary>
    public float minHPPercentShow = 0.3f;
    /// <summary>
    /// When true, ShowPanel does nothing.
    /// </summary>
    public bool HideHP = false;

    /// <summary>
    /// Last HP fraction, clamped at 0 but not above 1; reapplied when the bar is shown again.
    /// </summary>
    private float _progress = 1.0f;

    public RoundIndicator RoundIndicator { get { return _roundIndicator; } }
    public RectTransform CanvasTransfrom { get { return _canvasTransform; } set { _canvasTransform = value; } }

    protected override void Awake()
    {
        base.Awake();
    }

    public virtual void Update()
    {
        //先跟据pvp功能改变
        if (GlobalMiscData.Instance.isPVPGame())
        {
            // Runs every frame for the local player's pawn while the PvP killer timer is positive.
            if ((ActionController)this._owner != null && ((ActionController)this._owner)._aiAgent.IsClientPlayer && PvpManager.TimeToShowKiller > 0f)
            {
                _name.ShowKillerTitle();
            }
        }

        UpdateWidgetPos();
    }

    public virtual void Init(Pawn owner)
    {
        _owner = owner;
        _worldCamera = PVECameraController.Instance.Core;
        _uiCamera = PVECameraController.Instance.UICamera;
        // Builds the panel only once, since InitIndicae checks _panelRT.
        InitIndicae();
    }

    /// <summary>
    /// 回合目标显示
    /// </summary>
    public void InitRoundIndicator()
    {
        if (RoundIndicatorPrefab != null)
        {
            var go = GameObject.Instantiate<GameObject>(RoundIndicatorPrefab);
            _roundIndicator = go.GetComponent<RoundIndicator>();
            _roundIndicatorRT = go.GetComponent<RectTransform>();

            go.transform.SetParent(_canvasTransform, false);
            // Top-center pivot makes the indicator hang below the tracked point.
            _roundIndicatorRT.pivot = new Vector2(0.5f, 1.0f);
            _roundIndicator.transform.localScale = new Vector3(1, 1, 1);
            // First sibling draws beneath the later siblings on the same canvas.
            go.transform.SetAsFirstSibling();

            HideRoundIndicator();
        }
    }

    protected virtual void InitIndicae()
    {
        if (_panelRT == null)
        {
            var go = GameObject.Instantiate<GameObject>(panelPrefab);
            _name = go.GetComponent<UserNameAndTitle>();
            _botPanel = go.GetComponent<BotPanel>();

            go.transform.SetParent(_canvasTransform, false);
            go.transform.localScale = new Vector3(1, 1, 1);
            _panelRT = go.GetComponent<RectTransform>();
            _panelRT.SetAsFirstSibling();

            TryToGetProgressBar(go);

            // The panel starts hidden and is positioned immediately so it does not flash at the
            // origin when shown.
            HidePanel();
            UpdateWidgetPos();
        }
    }

    /// <summary>
    /// 尝试获取血条
    /// </summary>
    /// <param name="go"></param>
    protected void TryToGetProgressBar(GameObject go)
    {
        _hpProgressBar = go.GetComponent<ProgressBar>();
        if (_hpProgressBar == null)
        {
            _hpProgressBar = go.GetComponentInChildren<ProgressBar>();
        }
        // The panel prefab must hold a ProgressBar on its root or a child, or this line throws.
        _hpProgressBar.IsNeedAnimation = true;
        _hpProgressBar.SetInitProgress(1);
    }

    public void SetName(string nname, string title)
    {
        if (_name != null)
        {
            _name.SetName(nname, title);
        }
    }

    public void SetBotName(string name, int lv, string color)
    {
        if (_botPanel != null)
        {
            _botPanel.SetName(name);
            _botPanel.SetLevel(string.Format("LV.{0}", lv));
            _botPanel.SetColor(color);
        }
    }

    public void SetBotIcon(string name)
    {
        // The icon is shown only when the owner's AI has no flags, which keeps it off boss panels.
        if (name != null)
        {
            if (_botPanel != null)
            {
                //boss面板不显示自身类型ICON
                if ((_owner.AIAgent as AIBehaviorAgent).flags.Length <= 0)
                {
                    _botPanel.SetIcon(name);
                    _botPanel.HidePanel(false);
                }
            }
        }
    }

    public virtual void UpdateHPProgress(float p)
    {
        // Negative HP clamps to 0; an inactive bar keeps the value for ShowProgressBar to apply
        // later.
        if (p < 0)
            p = 0;
        _progress = p;

        if (_hpProgressBar.gameObject.activeSelf)
        {
            _hpProgressBar.SetProgress(_progress);
        }

        // Subclass hook; the base BossHPText only returns its input.
        BossHPText(_progress);
    }

    public virtual void UpdateBreakProgress(float p)
    {
    }

    /// <summary>
    /// 更新位置，将世界坐标转换为 屏幕坐标，供UGUI对象显示，用UI摄像机渲染。
    /// </summary>
    public void UpdateWidgetPos()
    {
        if (_worldCamera)
        {
            // A point at the world view's center gives viewport (0.5, 0.5, depth), which the UI
            // camera turns into a world position at that depth in its own view.
            Vector3 v = _worldCamera.WorldToViewportPoint(_uiPointTransform.transform.position);
            Vector3 pos = _uiCamera.ViewportToWorldPoint(v);

            if (_panelRT != null && _panelRT.gameObject.activeSelf)
            {
                _panelRT.position = pos;
            }

            if (_roundIndicator != null)
            {
                _roundIndicatorRT.position = pos;
            }
        }
    }

    //Killer信息由另一个manager 和指定的 uiaagent 联动
    protected void ShowKiller()
    {
        _name.ShowKillerTitle();
    }

    /// <summary>
    /// 显示HP条
    /// </summary>
    protected virtual void ShowProgressBar()
    {
        if (_hpProgressBar != null && !_hpProgressBar.gameObject.activeSelf)
        {
            _hpProgressBar.gameObject.SetActive(true);
            UpdateHPProgress(_progress);
        }
    }

    public void ShowRoundIndicator()
    {
        if (_roundIndicator != null)
            _roundIndicator.gameObject.SetActive(true);
    }

    public void HideRoundIndicator()
    {
        if (_roundIndicator != null)
            _roundIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// 隐藏HP条
    /// </summary>
    protected void HideProgressBar()
    {
        if (_hpProgressBar != null)
        {
            // E.g. threshold 0.3: at 0.2 the bar stays up; at 0 or 0.5 it is hidden.
            if (_progress <= this.minHPPercentShow && _progress > 0)
            {
                _lowHp = true;
            }
            else
            {
                _hpProgressBar.gameObject.SetActive(false);
            }
        }

    }

    void OnDestroy()
    {
        // The widgets live under the canvas, not under this object, so they are destroyed
        // explicitly.
        if (_hpProgressBar != null)
            Destroy(_hpProgressBar.gameObject);
        if (_panelRT != null)
            Destroy(_panelRT.gameObject);
        if (_roundIndicator != null)
            Destroy(_roundIndicator.gameObject);
    }

    /// <summary>
    /// Dead owners and HideHP both skip showing; otherwise the HP bar and bot panel are shown.
    /// </summary>
    public virtual void ShowPanel()
    {
        //只有服务器认为我孝了, 客户端才不显示头顶信息
        if (!_owner.IsAlived)
            return;
        if (HideHP) return;
        ShowProgressBar();

        //显示BOSS面板
        if (_botPanel != null)
            _botPanel.ShowPanel();
    }

    public void SetPanelEnable(bool isEnable)
    {
        if (_botPanel != null)
        {
            _botPanel.gameObject.SetActive(isEnable);
        }
    }

    public virtual void HidePanel(bool hideAll = false)
    {
        HideProgressBar();
        //BOSS面板显示时，依然需要隐藏BOSS面板
        if (_botPanel != null)
            _botPanel.HidePanel(hideAll);
    }

    /// <summary>
    /// Unlike HidePanel, the HP bar is hidden only when a bot panel exists.
    /// </summary>
    public void dieHidePanel(bool hideAll = false)
    {
        //隐藏BOSS面板
        if (_botPanel != null)
        {
            HideProgressBar();
            _botPanel.HidePanel(hideAll);
        }
    }

    public virtual void GetBossProperty(int BossStrikeTypeID)
    {
    }

    /// <summary>
    /// Base version returns the HP unchanged; subclasses may display boss HP text.
    /// </summary>
    public virtual float BossHPText(float HP)
    {
        return HP;
    }
}
