/*
 * A loading page shown while a PvP match is found and its scene loads. Start keeps the page alive
 * across scene loads and runs StartLoading, which loads the scene asynchronously and animates the
 * bar. ReadForOpen fills in the names and sets IsWaitingForReady. That lets the coroutine finish
 * the bar, call the stored callback and destroy the page.
 */
using UnityEngine;
using System.Collections;
using Ixvovik;
using UnityEngine.UI;

public class PvpFirstUI : PageBase
{
	public delegate void ReadyForOpen();

	public ProgressBar _progressBar;
	public Text _selfNameLabel;
	public Text _enemyNameLabel;

	public Text _selfNameLabel1;
	public Text _enemyNameLabel1;
	public Image _selfNameSprite;
	public Image _enemyNameSprite;
	public Image _selfNameSprite1;
	public Image _enemyNameSprite1;

	public GameObject _player1;
	public GameObject _enemy1;

	private ReadyForOpen _readyCall;

	public Image _progressBarImg;

	public static bool IsWaitingForReady = false;
	private static PvpFirstUI _instance;

	public static PvpFirstUI Instance
	{
		get{ return _instance; }
	}
		
	public string loadingSceneName;

	private bool _needTimeCount;

	void Awake()
	{
		_readyCall = null;
		IsWaitingForReady = false;
		_instance = this;
		_progressBar.SetInitProgress(0f);
		_selfNameLabel.text = UserRoleManager.Instance.GetRoleName();
		_enemyNameLabel.text = "Matching...";
	}

	public void Start()
	{
		_progressBar.SetInitProgress(0f);
		DontDestroyOnLoad(gameObject);

		if(RoomManager.Instance.CurrentRoomMode == RoomMode.RoomMode_2v2)
		{
			_player1.SetActive(true);
			_enemy1.SetActive(true);
			_selfNameLabel1.text = "Matching...";
			_enemyNameLabel1.text = "Matching...";
		}

		string loadingName = PageManager.Instance.GetLoadingSceneName();
		if (loadingName != null)
		{
			StartCoroutine(StartLoading(loadingName));
		}
	}

	public void ReadForOpen(ReadyForOpen rfo)
	{
		_selfNameLabel.text = PvpManager.SelfData.name;
		if(PvpManager.roomMode == RoomMode.RoomMode_2v2)
		{
			var it = PvpManager.GetPlayers();
			// In 2v2 the second player and both enemies come from indices 0 and 1 of the returned
			// lists.
			_selfNameLabel1.text = it[1].name;

			it = PvpManager.GetEnemys();
			_enemyNameLabel.text = it[0].name;
			_enemyNameLabel1.text = it[1].name;
		}
		else
		{
			var it = PvpManager.GetEnemy();
			if(it != null)
			{
				_enemyNameLabel.text = it.name;
			}
		}
		IsWaitingForReady = true;
		_readyCall = rfo;
	}

	IEnumerator StartLoading(string scenename)
	{
		int displayProgress = 0;
		int toProgress = 0;

		AsyncOperation op = Application.LoadLevelAsync (scenename);
		// Holding back activation lets loading pause at Unity's 0.9 progress mark until the bar
		// has caught up.
		op.allowSceneActivation = false;
		float timecounter = 0.0f;
		_progressBarImg.enabled = true;
		while (op.progress < 0.9f)
		{
			toProgress = (int)(op.progress * 100);
			// The shown value climbs one percent at a time toward the loader's value; in this loop
			// all of the steps happen within one frame.
			while (displayProgress < toProgress)
			{
				++displayProgress;
				_progressBar.SetProgress(displayProgress / 100.0f);
			}
			yield return new WaitForEndOfFrame ();
		}
		op.allowSceneActivation = true;
		PageManager._inLoadingS = false;
		toProgress = 95;
		bool goDie = false;
		// After activation the bar creeps toward 95 while it waits for ReadForOpen. The timeout
		// uses unscaled time, so 40 seconds pass even at a time scale of zero. The player is then
		// sent back to the main page.
		while (IsWaitingForReady == false)
		{
			timecounter+=Time.unscaledDeltaTime;
			if(timecounter >= 40.0f)
			{
				goDie = true;
				break;
			}
			while (displayProgress < toProgress)
			{
				++displayProgress;
				_progressBar.SetProgress(displayProgress / 100.0f);
				yield return new WaitForEndOfFrame ();
			}
			yield return new WaitForEndOfFrame ();
		}
		if(goDie == true)
		{
			HudManager.Instance.PopSimpleAlertView("ServerDown TimeOut", false);
			PageManager.Instance.GoScene("UIScene",new object[]{"GameMainPage"});
			Destroy (gameObject);
			yield break;
		}

		toProgress = 100;
		while (displayProgress < toProgress)
		{
			++displayProgress;
			_progressBar.SetProgress(displayProgress / 100.0f);
			yield return new WaitForEndOfFrame ();
		}

		if(_readyCall != null)
		{
			_readyCall ();
		}
		// The page was kept by DontDestroyOnLoad, so it is removed half a second after the
		// callback, and OnDestroy resets the static state.
		Destroy (_instance.gameObject, 0.5f);
	}

	void OnDestroy()
	{
		IsWaitingForReady = false;
		_instance = null;
		_readyCall = null;
	}


}
