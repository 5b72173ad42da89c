/*
 * Slides a chapter panel out and back in when a chapter change event arrives. OnChangeBossLevel
 * takes the target index, sets _isChanging and starts PlayAnimation. PlayAnimation moves the panel
 * from midPosition to one side over exitDuration, jumps it to the opposite side, commits the new
 * index, then brings it back to midPosition over enterDuration. Init sets the starting chapter and
 * passes the same selection to the info and scroll widgets.
 */
using Ixvovik;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BossLevelSelectWidget : WidgetBase
{
    public System.Action<int> ChangeCompleteCb;
    public Vector2 leftPosition;
    public Vector2 midPosition;
    public Vector2 rightPosition;

    [SerializeField]
    private Label _chapterNumLabel;

    [SerializeField]
    private Label _chapterNameLabel;

    [SerializeField]
    private Label _curChapterStarGotLabel;

    [SerializeField]
    private Label _totalStarGotLabel;

    [SerializeField]
    private Button _leftBtn;

    [SerializeField]
    private Button _rightBtn;

    [SerializeField]
    private LevelInfoWidget _levelInfoWidget;

    [SerializeField]
    private LevelScrollWidget _levelScrollWidget;

    /// <summary>
    /// Changes only halfway through a slide, or when the widget is disabled during one.
    /// </summary>
    private int _curChapterIndex = 1;

    private ChapterType _curChapterType = ChapterType.Normal;

    private RectTransform _rectTrans;

    private int _toChapterIndex;

    /// <summary>
    /// True from an accepted request until the slide ends.
    /// </summary>
    private bool _isChanging;

    private float _elapse;

    public float enterDuration = 0.3f;
    public float exitDuration = 0.2f;

    void Awake()
    {
        _rectTrans = gameObject.GetComponent<RectTransform>();
    }

    public override void Init(params object[] options)
    {
        StageSelect select = (StageSelect)options[0];
        _curChapterIndex = select.cIndex;
        _curChapterType = select.cType;

        _levelInfoWidget.Init(select);
        _levelScrollWidget.Init(select);

        RefreshUI();
    }

    void OnEnable()
    {
        AttachEvent();
    }

    /// <summary>
    /// If the widget is disabled during a slide, the target index is committed and the panel is
    /// snapped back to midPosition.
    /// </summary>
    void OnDisable()
    {
        DetachEvent();
        if (_isChanging)
        {
            _curChapterIndex = _toChapterIndex;
            _rectTrans.anchoredPosition = midPosition;
            _isChanging = false;
        }
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_BossLevel_Change, OnChangeBossLevel);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_BossLevel_Change, OnChangeBossLevel);
    }

    /// <summary>
    /// Expects options[0] to be an int chapter index. Requests that arrive while a slide is running
    /// are dropped, not queued; a request taken is answered with its options.
    /// </summary>
    private object[] OnChangeBossLevel(bool hasCall, object[] options)
    {
        int toChapterIndex = (int)options[0];
        Debug.Log("FromChapter:" + _curChapterIndex + " ToChapter:" + toChapterIndex);
        // A request for the chapter already shown is also dropped and answered with null.
        if (_isChanging || _curChapterIndex == toChapterIndex)
        {
            return null;
        }

        _toChapterIndex = toChapterIndex;
        _isChanging = true;
        _elapse = 0;

        StartCoroutine(PlayAnimation());

        return options;
    }

    private void RefreshUI()
    {

    }

    IEnumerator PlayAnimation()
    {
        // A higher index exits to the left and enters from the right; a lower index does the
        // opposite. For example, going from 2 to 3 moves mid to left, then right to mid.
        Vector2 exitToPos = _toChapterIndex > _curChapterIndex ? leftPosition : rightPosition;
        while (_elapse < exitDuration)
        {
            // Linear movement by elapsed fraction; with an exitDuration of 0.2 and 0.1 elapsed,
            // the panel is halfway.
            _rectTrans.anchoredPosition = midPosition + (exitToPos - midPosition) * _elapse / exitDuration;

            _elapse += Time.deltaTime;
            yield return null;
        }

        Vector2 enterFormPos = _toChapterIndex > _curChapterIndex ? rightPosition : leftPosition;
        _rectTrans.anchoredPosition = enterFormPos;
		// The index is committed between the exit and the enter movement.
		_curChapterIndex = _toChapterIndex;

		_elapse = 0;
        while (_elapse < enterDuration)
        {
            _rectTrans.anchoredPosition = enterFormPos + (midPosition - enterFormPos) * _elapse / enterDuration;

            _elapse += Time.deltaTime;
            yield return null;
        }

        // Snaps exactly to midPosition, because the last frame inside the loop stays short of a
        // fraction of 1.
        _rectTrans.anchoredPosition = midPosition;
        _isChanging = false;
    }
}
