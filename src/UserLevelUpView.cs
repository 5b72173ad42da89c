/*
 * Level-up screen that shows the old and new level, max HP and SP, and reveals its parts in timed
 * stages. Init reads the levels and a no-close flag, reports the level achievement, computes the
 * stat values from the ActorLevel table and fills the labels. Update then shows levelInfo, detail
 * and the continue label one after another. A click runs the optional callback and destroys the
 * view unless it was told not to close.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class UserLevelUpView : WidgetBase
{
    private int _lvFrom = 0;
    private int _lvTo = 0;

    /// <summary>
    /// These stay 0 when either level is 0 or less, because RefreshData returns early.
    /// </summary>
    private int _hpFrom = 0;
    private int _hpTo = 0;
    private int _spFrom = 0;
    private int _spTo = 0;

    [Header("----- Animation object -----")]
    public GameObject levelInfo; 
    public GameObject detail; 
    public GameObject label_continue;

    [Header("----- Level Up Info -----")]
    public Label lvToBig;
    public Label lvFrom;
    public Label lvTo;

    [Header("----- Attr Up Info -----")]
    public Label hpFrom;
    public Label hpTo;
    public Label spFrom;
    public Label spTo;
    public Label aideMaxLvFrom;
    public Label aideMaxLvTo;

    /// <summary>
    /// When true, OnClicked runs the callback but keeps the view alive.
    /// </summary>
    private bool _unNeedClose = false;
    private System.Action _clickCallback = null;

    private bool _shouldShowDetail = false;
    private bool _shouldShowContinue = false;

    /// <summary>
    /// Stage delays in unscaled seconds: level info after 0.8, detail 0.7 later, and the continue
    /// label 0.2 after that, about 1.7 in total.
    /// </summary>
    private float _showLevelInfoDelayTime = 0.8f;
    private float _showDetailDelayTime = 0.7f;
    private float _showContinueDelayTime = 0.2f;
    private void Awake()
    {
        // Requires a Canvas on the same object, which then renders with the main camera.
        this.transform.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    void Start()
    {
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Player_LvUp);
    }

    void Update()
    {
        // The staging relies on levelInfo starting inactive; if it starts active, the first stage
        // and its detail flag are never triggered.
        if (!levelInfo.activeSelf)
        {
            // Unscaled time keeps the reveal running while the game time scale is 0.
            _showLevelInfoDelayTime -= Time.unscaledDeltaTime;
            if(_showLevelInfoDelayTime <= 0f)
            {
                levelInfo.SetActive(true);
                lvToBig.Text = _lvTo + string.Empty;
                _shouldShowDetail = true;
            }
        }
        else
        {
            if(_shouldShowDetail)
            {
                // The detail delay starts counting only on the frame after levelInfo appears.
                _showDetailDelayTime -= Time.unscaledDeltaTime;
                if (_showDetailDelayTime <= 0f)
                {
                    detail.SetActive(true);
                    _shouldShowContinue = true;
                    _shouldShowDetail = false;
                }
            }
            if(_shouldShowContinue)
            {
                _showContinueDelayTime -= Time.unscaledDeltaTime;
                if(_showContinueDelayTime <= 0f)
                {
                    label_continue.SetActive(true);
                    _shouldShowContinue = false;
                }
            }
        }
    }

    /// <summary>
    /// Init the info view
    /// </summary>
    /// <param name="option">
    /// option[0] -> from level int value
    /// option[1] -> to level int value
    /// </param>
    public override void Init(params object[] options)
    {
        _lvFrom = (int)options[0];
        _lvTo = (int)options[1];
        // The third option is the no-close flag read by OnClicked.
        _unNeedClose = (bool)options[2];
        int playerLv = UserRoleManager.Instance.userRoleInfo.srvData.lv;
        // Reports the player's current level from role info, not the _lvTo option.
        PlatformUtilsManager.UpdateAchievement(AchievementType.ACHIEVEMENT_LEVEL, playerLv);
        this.RefreshData();
        this.RefreshUI();
    }
    
    public void SetClickCallback(System.Action callback)
    {
        _clickCallback = callback;
    }

    public void OnClicked()
    {
        Debug.Log("Clicked");
        if(_clickCallback != null)
        {
            _clickCallback();
        }
       
        if (!_unNeedClose)
        {
            Object.Destroy(this.gameObject);
        }
    }

    private void RefreshData()
    {
        if (_lvFrom <= 0 || _lvTo <= 0)
        {
            return;
        }

        var playerData = UserRoleManager.Instance.userRoleInfo;
        var oldRunLevel = DAO<ActorLevel>.GetInfoWithCondition("ActorLevel",
                                                            "lv",
                                                            _lvFrom);
        var newRunLevel = DAO<ActorLevel>.GetInfoWithCondition("ActorLevel",
                                                            "lv",
                                                            _lvTo);
        // The starting HP backs the level difference out of the current max: with max 1200, new
        // level hp 500 and old level hp 400, the values are 1100 to 1200.
        _hpFrom = playerData.roleAttr.maxHp - newRunLevel.hp + oldRunLevel.hp;
        _hpTo = playerData.roleAttr.maxHp;
        // SP values are the table's ep for each level, not the player's current value.
        _spFrom = oldRunLevel.ep;
        _spTo = newRunLevel.ep;

    }

    /// <summary>
    /// refresh the ui
    /// </summary>
    private void RefreshUI()
    {
        this.lvToBig.Text = _lvTo + string.Empty;
        this.lvFrom.Text = _lvFrom + string.Empty;
        this.lvTo.Text = _lvTo + string.Empty;
        this.hpFrom.Text = _hpFrom + string.Empty;
        this.hpTo.Text = _hpTo + string.Empty;
        this.spFrom.Text = _spFrom + string.Empty;
        this.spTo.Text = _spTo + string.Empty;
        // The aide max level labels show the same from and to levels as the player level.
        this.aideMaxLvFrom.Text = _lvFrom + string.Empty;
        this.aideMaxLvTo.Text = _lvTo + string.Empty;
    }
}
