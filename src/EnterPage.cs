/*
 * Drives the entry screen from launch until the player reaches the main page or, offline, the
 * tutorial scene. It checks the store listing for a newer build, checks the game version and data
 * on the server, logs the player in, and lets them pick a server or create a character. Online,
 * Init sends the version check and a device login one after the other without waiting; the version
 * check then passes through a data update, an optional language prompt and OnCheckVersionSucc,
 * which picks auto-login, a data download or an upgrade notice. The login paths each send an
 * account login request through LoginManager once they have a token, then show the server panel or
 * character creation. The chosen server lives in _curServerId, and each tracked request id is
 * aborted when the page is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using Ixvovik;
using LitJson;
using System.Collections.Generic;


public class EnterPage : PageBase {

    [Header("----- Dialog Box -----")]
    public GameObject DialogBox;

    [Header("----- Start Animator -----")]
    public GameObject StartAnim;

    [Header("----- For Select Login Methods -----")]
    public GameObject selectLoginMethodObj;
    public Label normalBtnTip;
    public Label faceBookBtnTip;
    public Button btnGameCenter;
    public Button btnGooglePlay;

    [Header("----- For Select Server & Play -----")]
    public GameObject selectServerObj;
    public Image serverStateSign;                   // 区服状态图标
    public Label serverStateTip;                    // 区服状态文案提示
    public Label serverName;                        // 区服名
    /// <summary>
    /// Both this array and stateTips are indexed by a server's serverState, so each must have an
    /// entry for every state value the server can report.
    /// </summary>
    public Sprite[] stateIcons;                     // 区服状态图标数组
    public string[] stateTips;                      // 区服状态文案数组
    
    [Header("----- For Create A New Actor -----")]
    public GameObject createActorObj;
    public InputField nameInput;

    [Header("----- For Downloading Data -----")]
    public GameObject downloadingObj;
    public Label title;
    public Label percent;
    public Label sizeLabel;
    public Label curVersionLabel;
    public Label toVersionLabel;
    public ProgressBar downloadProgress;
    public DynamicResManager _drMng;

    /// <summary>
    /// Zero means no server has been chosen yet; GetWillShowServerInfo then falls back to the
    /// last-login or recommended server and writes its id back here, and OnServerSelected
    /// overwrites it from the server-selected event.
    /// </summary>
    [Header("----- Debug Name -----")]
    private int _curServerId;

    private string _curVer;
    private string _toVer;

    /// <summary>
    /// Ids of every request this page sends, kept so that OnDestroy can abort the ones still
    /// pending and their callbacks never touch a destroyed page.
    /// </summary>
    private List<int> _requestIds = new List<int>();
    /// <summary>
    /// Static, so the Game Center result outlives this page instance; GameCenterLogin reuses it
    /// instead of waiting again, and ShowCreateActorUI reads the player alias from it.
    /// </summary>
    private static string _gameCenterDataCash = null;
    /// <summary>
    /// Last error code from the Game Center step callback; a non-zero value makes later
    /// GameCenterLogin calls show the failure popup straight away.
    /// </summary>
    private int _gameCenterEc = 0;
    /// <summary>
    /// Set while a Facebook login is in flight so repeated taps do not open a second login;
    /// OnFBLogin clears it after any result.
    /// </summary>
    private bool _bLoginFacebook = false;

    /// <summary>
    /// The server-selected listener is registered here and removed in OnDestroy, so the two must
    /// stay paired.
    /// </summary>
    void Start() {

        AttachEvent();
        StartAnim.SetActive(false);
        StartCoroutine(this.download());
        UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Fire_BG, 0.5f, true);
    }

    public void DetectCrashReport() {
    }
    string version;

    /// <summary>
    /// Coroutine that downloads the store listing page and pulls the version number out of its HTML
    /// with a regex. If either the store or the local version fails Version.TryParse, which needs
    /// two to four dot-separated numbers (a bare "3" fails), no warning is shown.
    /// </summary>
    IEnumerator download() {
        
        WWW www = new WWW("https://play.google.com/store/apps/details?id=com.bravelio.omg");

        yield return www;

        if (Regex.IsMatch(www.text, "\"softwareVersion\"\\W*([\\d\\.]+)")) {

            // The captured number group is the store's version, compared whole with the local one:
            // a store version "1.10" is newer than "1.9", and the warning pops once.
            version = Regex.Match(www.text, "\"softwareVersion\"\\W*([\\d\\.]+)").Groups[1].Value;

            Version storeVersion;
            Version localVersion;
            if (Version.TryParse(version, out storeVersion) && Version.TryParse(LocalDataManager.Instance.GetLocalGameVersion(), out localVersion)
                && localVersion < storeVersion) {

                // The popup's callback reopens the same store page so the player can update.
                HudManager.Instance.PopUpdateVersionWarnTip(() => {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.bravelio.omg");} , Localization.Instance.GetText("warn075"));
            }
        }
    }
    /// <summary>
    /// Skips the abort when no HttpManager instance exists, so teardown order does not raise a null
    /// reference.
    /// </summary>
    protected override void OnDestroy () {
        DetachEvent();
        if (HttpManager.Instance != null) {
            HttpManager.Instance.AbortRequests(_requestIds);
        }
    }
      
    #region -----  接口函数  -----

    /// <summary>
    /// options[0] must be a boolean; a missing or non-bool first option throws on the cast.
    /// </summary>
    public override void Init (params object[] options) {

		btnGameCenter.gameObject.SetActive(false);
		btnGooglePlay.gameObject.SetActive(true);

        // True means the page is re-entered after a login, so it goes straight to server selection
        // with no version check or login.
        bool fromLogin = (bool)options[0];
        if (!fromLogin) {

            // Online start: the version check and the anonymous device login are both sent here,
            // and their replies arrive independently.
            if (GameRoot.netStatVersion == 1 && GameRoot.HasNetWork) {
                DataStore.Instance.InitPlayerTables();
                CheckGameVersionUpdate();
                AnonymousLogin();
            }
            else {
                DataStore.Instance.InitPlayerTables();
                ShowLoginUI (false); 
                ShowSelectServerUI (true);//区服选择UI
                UIAudioManager.Instance.StopBgMusic();
            }

            ShowDownloadUI (false);
            DetectCrashReport();

        } else {
            ShowLoginUI (false);
            ShowSelectServerUI (true);
			ShowDownloadUI (false);
		}
        TalkingDataUtils.OnFirstEnterPage ();
    }
    #endregion

    //显示游戏开场动画CG，播放完后直接跳至下一个页面
    void ShowCGMovie () {
        // Plays a fixed movie file full screen; the player can skip it with any input.
        Handheld.PlayFullScreenMovie ("gameStart.mp4", 
            Color.black, 
            FullScreenMovieControlMode.CancelOnInput, 
            FullScreenMovieScalingMode.AspectFill);
    }

    #region login method

    /// <summary>
    /// Switches to the in-game music, then runs the same start flow as the play button.
    /// </summary>
    public void LoginNormalClicked () {
        TalkingDataUtils.OnFirstNewRegistered ();
        UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f, true);
        NewStartPlayBtnClicked ();
        ShowLoginUI (false);
    }

    public void LoginFaceBookClicked () {       
        TalkingDataUtils.OnFirstFBRegistered ();
        FBLogin ();
        ShowLoginUI (false);
    }

    public void LoginGameCenterClicked () {        

    }

    public void LoginGooglePlayClicked () {     
        TalkingDataUtils.OnFirstGPRegistered ();
        GooglePlayLogin ();
        ShowLoginUI (false);
    }
         
    /// <summary>
    /// Logs in with the account stored in LoginManager. It stops at once, showing the no-network
    /// popup, when the device has no connection.
    /// </summary>
    void AutoLogin () {     
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			HudManager.Instance.PopNoNetPopView ();
			return;
		}

        AccountInfo ai = LoginManager.Instance.GetAccountInfo ();       
		// A Facebook account whose saved token state is not valid goes through a fresh Facebook
		// login instead of reusing the old token.
		if (ai.type == AccountType.FaceBook) {           
			FBTokenState ts = (FBTokenState)LocalDataManager.Instance.GetFaceBookTokenState ();
			if (ts != FBTokenState.valid) {                
				FBLogin ();     
				return;     
			}       
		}

		AccountType at = AccountType.None;   
        string token = null;
        string name = null;
        string extra = null;
        bool isNeedSendLogin = true;        
        // NoAccount sends nothing. Every other listed type sends its stored token with the
        // Anonymous account type, and an unknown type also sends a request with a null token and
        // type None.
        switch (ai.type) {
        case AccountType.NoAccount:
            isNeedSendLogin = false;         
            break;
        case AccountType.FaceBook:
            token = ai.token;
			at = AccountType.Anonymous;
            break;
        case AccountType.GameCenter:      
            token = ai.token;
			at = AccountType.Anonymous;
            break;
        case AccountType.GooglePlay:
            token = ai.token;
			at = AccountType.Anonymous;
            break;
        case AccountType.Anonymous:
            token = ai.token;
			at = AccountType.Anonymous;
            break;
        default:
            break;
        }
			
        // On success the server panel opens, and Game Center and Google Play accounts also notify
        // the platform layer. On failure, cancelling the retry popup logs out back to the login
        // state whatever the code, while retry reruns AutoLogin from the connection check.
        if (isNeedSendLogin) {
			int reqId = LoginManager.Instance.AccountLoginRequest (at, token, name, extra, 
				() => {
					ShowSelectServerUI (true);

                    if (ai.type == AccountType.GameCenter || ai.type == AccountType.GooglePlay) {
                        PlatformUtilsManager.Instance.OnLogin(null);
                    } 
                }, (ec, em) => {
					string msg = ConvertReqErrCodeToMsg (ec);
					HudManager.Instance.PopRetryNetErrPopView (msg, () => {
						if (ec == 1 || ec == 2) {
							BackToLogin ();
						} else {
                            // 不再有账号
							BackToLogin ();
						}
					}, (options) => {
						AutoLogin ();
					});
				});
			_requestIds.Add (reqId);
		}
    }
         
    /// <summary>
    /// Google Play sign-in needs the GET_ACCOUNTS permission. It is checked first and requested if
    /// missing, and every outcome hides the wait view shown here.
    /// </summary>
    void GooglePlayLogin () {
        HudManager.Instance.PopWaitView (null);

        if (PermissionEvents.hasSelfPermissions ("android.permission.GET_ACCOUNTS")) {
			// A failed sign-in shows the shared platform failure popup: cancel shows the login UI,
			// and retry runs this whole method again, including the permission check.
			PlatformUtilsManager.Instance.OnLogin (success => {				
				if (success) {
					OnGooglePlayLogin ();					
				} else {
                    TalkingDataUtils.OnFirstGPRegisteredFailP ();

                    PopLoginPlatformFail (Localization.Instance.GetText("warn082"), () => {
                        ShowLoginUI (true);
                    }, () => {
                        GooglePlayLogin ();
                    }); 
				}
                HudManager.Instance.HideWaitView ();
            });            
        } else {
			// A refused permission is handled the same way as a failed sign-in.
			PermissionEvents.requestPermissions ("android.permission.GET_ACCOUNTS", (bool bSuccess) => {
				if (bSuccess) {
					PlatformUtilsManager.Instance.OnLogin (success => {									
						if (success) {
							OnGooglePlayLogin ();					
						} else {
                            TalkingDataUtils.OnFirstGPRegisteredFailP ();
                            
                            PopLoginPlatformFail (Localization.Instance.GetText("warn082"), () => {
                                ShowLoginUI (true);
                            }, () => {
                                GooglePlayLogin ();
                            }); 
						}
						HudManager.Instance.HideWaitView ();
					});		
				} else {
                    TalkingDataUtils.OnFirstGPRegisteredFailP ();
                    
                    PopLoginPlatformFail (Localization.Instance.GetText("warn082"), () => {
                        ShowLoginUI (true);
                    }, () => {
                        GooglePlayLogin ();
                    }); 

					HudManager.Instance.HideWaitView ();
				}
			});
		}   
	}

    /// <summary>
    /// Sends the platform token obtained by the successful sign-in. A failed server login returns
    /// to the login UI with a message built from the error code.
    /// </summary>
    void OnGooglePlayLogin () {
        int reqId = LoginManager.Instance.AccountLoginRequest (AccountType.GooglePlay, PlatformUtilsManager.Instance.GetToken (), 
            null, null, () => {
                TalkingDataUtils.OnFirstGPRegisteredSucc ();

                ShowSelectServerUI (true);
            }, (ec, em) => {
                ShowLoginUI (true);
                TalkingDataUtils.OnFirstGPRegisteredFail ();

                HudManager.Instance.PopSimpleAlertView (ConvertReqErrCodeToMsg (ec), false);
            });
        _requestIds.Add (reqId);
    }

    /// <summary>
    /// Checks three states in order: cached success data is replayed at once, a remembered error
    /// shows the failure popup, and otherwise a callback is queued on the user info step to receive
    /// the result later.
    /// </summary>
    void GameCenterLogin () {

        if (_gameCenterDataCash != null) {
            OnGameCenterLogin (_gameCenterDataCash);
        } else if (_gameCenterEc != 0) {
            PopLoginGameCenterFail ();
        } else {
            GSUserInfo.AddPostStepCallback ((ec, data) => {
                _gameCenterEc = ec;
                Debug.Log("<<<<<<<<<" + ec);
                // Error code 0 is success. Only then is the data cached and the platform layer
                // notified.
                if (ec == 0) {
                    _gameCenterDataCash = data;
                    OnGameCenterLogin (data);
                    PlatformUtilsManager.Instance.OnLogin(null);
                } else {
                    TalkingDataUtils.OnFirstGCRegisteredFailP ();
                    PopLoginGameCenterFail ();
                }
            });
        }
    }
        
    /// <summary>
    /// The Game Center data is a JSON object. Its playerID becomes the token, its alias the name,
    /// and the whole raw string is sent as the extra field.
    /// </summary>
    void OnGameCenterLogin (string data) { 
        JsonData itemData = JsonMapper.ToObject (data);
        string token = itemData ["playerID"].ToString ();    
        string name = itemData ["alias"].ToString ();  
        int reqId = LoginManager.Instance.AccountLoginRequest (AccountType.GameCenter, token, name, data, () => {
            TalkingDataUtils.OnFirstGCRegisteredSucc ();

            ShowSelectServerUI (true);
        }, (ec, em) => {
            ShowLoginUI (true);
            TalkingDataUtils.OnFirstGCRegisteredFail ();

            HudManager.Instance.PopSimpleAlertView (ConvertReqErrCodeToMsg (ec), false);
        });
        _requestIds.Add (reqId);
    }

    /// <summary>
    /// Device login. Its reply decides between character creation and server selection.
    /// </summary>
    void AnonymousLogin () { //设备发送登录发送服务器验证
		Debug.Log ("AnonymousLogin");  //匿名登录
		// The device login sends this device's unique identifier as its token.
		int reqId = LoginManager.Instance.AccountLoginRequest (AccountType.Device, SystemInfo.deviceUniqueIdentifier, 
            null, null, ()  => {    //登录成功后的回调
			// Looks up the player for the current server id. This may still be 0 if no server has
			// been chosen, in which case the lookup uses id 0.
			PlayerInfo pi = LoginManager.Instance.GetPlayerInfoByServerId (_curServerId);     //获得当前玩家信息

            // Without a name, a missing player or a player with id 0 both lead to character
            // creation. Once a name exists, creation is shown only when the debug flag on GameRoot
            // is set.
            if(!GlobalMiscData.HasName)
            {
                if (pi == null) {           //如果获取不到玩家信息
                    //第一步：创建玩家
                    ShowCreateActorUI (true);
                } else if (pi.id == 0) {
                    //第一步：创建玩家
                    ShowCreateActorUI (true);
                } else {
                    //第二步：选择服务器
                    ShowCreateActorUI (false);
                    ShowSelectServerUI (true);  //选择服务器
                }
            }

           
            else
            {
                if (GameRoot.DebugEnterCreateName)
                {
                  
                    ShowCreateActorUI(true);
                }
                else
                {
                    ShowSelectServerUI(true);  //选择服务器
                }
            }
            TalkingDataUtils.OnFirstNewRegisteredSucc ();
        }, (ec, em) => {
            TalkingDataUtils.OnFirstNewRegisteredCancel ();

            HudManager.Instance.PopErrPopView (2, Localization.Instance.GetText ("warn037"), () => {
                // Invoke finds ReLogin by its name string, so renaming ReLogin would silently stop
                // the retry. The 0.2 second delay lets the popup close first.
                Invoke ("ReLogin", 0.2f);
            });
        });
        _requestIds.Add (reqId);
    }
    //重新登录
	void ReLogin () {
		AnonymousLogin ();
	}

    /// <summary>
    /// The wait view is hidden in the Facebook callback, and the guard flag is set right after the
    /// call is made.
    /// </summary>
    void FBLogin () {
        if (!_bLoginFacebook) {
            HudManager.Instance.PopWaitView (null);
            FBManager.Instance.Login ((state, data) => {
                OnFBLogin (state, data);
                HudManager.Instance.HideWaitView ();
            });
            _bLoginFacebook = true;
        }
    }
         
    /// <summary>
    /// On success the access token is read from the JSON reply and saved locally before any server
    /// request, so a later AutoLogin can reuse it.
    /// </summary>
    void OnFBLogin (FBManager.FBResultState state, string data) {
        if (state == FBManager.FBResultState.success) {
            
            JsonData itemData = JsonMapper.ToObject (data);
            string token = (string)itemData ["access_token"];
            LoginManager.Instance.SaveFaceBookToken (token);
            // Only network mode 1 logs in to the server with the Facebook token. In any other mode
            // the flow falls back to the normal play path.
            if (GameRoot.netStatVersion == 1) {
				// 玩家登录，有可能是第一次登录
				int reqId = LoginManager.Instance.AccountLoginRequest (AccountType.FaceBook, token, null, null, () => {
					// Marking the token valid is what lets AutoLogin skip a fresh Facebook login
					// next time.
					LocalDataManager.Instance.SaveFaceBookTokenState ((int)FBTokenState.valid);//保存face book token状态
					ShowSelectServerUI (true);

                    TalkingDataUtils.OnFirstFBRegisteredSucc ();
                }, (ec, em) => {  
					ShowLoginUI (true);

                    TalkingDataUtils.OnFirstFBRegisteredFail ();

                    HudManager.Instance.PopSimpleAlertView (ConvertReqErrCodeToMsg(ec), false);
				});
				_requestIds.Add (reqId);
			} else {
				LoginNormalClicked ();
            }
        } else if (state == FBManager.FBResultState.fail) {
            TalkingDataUtils.OnFirstFBRegisteredFailP ();

            PopLoginPlatformFail (Localization.Instance.GetText("warn069"), () => {
                ShowLoginUI (true);
            }, () => {
                FBLogin ();
            }); 
        } else if (state == FBManager.FBResultState.cancel) {
            TalkingDataUtils.OnFirstFBRegisteredFailP ();

            PopLoginPlatformFail (Localization.Instance.GetText("warn069"), () => {
                ShowLoginUI (true);
            }, () => {
                FBLogin ();
            }); 
        } 
        // Cleared after every result, so the retry button in the popup, pressed later, can start a
        // new login.
        _bLoginFacebook = false;
    }

    /// <summary>
    /// Only resets the normal button's localization key; it does not show or hide any object.
    /// Showing it also records an analytics event.
    /// </summary>
    void ShowLoginUI (bool isShow) {
        string normalBtnTipStr = "button119";
        normalBtnTip.Key = normalBtnTipStr;
        if (isShow) {
            TalkingDataUtils.OnFirstEnterPageReady ();
        }
    }

    #endregion

    #region select server

    /// <summary>
    /// 用户点击选择服务器
    /// </summary>
    public void SelectServerBtnClicked () {
        PageManager.Instance.PopPage("SelectServerPopPage");
    }

    /// <summary>
    /// 用户点击Logout
    /// </summary>
    public void BackToLoginBtnClicked () {

        // Platform accounts log out at once. Any other account type, such as a device login, first
        // gets a confirmation popup.
        AccountType type = LoginManager.Instance.GetAccountType ();
        if (type == AccountType.GameCenter || type == AccountType.FaceBook || type == AccountType.GooglePlay) {
            BackToLogin ();
        } else {
            PopLogOutWarning ();
        }
    }

    /// <summary>
    /// Only the right button has an action, and that action logs out.
    /// </summary>
    void PopLogOutWarning () {
        SimplePopPage.Options opt = new SimplePopPage.Options ();
        opt.style = SimplePopPage.Style.TwoBtn;
        opt.title = Localization.Instance.GetText ("warn001");
        opt.content = Localization.Instance.GetText ("warn066");
        opt.actionRBtn = () => {
            BackToLogin ();           
        };
        HudManager.Instance.PopSimplePopView (opt);
    }


    /// <summary>
    /// Logs out in LoginManager before swapping the panels, so the login UI never shows while an
    /// account is still held.
    /// </summary>
    private void BackToLogin () {
        LoginManager.Instance.LogOut();
        ShowSelectServerUI(false);
        ShowLoginUI(true);
    }

    /// <summary>
    /// 选择服务器面板显示控制
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    void ShowSelectServerUI (bool isShow) {
        // Only toggles the panel. Its content is filled by RefreshServerSelectUI after the version
        // check.
        selectServerObj.SetActive (isShow);
        if (isShow && GameRoot.HasNetWork) {
        }
    }

    /// <summary>
    /// Expects GetWillShowServerInfo to find a server, and that server's serverState must be a
    /// valid index into stateIcons and stateTips.
    /// </summary>
    void RefreshServerSelectUI () {
        ServerInfo si = GetWillShowServerInfo ();
        serverName.Text = si.serverName;                                       // 区服名
        serverStateSign.overrideSprite = stateIcons [si.serverState];          // 区服状态图标
        serverStateTip.Key = stateTips [si.serverState];                       // 区服状态文案提示
        serverStateTip.OriginalText.color = GetColorByServerState (si.serverState);     //< 服务器状态字体颜色
    }

    /// <summary>
    /// 通过服务器状态获得显示颜色
    /// </summary>
    /// <returns>The color by server state.</returns>
    /// <param name="state">State.</param>
    Color GetColorByServerState (int state) {
        // Maps the server state to a text colour; any value outside 0 to 3 falls back to green, so
        // state 5 shows green.
        Color c;
        switch (state) {
        case 0:
            c = Color.gray;
            break;
        case 1:
            c = Color.green;
            break;
        case 2:
            c = Color.yellow;
            break;
        case 3:
            c = Color.red;
            break;
        default:
            c = Color.green;
            break;
        }
        return c;
    }

    /// <summary>
    /// 获得选择服务器界面待显示的服务器信息
    /// </summary>
    /// <returns>The will show server I.</returns>
    ServerInfo GetWillShowServerInfo () {
        // Falls back in order: the manually chosen server, or the last-login server when none was
        // chosen, then the recommended server. For example, with _curServerId 0, no last login and
        // a recommended server with id 3, this returns that server and _curServerId becomes 3.
        ServerInfo si = null;
        if (_curServerId == 0) {
            si = LoginManager.Instance.GetLastLoginServer ();   // 如果没有手动对当前服务器赋值，优先返回上一次登录的服务器
        } else {
            si = LoginManager.Instance.GetServerInfoById (_curServerId); // 如果手动对当前服务器并赋值，则优先赋值，否则和没有手动赋值逻辑一样
        }
        if (si == null) {                                                // 如果当前返回的服务器为null，则返回推荐的服务器
            si = LoginManager.Instance.GetServerRecommended ();
        }
        // Writing the id back means later lookups, such as NewStartPlayBtnClicked, use the same
        // server that is displayed.
        if (si != null) {
            _curServerId = si.serverId;
        }
        return si;
    }

    /// <summary>
    /// 当服务器选择完成后，后台数据流程统一处理
    /// </summary>
    void LoginProcessCompleted () {
        // Challenge data is initialised first because the score achievement below reads its
        // maxScore.
        ChallengeDataManager.Instance.Init ();
        int lv = UserRoleManager.Instance.userRoleInfo.srvData.lv;
        PlatformUtilsManager.UpdateAchievement (AchievementType.ACHIEVEMENT_LEVEL, lv);
        PlatformUtilsManager.UpdateAchievement (AchievementType.ACHIEVEMENT_SCORE, ChallengeDataManager.Instance.maxScore);  
        PageManager.Instance.GoPage("GameMainPage");//跳转游戏主界面
        EventDispatcher.SendEvent (UIEventKeyDef.UI_Login_Finish);
        LoginManager.Instance.DownloadLoadingBgs ();

        // Any stored GVE stage row for this player sets a per-player preference flag, keyed by the
        // player id appended to "GVE".
        var list = DataStore.Instance.Query ("select * from player_gve_stage where player_id=?", UserRoleManager.Instance.userRoleInfo.srvData.id);
        if (list.Count > 0) {
            PlayerPrefs.SetInt("GVE" + UserRoleManager.Instance.userRoleInfo.srvData.id, 1); // 1:表示已进入过GVE战局 不再有投降按钮
        }     
    }
    #endregion

    #region create actor

    /// <summary>
    /// Online, an existing player on the current server is selected and the start animation is
    /// shown; a missing player gets an alert and the creation panel. Offline, a create is sent
    /// directly. Both calls pass the fixed name "test".
    /// </summary>
    void NewStartPlayBtnClicked () {      
		PlayerInfo pi = LoginManager.Instance.GetPlayerInfoByServerId (_curServerId);

		if (GameRoot.HasNetWork && GameRoot.netStatVersion == 1) {
            StartAnim.SetActive(true);
            
			if (pi != null) {
				OnNewPlayerSelected (_curServerId, "test", "select");
			} else {
				HudManager.Instance.PopSimpleAlertView ("Not Found Player", false);
				ShowCreateActorUI (true);
			}
		} else {
			OnNewPlayerSelected (_curServerId, "test", "create");
		}
    }

    /// <summary>
    /// 创建或选择一个新角色
    /// </summary>
    /// <param name="serverId">Server identifier.</param>
    /// <param name="name">Name.</param>
    /// <param name="type">Type.</param>
	void OnNewPlayerSelected (int serverId, string name, string type, Action succ = null) {                		

		// Only network mode 1 with a connection sends the select or create request. Otherwise the
		// local data store and user data are set up and the flow completes without a server.
		if (GameRoot.HasNetWork && GameRoot.netStatVersion == 1) {
			
			LoginManager.Instance.PlayerSelectRequest (serverId, name, type, () => {

                // On success, broadcast updates are unlocked and the friend manager gets an empty
                // JSON object. The optional succ callback runs before completion, so it happens
                // before the page changes.
                BroadcastManager.Instance.UnLockAutoUpdate();

                JsonData data = new JsonData();

				FriendManager.Instance.OnGetListSucc (data);

                if (succ != null) {
                    succ ();
                }

				NewLoginProcessCompleted ();				

			}, (errCode, req) => {

                // Error 101 shows a tip and reopens the creation panel so another name can be
                // entered. Any other error offers quit or retry, and retry reruns
                // NewStartPlayBtnClicked rather than resending this exact request.
                if (errCode == 101) {                   
                    HudManager.Instance.PopTipPopView (Localization.Instance.GetText ("warn034"), null);
                    ShowCreateActorUI (true);
                } else {
                    string errMsg = ConvertReqErrCodeToMsg (errCode);
                    HudManager.Instance.PopRetryNetErrPopView (errMsg, () => {
                        Application.Quit ();

                    }, options => {
                        NewStartPlayBtnClicked ();
                    });
                }			
			});

		} else {

			DataStore.Instance.Ready ();
			UserDataManager.Instance.InitAllUserData (null);
			JsonData data = new JsonData ();
			FriendManager.Instance.OnGetListSucc (data);
			NewLoginProcessCompleted ();
		}
	}

    /// <summary>
    /// Reports the level and score achievements and a registration event with the player id and
    /// name, then branches on the connection.
    /// </summary>
    void NewLoginProcessCompleted () {
        ChallengeDataManager.Instance.Init ();
        int lv = UserRoleManager.Instance.userRoleInfo.srvData.lv;
        PlatformUtilsManager.UpdateAchievement (AchievementType.ACHIEVEMENT_LEVEL, lv);
        PlatformUtilsManager.UpdateAchievement (AchievementType.ACHIEVEMENT_SCORE, ChallengeDataManager.Instance.maxScore);

        kochavaManager.Instance.KochavaUseRegistrationComplete(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), 
            UserRoleManager.Instance.userRoleInfo.srvData.name, "EnterGameOnNet");

        // Offline, the player's team and every slot are cleared, the tutorial phase and sub-level
        // are set, three preference flags are written, and the tutorial scene is loaded.
        if (!GameRoot.HasNetWork) {
            
            Dictionary<string, string> requestParams = new Dictionary<string, string> ();      
            UpdatePtimeService.Instance.upTime (requestParams, null);

            StorageManagerSingle.Instance.DeletePlayerTeam();	//清除玩家编队信息，教学关从零开始
            for (int i = 0; i < UserRoleManager.Instance.userRoleInfo.srvData.slots.Length; i++) {
                UserRoleManager.Instance.userRoleInfo.srvData.slots [i] = 0;
            }

            GlobalMiscData.TutorialPhase = TutorialPhase.Gun_Usage;
            SectionManager.Instance.SetSubLevelId (1020);
            PlayerPrefs.SetString("com.zenvazo_5","1"); 
            PlayerPrefs.SetString("com.zenvazo_6","1"); 
            PlayerPrefs.SetString("com.zenvazo_7","1"); 
            PageManager.Instance.GoScene (GameRoot.TUTORIAL_02);
            UIAudioManager.Instance.StopBgMusic();

        } else if (GameRoot.HasNetWork) {

            // Online, this does the same as LoginProcessCompleted after its achievement updates:
            // go to the main page, raise the login-finished event, download loading backgrounds
            // and set the GVE flag.
            PageManager.Instance.GoPage("GameMainPage");//跳转游戏主界面
            EventDispatcher.SendEvent (UIEventKeyDef.UI_Login_Finish);
            LoginManager.Instance.DownloadLoadingBgs ();

            var list = DataStore.Instance.Query ("select * from player_gve_stage where player_id=?", UserRoleManager.Instance.userRoleInfo.srvData.id);
            if (list.Count > 0) {
                PlayerPrefs.SetInt("GVE" + UserRoleManager.Instance.userRoleInfo.srvData.id, 1); // 1:表示已进入过GVE战局 不再有投降按钮
            }
        }
    }

    /// <summary>
    /// Leaves creation without creating anything and returns to the server panel.
    /// </summary>
    public void CancleBtnClicked () {
        ShowCreateActorUI (false);
        ShowSelectServerUI (true);
    }

    /// <summary>
    /// Builds a name from two localization keys. The first is "Man" or "Women" plus a number from 1
    /// to 499, with one zero added below 10; for example 7 gives "Man07" and 123 gives "Women123".
    /// The second is "nickname" plus a number from 1 to 210.
    /// </summary>
    public void RandomName () {
        
        int _sName = UnityEngine.Random.Range (1, 500);
        int ransex = UnityEngine.Random.Range (0, 2);
        string s1 = string.Empty;
        if (ransex == 0) {
            s1 = "Man";
        } else {
            s1 = "Women";
        }
        
        if (_sName < 10) {
            s1 += "0";
        }
        nameInput.text = Localization.Instance.GetText (s1 + _sName.ToString ()) 
            + " " + Localization.Instance.GetText ("nickname" + UnityEngine.Random.Range (1, 211).ToString ());
    }

    /// <summary>
    /// The typed text is sent untrimmed; only the validity check trims it. HasName is set as soon
    /// as the request is sent, before the server replies.
    /// </summary>
    public void OKBtnClicked () {
        if (!IsActorNameValid ()) {
            return;
        }
        ShowCreateActorUI (false);
		OnNewPlayerSelected (_curServerId, nameInput.text, "create", () => {
            TalkingDataUtils.Tutorial_register ();
        });

		GlobalMiscData.HasName = true;
    }

    /// <summary>
    /// 创建角色面板显示控制
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    void ShowCreateActorUI (bool isShow) {
        // When shown, the name field is prefilled from the platform account: the Facebook name
        // (empty if null), the cached Game Center alias, or the Google Play user name. Other
        // account types keep whatever text is already there.
        createActorObj.SetActive (isShow);
        if (isShow) {
            AccountType type = LoginManager.Instance.GetAccountType ();          
            if (type == AccountType.FaceBook) {              
                // 使用Facebook名字初始化
                string name = FBManager.Instance.GetFaceBookName ();
                nameInput.text = name == null ? string.Empty : name;               
            } else if (type == AccountType.GameCenter) {
                if (_gameCenterDataCash != null) {
                    JsonData itemData = JsonMapper.ToObject (_gameCenterDataCash);             
                    string name = itemData ["alias"].ToString ();
                    nameInput.text = name;
                }
            } else if (type == AccountType.GooglePlay) {
                nameInput.text = PlatformUtilsManager.Instance.GetUserName ();
            }
        }
    }

    /// <summary>
    /// Rejects empty or whitespace-only names, and names longer than 30 characters after trimming;
    /// "  abc  " passes as length 3. The limit is passed into the localized message's format
    /// string.
    /// </summary>
    bool IsActorNameValid () {
        int maxParam = 30;
        
        if (nameInput.text == null || nameInput.text.Trim () == string.Empty) {

            HudManager.Instance.PopTipPopView (Localization.Instance.GetText ("warn036"), null);
            return false;
        }
        if (nameInput.text.Trim ().Length > maxParam) {
            HudManager.Instance.PopTipPopView (string.Format (Localization.Instance.GetText ("warn035"), maxParam), null);
            return false;
        }
        return true;
    }
    #endregion

    #region check local data and download newest data

    /// <summary>
    /// Called by the resource manager once the database update finishes. It hides the download
    /// panel and settles the language before the version result is acted on.
    /// </summary>
    void OnDBUpdateOK () {
        downloadingObj.SetActive (false);

        // 如果能够获得系统语言则弹出对话框提示玩家是否切换语言
        Localization.Instance.ScanLocalLanguageFiles ();
        if (Localization.Instance.ShouldPromptSwithLanguage ()) {            
            string sysLang = Application.systemLanguage.ToString ();
            SimplePopPage.Options opt = new SimplePopPage.Options ();
            opt.style = SimplePopPage.Style.TwoBtn;
            opt.title = "Notice";
            opt.content = string.Format ("Hero Forces supports your system language '{0}'  now, would you like to switch?", sysLang);
            // The left button keeps the current language and the right switches to the system
            // language. Both continue to OnCheckVersionSucc, and the right one then refreshes page
            // labels for the new language.
            opt.actionLBtn = () => {                
                Localization.Instance.SwitchLanguage (Localization.Instance.CurLanguage);
                OnCheckVersionSucc ();
            };
            opt.tipLBtn = "NO";
            opt.actionRBtn = () => {
                Localization.Instance.SwitchLanguage (Localization.SystemLanguage2Simple (sysLang));
                OnCheckVersionSucc ();                
				PageManager.Instance.ChangeLanguageRefreshLabel ();
            };
            opt.tipRBtn = "YES";
            HudManager.Instance.PopSimplePopView (opt);
        } else {            
            // No prompt needed: the saved language is loaded from file before continuing.
            Localization.Instance.LoadLanguageFromFile ();
            OnCheckVersionSucc ();
        }
    }
         
    /// <summary>
    /// On success the server panel is filled, then the reply JSON is handed to the resource
    /// manager, which calls OnDBUpdateOK when done. On failure the player can quit or resend this
    /// request.
    /// </summary>
    void CheckGameVersionUpdate () {
        int reqId = LoginManager.Instance.GameVersionInfoRequest (jdata => {
            // 检查游戏版本更新成功
            RefreshServerSelectUI ();
            _drMng.BeginUpdateDB (jdata, OnDBUpdateOK);
        }, (errCode, errMsg) => {
            // 检查游戏版本更新失败
            string msg = ConvertReqErrCodeToMsg (errCode);
            HudManager.Instance.PopRetryNetErrPopView (msg, () => {
                Application.Quit ();
            }, callbackParams => {
                CheckGameVersionUpdate ();
            });
        });
        _requestIds.Add (reqId);
    }
         
    /// <summary>
    /// Acts on the update type stored by the version reply. No update needed goes straight to
    /// AutoLogin, a data update may warn first on mobile data, and the two upgrade types show
    /// notices. An unknown type does nothing and the flow stops here.
    /// </summary>
    void OnCheckVersionSucc () {
        GameUpdateType gut = LoginManager.Instance.GetGameUpdateType ();
        string gum = LoginManager.Instance.GetGameUpdateMsg ();
        switch (gut) {
        case GameUpdateType.DontNeedUpdate:
            AutoLogin ();
            break;

        case GameUpdateType.UpdateData:
            // Only a carrier data connection gets the warning; Wi-Fi and other states start at
            // once.
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
                PopNotWifiWarning ();            
            } else {
                StartUpdateData ();
            }
            break;

        case GameUpdateType.NormalUpgrade:
            PopNormalUpdateVersionNotice (gum);
            break;

        case GameUpdateType.ForceUpgrade:
            PopForceUpdateVersionNotice (gum);
            break;

        default:
            break;
        }
    }

    /// <summary>
    /// Resets the labels and bar. When the bar reports full, the page moves to the main page.
    /// </summary>
    void StartUpdateData () {
        downloadingObj.SetActive (true);
        percent.Text = string.Empty;
        sizeLabel.Text = string.Empty;
        downloadProgress.SetInitProgress (0f);
        downloadProgress.IsNeedAnimation = true;
        downloadProgress.Full = () => {
            PageManager.Instance.GoPage("GameMainPage");
        };
        StartCoroutine (DebugProgress ());
    }

    /// <summary>
    /// Advances progress by frame time over about five seconds until it reaches 1. The size label
    /// shows progress times 100 out of 100M, so 0.5 displays "50.00M / 100M".
    /// </summary>
    IEnumerator DebugProgress () {
        float progress = 0;
        while (progress < 1f) {
            progress += Time.deltaTime / 5f;
            progress = Mathf.Min (progress, 1f);
            downloadProgress.SetProgress (progress);
            percent.Text = string.Format ("{0} {1:p0}", Localization.Instance.GetText ("register001"), progress);
            sizeLabel.Text = string.Format ("{0:f2}M / {1}M", progress * 100, 100);                                            //< 更新界面文件大小信息
            yield return null;
        }
    }

    void ShowDownloadUI (bool isShow) {
        downloadingObj.SetActive (isShow);
    }
    #endregion

    #region UI display

    /// <summary>
    /// The left button quits the application and the right starts the data update anyway.
    /// </summary>
    void PopNotWifiWarning () {
        SimplePopPage.Options opt = new SimplePopPage.Options ();
        opt.style = SimplePopPage.Style.TwoBtn;
        opt.title = Localization.Instance.GetText ("warn001");
        opt.content = Localization.Instance.GetText ("warn032");
        opt.tipLBtn = Localization.Instance.GetText ("button001");
        opt.tipRBtn = Localization.Instance.GetText ("button002");
        opt.actionLBtn = () => {
            Application.Quit ();
        };
        opt.actionRBtn = () => {
            StartUpdateData ();
        };
        HudManager.Instance.PopSimplePopView (opt);
    }

    /// <summary>
    /// A forced upgrade offers no way to continue: one button quits, the other opens the update
    /// URL. The Android back key is ignored so the popup cannot be dismissed.
    /// </summary>
    void PopForceUpdateVersionNotice (string updateDesc) {
        SimplePopPage.Options opt = new SimplePopPage.Options ();
        opt.style = SimplePopPage.Style.TwoBtn;
        opt.title = Localization.Instance.GetText ("warn031");
        opt.content = updateDesc;
        opt.ignorAndroidBack = true;
        opt.tipLBtn = Localization.Instance.GetText ("button080");
        opt.tipRBtn = Localization.Instance.GetText ("button079"); 
        opt.actionLBtn = () => {
            Application.Quit ();
        };
        opt.actionRBtn = () => {
            Application.OpenURL (LoginManager.Instance.GetGameUpdateUrl ());
        };
        HudManager.Instance.PopSimplePopView (opt);
    }

    /// <summary>
    /// Same as the forced notice, except the left button continues to AutoLogin without upgrading.
    /// </summary>
    void PopNormalUpdateVersionNotice (string updateDesc) {
        SimplePopPage.Options opt = new SimplePopPage.Options ();
        opt.style = SimplePopPage.Style.TwoBtn;
        opt.title = Localization.Instance.GetText ("warn031");
        opt.content = updateDesc;
        opt.ignorAndroidBack = true;
        opt.tipLBtn = Localization.Instance.GetText ("button078");
        opt.tipRBtn = Localization.Instance.GetText ("button079");
        opt.actionLBtn = () => {
            AutoLogin ();
        };
        opt.actionRBtn = () => {
            Application.OpenURL (LoginManager.Instance.GetGameUpdateUrl ());
        };
        HudManager.Instance.PopSimplePopView (opt);
    }

    /// <summary>
    /// Shared by the Facebook and Google Play failures. The left button runs cancelCall and the
    /// right runs retryCall, and the back key is ignored so one of them must be chosen.
    /// </summary>
    void PopLoginPlatformFail (string content, Action cancelCall, Action retryCall) {
        SimplePopPage.Options opt = new SimplePopPage.Options ();
        opt.style = SimplePopPage.Style.TwoBtn;
        opt.title = Localization.Instance.GetText ("warn001");
        opt.content = content;
        opt.ignorAndroidBack = true;
        opt.tipLBtn = Localization.Instance.GetText ("button001");
        opt.tipRBtn = Localization.Instance.GetText ("button089");
        opt.actionLBtn = cancelCall;
        opt.actionRBtn = retryCall;       
        HudManager.Instance.PopSimplePopView (opt);
    }

    /// <summary>
    /// The left button returns to the login UI. The right one opens the "gamecenter:" URL scheme
    /// and then quits the application.
    /// </summary>
    void PopLoginGameCenterFail () {
        SimplePopPage.Options opt = new SimplePopPage.Options ();
        opt.style = SimplePopPage.Style.TwoBtn;
        opt.title = Localization.Instance.GetText ("warn001");
        opt.content = Localization.Instance.GetText ("warn085");
        opt.ignorAndroidBack = true;
        opt.tipLBtn = Localization.Instance.GetText ("button001");
        opt.tipRBtn = Localization.Instance.GetText ("button159");
        opt.actionLBtn = () => {
            ShowLoginUI (true);           
        };
        opt.actionRBtn = () => {
            Application.OpenURL ("gamecenter:");
            Application.Quit ();


        };
        HudManager.Instance.PopSimplePopView (opt);
    }
    #endregion

    #region Events attach/detach

    void AttachEvent () {
        EventDispatcher.RegEvent (UIEventKeyDef.UI_EP_ServerSelected, OnServerSelected);
    }

    void DetachEvent () {
        EventDispatcher.UnRegEvent (UIEventKeyDef.UI_EP_ServerSelected, OnServerSelected);
    }

    /// <summary>
    /// options[0] must be an int server id. It only updates _curServerId and returns null; nothing
    /// is refreshed here.
    /// </summary>
    object[] OnServerSelected (bool hasCallback, object[] options) {
        _curServerId = (int)options [0];
        return null;
    }
    #endregion

    #region Tool Function

    /// <summary>
    /// Negative codes and 500 become a generic localized message with the code appended, so -1
    /// gives that text followed by "(-1)". Any other code is used as its own localization key, so
    /// 101 looks up the key "101".
    /// </summary>
    string ConvertReqErrCodeToMsg (int ec) {
        string msg = string.Empty;
        if (ec < 0 || ec == 500) { // 访问服务器时产生的异常归类为网络问题，如 errCode小于0则为客户端网络异常   ；500 服务器网络异常
            msg = string.Format ("{0}({1})", Localization.Instance.GetText ("warn074"), ec);
        } else {
            msg = Localization.Instance.GetText (string.Empty + ec);
        }
        return msg;        
    }
    #endregion
}
