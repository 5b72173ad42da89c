/*
 * Plays a chapter story popup: when the background reports it has gone black, it steps through the
 * configured dialogue entries and types each line out over its duration with a voice clip, while
 * optionally scrolling a map image over a fixed time. LateUpdate drives both animations from the
 * _isOnShowWords and _isMapOnScroll flags. GoNextSay moves the shared _sayIndex cursor. Passing
 * the last entry marks the story completed, saves it locally for non-Stage stories and restores
 * music volume. Close does nothing until the story has completed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ixvovik;

public class ChapterStoryPopPage : PopPageBase
{
	[Header ("----- Chapter Info -----")]
	public int chapterId = 1;
	/// <summary>
	/// Duration of the map scroll in seconds; zero or less turns scrolling off in StartScrollMap
	/// and keeps ScrollMap from dividing by it.
	/// </summary>
	public float mapScrollSecs;
	/// <summary>
	/// Height left unscrolled at the end; it is subtracted from how far the map overflows the
	/// canvas.
	/// </summary>
	public float mapScrollLeft;
	public StoryType storyType;
	/// <summary>
	/// Dialogue entries played in order; entry i is written into actorSay[i], so actorSay needs a
	/// label for every entry that is shown.
	/// </summary>
	public SayInfo[] sayInfos;

	[Header ("----- UI -----")]
	public Label enterTipChptNum;
	public Label enterTipChptName;
	public Label title;
	public Label continueTip;
	public Label actorName;
	public Label[] actorSay;
	public Image actorIcon;
	public RectTransform mapTrans;

	public Action completedAction;

    /// <summary>
    /// Loaded in RefreshData and stays null for Stage stories, which makes RefreshUI skip all
    /// chapter title text.
    /// </summary>
    private Chapter _chapterInfo;
	private bool _isNeedClick = false;
    private bool _isOnShowWords = false;
    private bool _isStoryCompleted = false;
	private bool _isMapOnScroll = false;

	/// <summary>
	/// Starts at -1 so the first GoNextSay lands on 0; it equals sayInfos.Length once the story has
	/// finished.
	/// </summary>
	private int _sayIndex = -1;
    /// <summary>
    /// Seconds since the current line began typing; ChangeActor resets it for each entry.
    /// </summary>
    private float _showWordElaps = 0;
    private float _mapScrollElaps = 0;
	private float _mapScrollDistance = 0;
	/// <summary>
	/// Map position at the start of the scroll; ScrollMap adds its offset to this rather than to
	/// the current position.
	/// </summary>
	private Vector2 _mapStartPos = Vector2.zero;
    private string _curActorSay = string.Empty;
    private Sprite _curActorIcon = null;
    private string _curActorName = string.Empty;
	private float _curDuration = 0;
	private AudioClip _curActorAudio;

	/// <summary>
	/// Fills the chapter text before anything else and lowers background music to 0.5; GoNextSay
	/// raises it back to 1.0 at the end.
	/// </summary>
	void Start()
    {
        RefreshData();
        RefreshUI();

		UIAudioManager.Instance.SetBgMusicVolume(0.5f);
    }

    /// <summary>
    /// The typing and the map scroll advance independently by this frame's time, so both can run at
    /// once.
    /// </summary>
    void LateUpdate()
    {
        if (_isOnShowWords)
        {
            _showWordElaps += Time.deltaTime;
            ShowWords();
        }

		if (_isMapOnScroll)
		{
			_mapScrollElaps += Time.deltaTime;
			ScrollMap();
		}
    }

	//1. init
	public override void Init(params object[] options)
	{
		base.Init(options);
	}

	/// <summary>
	/// Any Close call before GoNextSay has passed the last entry leaves the popup open.
	/// </summary>
	public override void Close()
	{
		if (!_isStoryCompleted)
		{
			return;
		}

		base.Close();
	}

    // 点击事件
    public void OnClickEvent(BaseEventData data)
    {
        // Taps fire the callback only when no map scroll is running, whether or not the dialogue
        // has finished.
        if (!_isMapOnScroll && completedAction != null)
        {
            completedAction();
        }
    }

	//2. cutscene
    private void StartSay() 
	{
		// With no entries GoNextSay never runs, so _isStoryCompleted stays false and Close keeps
		// returning early.
		if (sayInfos.Length > 0)
		{
			GoNextSay ();
		}
    }

    private void StartScrollMap()
    {
		// End stories leave the map where it is.
		if (storyType == StoryType.End)
		{
			return;
		}

		var canvasRect = gameObject.GetComponent<RectTransform>();
        // Scroll distance is the map's overflow minus the margin. Example: map 3000, canvas 1920,
        // mapScrollLeft 80 gives 1000.
        _mapScrollDistance = mapTrans.rect.height - canvasRect.rect.height - mapScrollLeft;

        Vector2 anchor = mapTrans.anchoredPosition;
        // Moves the map down by its full overflow (1920 - 3000 = -1080 in the example), so
        // scrolling up by 1000 ends at -80.
        anchor.y = canvasRect.rect.height - mapTrans.rect.height;
        mapTrans.anchoredPosition = anchor;
		_mapStartPos = mapTrans.anchoredPosition;

        // A map that does not overflow the canvas by more than the margin, or a duration of zero
        // or less, stays at its start position.
        if (_mapScrollDistance <= 0 || mapScrollSecs <= 0)
        {
            _isMapOnScroll = false;
        }
        else
        {
            _isMapOnScroll = true;
        }
    }

	//3. updates
    private void GoNextSay()
    {
		_sayIndex += 1;
        HideContinueTip();

		//当前演出已演完
        if (_sayIndex == sayInfos.Length)
        {
			// Setting this before the Close call below is what lets that Close get past its guard.
			_isStoryCompleted = true;

			if (storyType != StoryType.Stage)
			{
				// Stores a value of 1 for this chapter and story type; Stage stories load no
				// chapter and are not saved.
				LocalDataManager.Instance.SaveChapterStory(chapterId, storyType, 1);
			}

			UIAudioManager.Instance.StopMusic();
			UIAudioManager.Instance.SetBgMusicVolume(1.0f);

			// Start stories stay open when the dialogue ends; every other type closes here.
			if (storyType != StoryType.Start)
			{
				Close();
			}
            return;
        }

		// Copies the entry into the current-speaker fields, with the name and text passed through
		// localization.
		SayInfo sayInfo = sayInfos[_sayIndex];

        _curActorIcon = sayInfo.icon;
        _curActorName = Localization.Instance.GetText(sayInfo.name);
        _curActorSay = Localization.Instance.GetText(sayInfo.sayKey);
		_curActorAudio = sayInfo.sayClip;
		_curDuration = sayInfo.duration;

        // Typing and the voice clip begin in the same frame.
        ChangeActor();
		PlayActorSay();
    }

    private void ChangeActor()
    {
        // Shows the new speaker. Resetting the clock lets LateUpdate reveal the line from zero
        // characters.
        actorIcon.overrideSprite = _curActorIcon;
        actorName.Text = _curActorName;

        _isOnShowWords = true;
        _showWordElaps = 0;
    }

    private void ShowWords()
    {
        int v1 = _curActorSay.Length;
        // Characters to reveal, rounded to nearest: length × elapsed / duration + 0.5. Example: 20
        // characters, 4 s duration, 1.3 s elapsed gives 6.5 + 0.5 = 7. A duration of zero or less
        // shows the whole line at once.
        int v2 = sayInfos[_sayIndex].duration > 0 ? (int)((float)(_curActorSay.Length) * _showWordElaps / sayInfos[_sayIndex].duration + 0.5f) : v1;

        if (v2 >= v1)
        {
            ShowCurWordsEnd();
        }
        else
        {
            actorSay[_sayIndex].Text = _curActorSay.Substring(0, v2);
        }
    }

    /// <summary>
    /// Writes the full line and then goes straight on to the next entry, so the next line starts
    /// typing without waiting for a tap.
    /// </summary>
    private void ShowCurWordsEnd()
    {
        _isOnShowWords = false;
        actorSay[_sayIndex].Text = _curActorSay;

        ShowContinueTip();

		// After the last entry's text _sayIndex is still below Length, so this also runs once more
		// and lets GoNextSay detect the end.
		if (_sayIndex < sayInfos.Length && _sayIndex < actorSay.Length)
		{
	        GoNextSay();
		}
    }

    private void PlayActorSay()
    {
		// Plays the entry's clip on the music channel; StopMusic in GoNextSay halts it when the
		// story ends.
		UIAudioManager.Instance.PlayMusic (_curActorAudio, 1.0f,false);
    }

    private void ShowContinueTip()
    {
        continueTip.gameObject.SetActive(true);
		_isNeedClick = true;
    }

    private void HideContinueTip()
    {
        continueTip.gameObject.SetActive(false);
		_isNeedClick = false;
    }

    private void ScrollMap()
    {
        // Clamps elapsed time so the final frame lands exactly on start + distance. ScrollMapEnd
        // clears the flag, so this is the last update.
        if (_mapScrollElaps >= mapScrollSecs)
        {
            _mapScrollElaps = mapScrollSecs;
            ScrollMapEnd();
        }

        Vector2 anchor = mapTrans.anchoredPosition;
        // The offset grows linearly: at 2.5 s of a 5 s scroll over 1000 units the map sits 500
        // above its start.
        float delta = _mapScrollElaps * _mapScrollDistance / mapScrollSecs;
        anchor.y = _mapStartPos.y + delta;
        mapTrans.anchoredPosition = anchor;
    }

    private void ScrollMapEnd()
    {
        _isMapOnScroll = false;
        // Once the scroll stops, OnClickEvent starts passing taps to completedAction.
        continueTip.gameObject.SetActive(true);
    }

	//RefreshData
	private void RefreshData()
	{
		if (storyType != StoryType.Stage)
		{
			_chapterInfo = DAO<Chapter>.GetById(chapterId);
		}
    }

	//RefreshUI
	private void RefreshUI()
    {
		if (_chapterInfo != null)
		{
			// The chapter id is formatted into localized text. Start stories split number and name
			// over two labels; other types join them in the first label and put separate localized
			// text in the second.
			string content1 = string.Format(Localization.Instance.GetText("stage001"), chapterId.ToString());
			string content2 = Localization.Instance.GetText(_chapterInfo.name);

			if (storyType == StoryType.Start)
			{
				enterTipChptNum.Text = content1;
				enterTipChptName.Text = content2;
			}
			else
			{
				enterTipChptNum.Text = content1 + " " + content2;
				enterTipChptName.Text = Localization.Instance.GetText("pause009");
			}

			title.Text = content1 + " " + content2;
		}
    }

    // 背景已经黑幕
    public void OnBlackHideEvent()
    {
        // Dialogue and map scroll both begin only here, after the fade to black, not in Start.
        StartSay();
        StartScrollMap();
    }
}
