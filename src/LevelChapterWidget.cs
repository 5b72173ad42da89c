/*
 * Chapter header for level selection: chapter number, name, stars won in the current chapter and
 * type, and total stars. Init takes a StageSelect and also passes it to the info and scroll
 * widgets. A chapter-changing event starts a slide: the widget moves out, swaps chapter and
 * redraws while off its middle position, broadcasts completion, then slides back in. _isChanging
 * blocks overlapping slides, and disabling mid-slide snaps the widget back to the middle. A
 * chapter-type event only redraws the star counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class LevelChapterWidget : WidgetBase
{
    public Action<int> ChangeCompleteCb;
    
    [SerializeField] private Label _chapterNumLabel;
    [SerializeField] private Label _chapterNameLabel;
    [SerializeField] private Label _curChapterStarGotLabel;
    [SerializeField] private Label _totalStarGotLabel;
    [SerializeField] private Button _leftBtn;
    [SerializeField] private Button _rightBtn;
    [SerializeField] private LevelInfoWidget _levelInfoWidget;
    [SerializeField] private LevelScrollWidget _levelScrollWidget;

    public LevelInfoWidget CurrLevelInfoWidget { get { return _levelInfoWidget; }}

    private RectTransform _rectTrans;
    /// <summary>
    /// Target of the slide in progress; it becomes current halfway through the animation.
    /// </summary>
    private int _toChapterIndex = 0;
    private int _curChapterIndex = 1;
    private ChapterType _curChapterType = ChapterType.Normal;
    private bool _isChanging = false;
    /// <summary>
    /// Single timer shared by the exit and enter phases and reset between them.
    /// </summary>
    private float _elapse = 0;
    public float enterDuration = 0.3f;
    public float exitDuration = 0.2f;

    public Vector2 leftPosition;
    public Vector2 midPosition;
    public Vector2 rightPosition;
    
    private void Awake()
    {
        _rectTrans = gameObject.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        AttachEvent();
    }

    private void OnDisable()
    {
        DetachEvent();
        // Clears the flag and restores the middle position so a later change request is not
        // refused.
        if (_isChanging)
        {
            _isChanging = false;
            _rectTrans.anchoredPosition = midPosition;
        }
    }

    private void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init(params object[] options)
    {
        StageSelect curStageSelect = (StageSelect)options[0];
        _curChapterIndex = curStageSelect.cIndex;
        _curChapterType = curStageSelect.cType;
        _levelInfoWidget.Init(curStageSelect);
        _levelScrollWidget.Init(curStageSelect);
        
        RefreshUI();
    }

    private IEnumerator PlayAnimation()
    {
        // Going to a higher chapter exits left and enters from the right, e.g. 2 to 3. Going lower
        // mirrors this.
        Vector2 exitToPos = _toChapterIndex > _curChapterIndex ? leftPosition : rightPosition;
        while (_elapse < exitDuration)
        {            
            // Linear move over exitDuration. The last frame falls just short of the end point,
            // then jumps to the entry position.
            _rectTrans.anchoredPosition = midPosition + (exitToPos - midPosition) * _elapse / exitDuration;                                  
            _elapse += Time.deltaTime;             
            yield return null; 
        }

        Vector2 enterFromPos = _toChapterIndex > _curChapterIndex ? rightPosition : leftPosition;
        _rectTrans.anchoredPosition = enterFromPos;
        // The chapter switches and redraws while the widget is off its middle position, so the new
        // content slides in.
        _curChapterIndex = _toChapterIndex;
        
        RefreshUI();
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_ChapterChangeAniCompleted, _curChapterIndex);
        
        _elapse = 0;
        while (_elapse < enterDuration)
        {            
            _rectTrans.anchoredPosition = enterFromPos + (midPosition - enterFromPos) * _elapse / enterDuration;                                  
            _elapse += Time.deltaTime;             
            yield return null; 
        }
        
        _rectTrans.anchoredPosition = midPosition;
        _isChanging = false;
    }

    private void RefreshUI()
    {
        // The chapter row is looked up by id in the "Chapter" table; its name is a localization
        // key.
        var tStage = DAO<Chapter>.GetInfoWithCondition("Chapter", "id", _curChapterIndex);
        _chapterNumLabel.Text = string.Format(Localization.Instance.GetText("stage001"), _curChapterIndex);
        _chapterNameLabel.Text = Localization.Instance.GetText(tStage.name);
        // Stars won in this chapter for the current chapter type, out of the chapter's maximum.
        _curChapterStarGotLabel.Text = StageManager.Instance.GetTotalStarGotOfChapter(_curChapterIndex, (int)_curChapterType) + "/" +
                                       StageManager.Instance.GetMaxStarOfChapter(_curChapterIndex);
        _totalStarGotLabel.Text = StageManager.Instance.GetTotalStarGot() + string.Empty;
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterChanging, OnChangeChapter);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChangeChapterType);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterChanging, OnChangeChapter);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterTypeChanged, OnChangeChapterType);
    }

    private object[] OnChangeChapter(bool hasCallback, object[] options)
    {
        int chapter = (int)options[0];
        // Requests during a slide are dropped, not queued, as are requests for the chapter already
        // shown.
        if (_isChanging || _curChapterIndex == chapter)
        {
            return null;
        }

        _toChapterIndex = chapter;
        _isChanging = true;
        // The timer is reset before starting so the exit phase begins at the middle.
        _elapse = 0;
        StartCoroutine(PlayAnimation());
        
        return null;
    }

    private object[] OnChangeChapterType(bool hasCallback, object[] options)
    {
        // Only the type is taken from the StageSelect; the chapter index stays as it is.
        StageSelect select = (StageSelect)options[0];
        _curChapterType = select.cType;
        RefreshUI();

        return null;
    }
}
