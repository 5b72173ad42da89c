/*
 * Wraps the Facebook SDK for initialisation, login, name lookup, link sharing and binding the
 * Facebook account to the game account. The bind flow runs in this order: FBBind calls Login,
 * which keeps one callback and requests read permissions. handleResult then fetches the display
 * name through the Graph API and reports back through OnCallback. OnFBLogin pulls the access token
 * out of the raw result, and BindFacebook asks LoginManager to bind, reporting 0, 1 or 2 to the
 * caller. A server event marking the Facebook token invalid updates the stored token state, which
 * a successful bind resets to 0.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using LitJson;

/// <summary>
/// FBManagerclass. 
/// </summary>
public class FBManager : MonoBehaviour{

	#region fb resource define
	/// <summary>
	/// Outcome handed to the login callback; OnFBLogin turns fail into code 1 and cancel into code
	/// 2 for the bind caller.
	/// </summary>
	public enum FBResultState
	{
		success,
		fail,
		cancel,
	}
	#endregion

	#region 变量
	/// <summary>
	/// Written only by the share callbacks: true after a share with no error, no cancel and no
	/// PostId, false after an error or cancel, unchanged when a PostId comes back.
	/// </summary>
	private bool isFBshare = false;
	private string _facebookName;
	/// <summary>
	/// Holds a single pending login callback; each Login call overwrites it, so an earlier caller
	/// whose login has not finished is never called back.
	/// </summary>
	private Action<FBResultState, string> _loginCallback;
	private List<FBFriendInfo> _fbFriendInfoList;
	private bool _isBindFB;
	private Action<List<FBFriendInfo>> _friendListCallback;
	private Action<bool> _fbInviteFriendCallback;
	/// <summary>
	/// Guard so FBBind starts only one login at a time; OnFBLogin clears it once the result has
	/// been handled.
	/// </summary>
	private bool _bLoginFacebook = false;
	#endregion
	public static FBManager Instance 
	{ 
		// Resolves through GameRoot rather than a static of its own, so it is null until
		// GameRoot.Instance exists.
		get { return (GameRoot.Instance != null) ? GameRoot.Instance.fbManager : null; }
	}

	#region 属性
	public bool IsBindFB
	{
		get { return _isBindFB; }
	}
	#endregion
	private void Awake()
	{
		// The same key is unregistered in OnDestroy, so the handler never outlives this component.
		EventDispatcher.RegEvent(ServerEventManager.KeyPrefix + "user.invalid.fb", OnFBTokenStateEvent);
	}

	private void OnDestroy()
	{
		EventDispatcher.UnRegEvent(ServerEventManager.KeyPrefix + "user.invalid.fb", OnFBTokenStateEvent);
	}

	private object[] OnFBTokenStateEvent(bool hasCallback, params object[] options)
	{
		Debug.Log("state >>>>>>" + LocalDataManager.Instance.GetFaceBookTokenState());
		// A stored state of 2 is left as it is; any other value becomes 1. BindFacebook writes 0
		// after a successful bind.
		if (LocalDataManager.Instance.GetFaceBookTokenState() != 2)
		{
			LocalDataManager.Instance.SaveFaceBookTokenState(1);
		}
		return null;
	}

	#region fb init
	public void Init()
	{
		// Login and share calls rely on the SDK having finished FB.Init.
		FB.Init(this.OnInitComplete, this.OnHideUnity);
	}

	//设置是否完成bind状态
	public void SetBindState(bool isBind)
	{
		_isBindFB = isBind;
	}

	private void OnInitComplete()
	{
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}
	#endregion

	#region FB Login
	public void Login(Action<FBResultState, string> callback)
	{
		LogOut();
		_loginCallback = null;
		// Replaces the previous callback before the new login request is sent.
		_loginCallback = callback;
		// The SDK reports the login outcome to handleResult.
		FB.LogInWithReadPermissions (new List<string>() { "public_profile", "email", "user_friends" }, this.handleResult);
	}
	#endregion

	#region FB_Share
	public void FBShare()
	{
		// Shares fixed store-page content; ShareCallback only logs the result and updates
		// isFBshare.
		FB.ShareLink(
			new Uri("https://play.google.com/store/apps/details?id=com.example.game"),
			"IxvoVik - Zombie Hunter",
			"Experience one of the most thrilling FPS game of the zombie saga is here!",
			new Uri("https://images.example/share.jpg"),
			ShareCallback
		);
	}
	public void FBShareGems()
	{
		FB.ShareLink(
			new Uri("https://play.google.com/store/apps/details?id=com.example.game"),
			"IxvoVik - Zombie Hunter",
			"Experience one of the most thrilling FPS game of the zombie saga is here!",
			new Uri("https://images.example/share.jpg"),
			ShareCallbackGems
		);
	}
	/// <summary>
	/// Same checks as ShareCallback, but a plain success also grants a reward. It adds 30 diamonds
	/// through CustomAdd; that callback then records module status type 20, shows a tip, raises
	/// FacebookUIResfresh and sends a tracking event. isFBshare is set true straight away, before
	/// those server calls return.
	/// </summary>
	private void ShareCallbackGems(IShareResult result)
	{
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: " + result.Error);
			isFBshare = false;
		}
		else if (!string.IsNullOrEmpty(result.PostId))
		{
			Debug.Log (result.PostId);
		}
		else
		{
			var data = new Dictionary<string, string> ();
			data.Add("playerId",""+UserRoleManager.Instance.userRoleInfo.srvData.id);
			data.Add("Money","30");
			data.Add("MoneyType","diamond");
			CustomAddG.Instance.CustomAdd (data, delegate(JsonData Callbackdata)
				{
					Dictionary<string, string> da = new Dictionary<string, string>();
					da.Add("playerID",""+UserRoleManager.Instance.userRoleInfo.srvData.id);
					da.Add("type",""+20); //FB button
					da.Add("int1",""+1); // free time 
					PlayerMouduleStatusService.Instance.CustomPlayerModuleStatus(da,delegate(JsonData CallbackGemsAdddata) 
						{
							HudManager.Instance.PopTipPopView(Ixvovik.Localization.Instance.GetText("warn080"));
							EventDispatcher.SendEvent("FacebookUIResfresh");
						});
					kochavaManager.Instance.KochavaUseView(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(),"1","ads","freeADS");
				});
			isFBshare = true;
		}
	}
	private void ShareCallback(IShareResult result)
	{
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: " + result.Error);
			isFBshare = false;
		}
		else if (!string.IsNullOrEmpty(result.PostId))
		{
			Debug.Log (result.PostId);
		}
		else
		{
			Debug.Log("ShareLink success!");
			isFBshare = true;
		}
	}
	/// <summary>
	/// Returns the last share outcome without resetting it, so it stays true until a later share
	/// errors or is cancelled.
	/// </summary>
	public bool IsShareSuc()
	{
		return isFBshare;
	}
	#endregion

	#region fb logout
	public void LogOut()
	{
	}
	#endregion

	#region fb  get FaceBook name
	public string GetFaceBookName()
	{
		return _facebookName;
	}
	#endregion

	#region fb login result CB
	private void OnCallback(FBResultState state, string data)
	{
		if (_loginCallback != null)
		{
			_loginCallback(state, data);
		}
	}
	/// <summary>
	/// The checks run in a fixed order: Error, then Cancelled, then RawResult. A non-empty
	/// RawResult is reported as success only after the Graph name request returns, and it still
	/// carries the login's RawResult rather than the name response.
	/// </summary>
	protected void handleResult(IResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			if (result.Cancelled)
			{
				OnCallback(FBResultState.cancel, "Cancelled");
				return;
			}
			if (!string.IsNullOrEmpty(result.RawResult))
			{
				FB.API("me?fields=name", HttpMethod.GET, delegate(IGraphResult nameResult)
					{
						IDictionary<string, object> nameResultDict = nameResult.ResultDictionary;
						// If the name is missing, _facebookName keeps its old value, but success
						// is still reported below.
						if (nameResultDict != null && nameResultDict.ContainsKey("name"))
						{
							_facebookName = nameResultDict["name"].ToString();
						}
						OnCallback(FBResultState.success, result.RawResult);
					});
				return;
			}
			// No error and no cancel but an empty raw result counts as a failure.
			OnCallback(FBResultState.fail, "Empty Response");
		}
		else
		{
			OnCallback(FBResultState.fail, result.Error);
		}
	}
	#endregion

	#region bind
	public void FBBind(Action<int> finishCall)
	{
		if(!_bLoginFacebook)
		{
			Debug.Log("FBLogin...");
			// The wait view is hidden inside the login callback, after OnFBLogin has handled the
			// result.
			HudManager.Instance.PopWaitView ();
			Instance.Login(delegate(FBResultState state, string data) 
				{
					OnFBLogin(state, data, finishCall);
					HudManager.Instance.HideWaitView ();
				});
			_bLoginFacebook = true;
		}
	}
	#endregion

	#region fb friend list
	public void GetNoInstallFriend(Action<List<FBFriendInfo>> callback)
	{
	}
	#endregion

	#region fb invite

	public void FBInviteFriend(List<string> ids, Action<bool> callback)
	{
	}
	#endregion

	#region fb Name
	private void ReqFaceBookName()
	{
	}
	#endregion

	#region 其他
	// fb login验证 后的操作
	private void OnFBLogin (FBResultState state, string data, Action<int> finishCall)
	{
		Debug.Log("OnFBLogin [state]="+state+"[data]="+data);
		if(state == FBResultState.success)
		{
			Debug.Log("Facebook login Success: " + data);
			// Expects the raw login result to be a JSON object carrying a string access_token.
			JsonData jsonData = JsonMapper.ToObject(data);
			string fbToken = (string)jsonData["access_token"];
			LoginManager.Instance.SaveFaceBookToken(fbToken);
			BindFacebook (fbToken, finishCall);
		}
		else if(state == FBResultState.fail)
		{
			Debug.Log("Facebook login error: " + data);
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("warn069"), false);
			if (finishCall != null)
			{
				finishCall(1);
			}
		}
		else if(state == FBResultState.cancel)
		{
			Debug.Log("Facebook login error: " + data);
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("warn069"), false);
			if (finishCall != null)
			{
				finishCall(2);
			}
		}
		// Cleared for every state so that a later FBBind can start a new login.
		_bLoginFacebook = false;
	}

	/// <summary>
	/// Sends the game account token together with the Facebook token. Error code 0 switches the
	/// account type, sets the bind state and resets the token state, then reports 0; any other code
	/// reports 1.
	/// </summary>
	void BindFacebook(string fbToken, Action<int> finishCall)
	{
		AccountInfo ai = LoginManager.Instance.GetAccountInfo ();
		LoginManager.Instance.ReqUserBind(BindType.FaceBook, ai.token, fbToken, string.Empty, string.Empty, delegate(int ec) 
			{
				if (ec == 0)
				{
					LoginManager.Instance.UpdateAccountInfo(AccountType.FaceBook, ai.token);
					SetBindState(true);
					LocalDataManager.Instance.SaveFaceBookTokenState(0);
					if (finishCall != null)
					{
						finishCall(0);
					}
				}
				else
				{
					if (finishCall != null)
					{
						finishCall(1);
					}
				}
			});
	}
	#endregion
}
