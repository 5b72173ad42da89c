/*
 * A persistent singleton MonoBehaviour that creates and initialises the game's manager components
 * on one GameObject, writes error logs to a file outside the editor, and routes the Escape key and
 * app-pause events. The first Instance access runs Initialize, which adds each manager in a fixed
 * order and mostly calls Init right after adding it. After OnDestroy, Instance returns null so
 * late callers don't recreate it. Other code uses it to pause time, toggle player invincibility
 * and trigger unloading and garbage collection.
 */
using UnityEngine;
using System.IO;
using System;
using Ixvovik;

public class GameRoot : MonoBehaviour 
{
	public static bool HasNetWork = false;
	
	public static int netStatVersion = 2;
	public static bool isDebug = false;
    public static bool Debug_NetWork = false;
	
    public static bool DebugEnterCreateName = false;    //为false时不进入创建角色界面. false only for debug.

	public static readonly string TUTORIAL_01 = "Tutorial01";
	public static readonly string TUTORIAL_02 = "Tutorial02";
	public static readonly string TUTORIAL_03 = "Tutorial03";

	public static readonly int SecondWeaponID = 114;
	public static int first_Ingame = 0;

	#region 公共函数
	static object _lock = new object();
    /// <summary>
    /// Set in OnDestroy so Instance returns null during shutdown instead of building a new
    /// GameRoot.
    /// </summary>
    static bool isQuiting = false;
	private static GameRoot _instance = null;
	public static GameRoot Instance
	{
		get {

            // Once quitting has begun, no new instance is created.
            if (isQuiting)
                return null;

            if (_instance != null)
                return _instance;

            // Double-checked locking: the null test is repeated inside the lock so only one caller
            // creates and initialises the instance.
            lock (_lock)
            {
                if (_instance == null)
                {
                    // Reuses a scene object named "GameRoot" if one exists and otherwise creates
                    // it; the component is added to it either way.
                    GameObject go = GameObject.Find("GameRoot");
                    if (go == null)
                    {
                        go = new GameObject("GameRoot");
                    }
                    _instance = go.AddComponent<GameRoot>();
                    _instance.Initialize();

                }
            }
            return _instance;
        }
	}
	#endregion

	[HideInInspector]
	public SectionManager sectionManager;
	[HideInInspector]
	public HitEffectManager hitEffectManager;
	[HideInInspector]
	public PageManager pageManager;
	[HideInInspector]
	public UserDataManager userDataManager;
	[HideInInspector]
	public DBManager dbManager;
	[HideInInspector]
	public Ixvovik.HttpManager httpManager;
	[HideInInspector]
	public HudManager hudManager;
	[HideInInspector]
	public PVEGameManager pveGameManager;
	[HideInInspector]
	public FBManager fbManager;
	[HideInInspector]
	public advertManager _adManager;
	[HideInInspector]
	public kochavaManager _koManager;
	[HideInInspector]
	public UIAudioManager uiAudioManager;
	[HideInInspector]
	public PVEGameEvents gameEvents;
	[HideInInspector]
	public TaskManager taskManager;
	[HideInInspector]
	public StorageManager storageManager;
	[HideInInspector]
	public StageManager stageManager;
	[HideInInspector]
	public UserRoleManager userRoleManager;
	[HideInInspector]
	public LoginManager loginManager;
	[HideInInspector]
	public LocalDataManager localDataManager;
	[HideInInspector]
	public StoreManager storeManager;
	[HideInInspector]
	public FriendManager friendManager;
	[HideInInspector]
	public RankManager rankManager;
	[HideInInspector]
	public ChallengeManager challengeManager;
	[HideInInspector]
	public ClientTempDataManager clientTempDataManager;
	[HideInInspector]
	public RoomManager roomManager;
	[HideInInspector]
	public NotifyMsgManager notifyMsgManager;
	[HideInInspector]
	public MailManager mailManager;
	[HideInInspector]
	public ChallengeDataManager challengeDataManager;
	[HideInInspector]
	public ChallengeBattleDataManager challengeBattleDataManager;
	[HideInInspector]
	public NotificationManager notificationManager;
	[HideInInspector]
	public PlatformUtilsManager platformManager;
	[HideInInspector]
	public SystemTaskManager systemTaskManager;
	[HideInInspector]
	public RateUtil rateUtil;
	[HideInInspector]
	public BroadcastManager broadcastManager;
	[HideInInspector]
	public DropDataManager dropDataManager;
	[HideInInspector]
	public ActivityManager activityManager;
	[HideInInspector]
	public ServerEventManager serverEventManager;
	[HideInInspector]
	public OperationViewManager operationViewManager;
	[HideInInspector]
	public AwardGetInfo awardgetinfo;
	[HideInInspector]
	public CoopManager coopManager;
	[HideInInspector]
	public GVERoomManager gveRoomManager;
	public GVEPlayerManager gvePlayerManager;

	public GVEManager gveManager;

	[HideInInspector]
	public TalkingDataUtils talkingDataUtils;
	
	public StreamWriter logWriter;
	
	public void OnAllDataPrepared()
	{
		ChallengeBattleDataManager.Instance.InitData();
		DropDataManager.Instance.InitData();
	}

	void Awake()
	{
		// Keeps the object and all managers added to it alive across scene loads.
		DontDestroyOnLoad(this);
	}

	void Start()
	{

	}

	void Initialize()
	{
		// The ImageCache prefab is instantiated only if no ImageCache is already in the scene.
		if (FindObjectOfType<ImageCache>() == null) //if no ImageCache exists
		{
			Instantiate(Resources.Load("Prefabs/ImageCache"));
		}

		// Each manager is added and then initialised in this order before the next one is added.
		// ChallengeDataManager, RateUtil, GVERoomManager, GVEPlayerManager, GVEManager and
		// TalkingDataUtils are added without an Init call here.
		sectionManager = gameObject.AddComponent<SectionManager>();
		sectionManager.Init();

		dbManager = gameObject.AddComponent<DBManager>();
        dbManager.Init();

        pageManager = gameObject.AddComponent<PageManager>();
		pageManager.Init();

		userDataManager = gameObject.AddComponent<UserDataManager>();
		userDataManager.Init();

		httpManager = gameObject.AddComponent<HttpManager>();
		httpManager.Init();

		hudManager = gameObject.AddComponent<HudManager>();
		hudManager.Init();

		pveGameManager = gameObject.AddComponent<PVEGameManager>();
		pveGameManager.Init();

		fbManager = gameObject.AddComponent<FBManager>();
		fbManager.Init();

		_adManager = gameObject.AddComponent<advertManager>();
		_adManager.Init();

		_koManager = gameObject.AddComponent<kochavaManager>();
		_koManager.Init();

		uiAudioManager = gameObject.AddComponent<UIAudioManager>();
		uiAudioManager.Init();

		gameEvents = gameObject.AddComponent<PVEGameEvents>();
		gameEvents.Init();

		taskManager = gameObject.AddComponent<TaskManager>();
		taskManager.Init();

		storageManager = gameObject.AddComponent<StorageManager>();
		storageManager.Init();

		stageManager = gameObject.AddComponent<StageManager>();
		stageManager.Init();

		userRoleManager = gameObject.AddComponent<UserRoleManager>();
		userRoleManager.Init();

		loginManager = gameObject.AddComponent<LoginManager>();
		loginManager.Init();

		localDataManager = gameObject.AddComponent<LocalDataManager>();
		localDataManager.Init();

		storeManager = gameObject.AddComponent<StoreManager>();
		storeManager.Init();

		friendManager = gameObject.AddComponent<FriendManager>();
		friendManager.Init();

		rankManager = gameObject.AddComponent<RankManager>();
		rankManager.Init();

		challengeManager = gameObject.AddComponent<ChallengeManager>();
		challengeManager.Init();


		clientTempDataManager = gameObject.AddComponent<ClientTempDataManager>();
		clientTempDataManager.Init();

		roomManager = gameObject.AddComponent<RoomManager>();
		roomManager.Init();

		notifyMsgManager = gameObject.AddComponent<NotifyMsgManager>();
		notifyMsgManager.Init();

		systemTaskManager = gameObject.AddComponent<SystemTaskManager>();
		systemTaskManager.Init();

		mailManager = gameObject.AddComponent<MailManager>();
		mailManager.Init();

		challengeDataManager = gameObject.AddComponent<ChallengeDataManager>();

		challengeBattleDataManager = gameObject.AddComponent<ChallengeBattleDataManager>();
		challengeBattleDataManager.Init();

		notificationManager = gameObject.AddComponent<NotificationManager>();
		notificationManager.Init();

		platformManager = gameObject.AddComponent<PlatformUtilsManager>();
		platformManager.Init();

		rateUtil = gameObject.AddComponent<RateUtil>();

		broadcastManager = gameObject.AddComponent<BroadcastManager>();
		broadcastManager.Init();

		dropDataManager = gameObject.AddComponent<DropDataManager>();
		dropDataManager.Init();
		
		// pve_activityManager
		activityManager = gameObject.AddComponent<ActivityManager>();
		activityManager.Init();

		serverEventManager = gameObject.AddComponent<ServerEventManager>();
		serverEventManager.Init();

		operationViewManager = gameObject.AddComponent<OperationViewManager>();
		operationViewManager.Init();

		gveRoomManager = gameObject.AddComponent<GVERoomManager>();

		gvePlayerManager = gameObject.AddComponent<GVEPlayerManager>();

		coopManager = gameObject.AddComponent<CoopManager>();
		coopManager.Init();

		gveManager = gameObject.AddComponent<GVEManager>();
		talkingDataUtils = gameObject.AddComponent<TalkingDataUtils>();

		InitLogSystem();
		// Seeds Unity's random generator from the system tick count, so the sequence differs from
		// run to run.
		UnityEngine.Random.seed = System.Environment.TickCount;
	}

	void InitLogSystem(){
		// In the editor no handler is registered and no file is opened, so logWriter stays null.
		if(Application.isEditor){
			return;
		}
		Application.logMessageReceived += HandleLog;

		//	unity_log_MM_dd_HH_mm_ss.txt
	    string logFilename = string.Format("{0:MM_dd_HH_mm_ss}",DateTime.Now);
        // The name is built from the month, day, hour, minute and second in the temporary cache
        // folder. FileMode.Append adds to a file created in the same second instead of overwriting
        // it.
        string fname = Path.Combine(Application.temporaryCachePath, string.Format("unity_log_{0}.txt", logFilename));
		FileStream fileStream = new FileStream(fname, FileMode.Append);
      	logWriter = new StreamWriter(fileStream);  
	}

	void HandleLog(string condition, string stackTrace, LogType type)
	{
        if(Application.isEditor){
            return;
        }

		// Only errors and exceptions are written, each followed by its stack trace. Flushing after
		// each one keeps the text on disk even if the app is killed.
		if(type == LogType.Error || type == LogType.Exception){
			logWriter.WriteLine(condition);
			logWriter.WriteLine(stackTrace);
            logWriter.Flush();
		}
	}
	
	void OnDestroy() {
        // Unsubscribing before closing the writer stops HandleLog from writing to a closed stream.
        isQuiting = true;
		Application.logMessageReceived -= HandleLog;
		if(logWriter != null){
			logWriter.Close();
		}
	}

	public void PauseGame()
	{
		// With a time scale of 0, Time.deltaTime becomes 0, which freezes deltaTime-driven motion.
		Time.timeScale = 0;

	}

	public void ResumeGame()
	{
		Time.timeScale = 1;
	}

	public void DisableDamageOnPlayer()
	{
		// In TeamPVE mode the local player's invincibility is left as it is.
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE){
			return;
		}
		ActorManager.Instance.LocalPlayer.SetInvincible(true, 100f);
	}

	public void EnableDamageOnPlayer()
	{
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE){
			return;
		}
		ActorManager.Instance.LocalPlayer.SetInvincible(false, 100f);
	}
	public static void SetTimeScale(float scale)
	{
		Time.timeScale = scale;
	}
	
	public static void GC()
	{
        // Unused assets are released first, then a managed collection runs.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
	
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// Escape is handled only in the scene named "UIScene"; in other scenes it does nothing
			// here.
			if (Application.loadedLevelName == "UIScene")
			{
				OnClickBack();
			}
        }

        else if (Input.GetKeyDown(KeyCode.Home))
        {
            OnClickHome();
        }
    }

    void OnClickHome()
    {
    }

    void OnClickBack()
    {
        // Back is ignored during a tutorial, under a tutorial mask, or while the wait view is
        // showing.
        if(TutorialManager.IsOnTutorial){
            return;
        }

		if(TutorialManager.UIInstance != null && TutorialManager.UIInstance.Phases != null && Booter._isUnderMask){
				return;
		}
		
		if(HudManager.Instance.WaitViewIsShow())
		{
			return;
		}
        
		if (PageManager.Instance != null && PageManager.Instance.IsInUIScene)
        {
            // The topmost popup closes first, and only one step is taken per key press.
            PopPageBase pop = PageManager.Instance.GetTopStackPopPage();
            if(pop != null){
                pop.Close();
                return;
            }
            // A null result from SendEvent means no listener handled the key. Then the page stack
            // goes back one page, or at the root page the quit confirmation is shown.
            if (EventDispatcher.SendEvent(UIEventKeyDef.UI_Click_Back_Key) == null)
			{
                if(!PageManager.Instance.IsRootPage()){
                    PageManager.Instance.Back();
                }
                else{
					PopQuitView();
                }
			}
        }
        else if (PVEUIManager.Instance != null)
        {

			// In the PVE scene no back action is taken here.
			if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE && PVEUIManager.Instance.gveBattle != null)
			{
				return;
			}
        }
    }



    void PopQuitView()
    {
        SimplePopPage.Options options = new SimplePopPage.Options();
		options.style = SimplePopPage.Style.TwoBtn;
		options.title = Localization.Instance.GetText("warn001"); 
		options.content = Localization.Instance.GetText("warn070"); 
        options.tipLBtn = Localization.Instance.GetText("button001");
        options.tipRBtn = Localization.Instance.GetText("button002");
		// Only the right button has an action, and it quits the app.
		options.actionRBtn = delegate()
		{
            Application.Quit();
		};


        HudManager.Instance.PopSimplePopView(options);
    }

	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus) {
            // Pausing during an active TeamPVE session disconnects, clears the room, shows an
            // alert, and two seconds later returns to the co-op page. Otherwise a PVE UI, if
            // present, shows its pause screen.
            if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE && GVEManager.Instance.State != GVEState.None)
            {
                NetworkManager.Instance.DisConnect();
                GVERoomManager.Instance.Clear();
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("warn089"));
                // Invoke looks up the method by its string name, so renaming BackToUI would break
                // this silently.
                Invoke("BackToUI",2f);
            }
            else if(PVEUIManager.Instance == null){
				return;
			}else{
                PVEUIManager.Instance.ShowPause();
            }
		}
	}
    void BackToUI(){
        PageManager.Instance.GoScene("UIScene","CoopPage");
    }
}
