/*
 * Shows the chapter header, with its number, name and star counts, and slides it out and back in
 * when UI_Chapter_Change asks for another chapter. OnChangeLevel starts the PlayAnimation
 * coroutine, which swaps the chapter at the halfway point and broadcasts
 * UI_OSSLP_ChapterChangeAniCompleted with the new index. _isChanging blocks a second change until
 * the slide ends.
 */
using Ixvovik;
using UnityEngine;
using System.Collections;

public class SurvivalModePageWidget : WidgetBase
{
    [SerializeField]
    private Label _chapterNumLabel;
    [SerializeField]
    private Label _chapterNameLabel;
    [SerializeField]
    private Label _curChapterStarGotLabel;
    [SerializeField]
    private Label _totalStarGotLabel;

    [SerializeField]
    private UnityEngine.UI.Button _leftBtn;
    [SerializeField]
    private UnityEngine.UI.Button _rightBtn;

    [SerializeField]
    private LevelInfoWidget _levelInfoWidget;


    [SerializeField]
    private LevelSrollRect _levelSrollRect;

    public System.Action<int> ChangeCompleteCb;


    private RectTransform _rectTrans;

    private int _curChapterIndex = 1;
    private ChapterType _curChapterType = ChapterType.Normal;
    public Vector2 leftPosition;
    public Vector2 midPosition;
    public Vector2 rightPosition;
    private int _toChapterIndex;
    private bool _isChanging = false;
    public float enterDuration = 0.3f;
    public float exitDuration = 0.2f;
    private float _elapse;

    private void Awake()
    {
        _rectTrans = gameObject.GetComponent<RectTransform>();
    }

    public override void Init(params object[] options)
    {
        StageSelect sel = (StageSelect)options[0];
        _curChapterIndex = sel.cIndex;
        _curChapterType = sel.cType;
        _levelSrollRect.Init(sel);
        RefreshUI();
    }

    void OnEnable()
    {
        AttachEvent();
    }

    void OnDisable()
    {
        DetachEvent();
        // Disabling the object stops its coroutines, so a pending change is completed at once: the
        // new chapter is applied and announced, and the header is recentred.
        if (_isChanging)
        {
            if (_curChapterIndex != _toChapterIndex)
            {
                _curChapterIndex = _toChapterIndex;
                RefreshUI();
                EventDispatcher.SendEvent(UIEventKeyDef.UI_OSSLP_ChapterChangeAniCompleted, _curChapterIndex);
            }
            _rectTrans.anchoredPosition = midPosition;
            _isChanging = false;
        }
    }

    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_Chapter_Change, OnChangeLevel);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Chapter_Change, OnChangeLevel);
    }

    object[] OnChangeLevel(bool hasCall, object[] options)
    {
        int changeTo = (int)options[0];
        Debug.Log("FromChapter:" + _curChapterIndex + " ToChapter:" + changeTo);
        // Requests that arrive mid-slide or name the chapter already shown are dropped.
        if (_isChanging || _curChapterIndex == changeTo)
        {
            return null;
        }
        _toChapterIndex = changeTo;
        _isChanging = true;
        _elapse = 0.0f;
        StartCoroutine(PlayAnimation());

        return null;
    }

    void RefreshUI()
    {
        Chapter chapter = DAO<Chapter>.GetInfoWithCondition("Chapter", "id", _curChapterIndex);
        _chapterNumLabel.Text = string.Format(Localization.Instance.GetText("stage001"), _curChapterIndex);
        _chapterNameLabel.Text = Localization.Instance.GetText(chapter.name);
        // Reads as stars got in this chapter and difficulty over the chapter maximum, for example
        // 5/9.
        _curChapterStarGotLabel.Text = StageManager.Instance.GetTotalStarGotOfChapter(_curChapterIndex, (int)_curChapterType) + "/"
            + StageManager.Instance.GetMaxStarOfChapter(_curChapterIndex);
        _totalStarGotLabel.Text = StageManager.Instance.GetTotalStarGot() + string.Empty;
    }
    IEnumerator PlayAnimation()
    {
        // Moving to a higher chapter slides out to leftPosition and back in from rightPosition; a
        // lower one does the opposite. Each phase lerps by _elapse over its duration, so 0.1 s
        // into a 0.2 s exit the header is halfway out.
        Vector2 exitToPos = _toChapterIndex > _curChapterIndex ? leftPosition : rightPosition;
        while (_elapse < exitDuration)
        {
            _rectTrans.anchoredPosition = midPosition + (exitToPos - midPosition) * _elapse / exitDuration;
            _elapse += Time.deltaTime;
            yield return null;
        }
        Vector2 enterFormPos = _toChapterIndex > _curChapterIndex ? rightPosition : leftPosition;
        // The chapter is swapped and announced while the header is off to the side, then _elapse
        // restarts for the enter phase.
        _rectTrans.anchoredPosition = enterFormPos;
        _curChapterIndex = _toChapterIndex;
        RefreshUI();
        EventDispatcher.SendEvent(UIEventKeyDef.UI_OSSLP_ChapterChangeAniCompleted, _curChapterIndex);
        _elapse = 0.0f;
        while (_elapse < enterDuration)
        {
            _rectTrans.anchoredPosition = enterFormPos + (midPosition - enterFormPos) * _elapse / enterDuration;
            _elapse += Time.deltaTime;
            yield return null;
        }
        // The loops end as soon as _elapse passes the duration, so the final position is set
        // explicitly.
        _rectTrans.anchoredPosition = midPosition;
        _isChanging = false;
    }

    object[] OnChangeChapterType(bool hasCallback, object[] options)
    {
        StageSelect sel = (StageSelect)options[0];
        // Updates only the difficulty used for the star count; the chapter index is left as it is.
        _curChapterType = sel.cType;
        RefreshUI();

        return null;
    }

   
}
