/*
 * Page for picking an optional helping friend and starting a battle. RefreshData merges Facebook
 * and in-game friends that have a primary set, sorts them by ff, highest first, and Refresh
 * rebuilds one FriendAssistWidget cell per friend. Cells broadcast UI_SAP_Level_Selected, and
 * OnLevelSelected keeps a single selected cell in curWidget. The fire button is guarded by
 * isFireClicked. GoBattle branches on game mode (challenge or stage) and on network (HTTP request
 * or local service), and each success path configures the managers and loads a scene. Every
 * callback resets the guard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using LitJson;

public class SelectAssistPage : PageBase
{
	public GameObject content;
	public GameObject fireButton;

	public Label valLab;
	public Button fbConnectBtn;
	public Button fbInviteBtn;

	public InputField input;
	public GameObject highLightArrow;

	/// <summary>
	/// The selected cell; the response callbacks read it again to set PVEGameManager.friendId.
	/// </summary>
	private FriendAssistWidget curWidget;
	private int debugChallenge = 0;
	private int clickCount = 0;
	
	/// <summary>
	/// Blocks repeat presses while a start request is pending; it is cleared in each success and
	/// failure callback, and in the offline stage path.
	/// </summary>
	private bool isFireClicked = false;
	
	public void OnAttackBtnClicked()
	{
		if(isFireClicked)
			return;
		
		isFireClicked = true;
		GoBattle();
	}

	/// <summary>
	/// Captured when the request is built and reported to analytics only in the success callback.
	/// </summary>
	private int _hireFriendCost;
	private int _hireFirendTimes;

	private void GoBattle()
	{
		// This tutorial event is sent on every accepted press, before any branching.
		EventDispatcher.SendEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString());
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			// fid is sent only when a cell exists and is still selected.
			if(curWidget != null && curWidget.IsSelected)
			{
				args.Add("fid", curWidget.friendInfo.InfoData.id + "");
				_hireFriendCost = curWidget.gemsCount;
				_hireFirendTimes = curWidget.invitCount;
			}
			else
				_hireFriendCost = 0;
			
			// A non-empty input field adds an explicit "id" to the challenge request.
			if(input.text != string.Empty)
			{
				args.Add("id", input.text);
			}
			
			if(GameRoot.HasNetWork)
			{
				// Both trailing callbacks clear the guard, so the button works again after a
				// failed request.
				HttpManager.Instance.SendPopError(UIURLDefs.ChallengeStart, "post", args, (data) => {
					
					isFireClicked = false;
					
					UIAudioManager.Instance.StopBgMusic();
					
					int level = (int)data["level"];
					int alevel = (int)data["alevel"];
					int grade = (int)data["grade"];
					int gold = (int)data["gold"];
					int agold = (int)data["agold"];
					int goldMul = (int)data["chlg_gold"];
					
					// Old battle data is cleared before the new token and grade are stored.
					ChallengeBattleDataManager.Instance.Clear();
					ChallengeManager.Instance.Token = (string)data["token"];
					ChallengeManager.Instance.Grade = grade;
					
					List<List<Response.SrvAward>> awards = new List<List<Response.SrvAward>>();
					JsonData jData = data["awards"];
					
					// awards is an array of arrays; each inner element is re-serialized and mapped
					// to SrvAward, so [[a,b],[c]] yields two lists holding 2 and 1 awards.
					for(int i = 0, cnt = jData.Count; i < cnt; i++)
					{
						List<Response.SrvAward> list = new List<Response.SrvAward>();
						for(int j = 0, listCnt = jData[i].Count; j < listCnt; j++)
						{
							string json = jData[i][j].ToJson();
							list.Add(JsonMapper.ToObject<Response.SrvAward>(json));
						}
						
						awards.Add(list);
					}

					TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
					
					if(ChallengeDataManager.Instance.IsFirstEnter)
					{
						TalkingDataUtils.OnFirstChallengeEnter();
					}
					
					// The stage is reset before SetInfo loads the new level, gold and award data.
					ChallengeManager.Instance.ResetStage();
					ChallengeManager.Instance.SetInfo(level, alevel, awards, gold, agold, goldMul);
					
					ChallengeManager.Instance.CurrentStageType = StageType.Challenge;
					
					ChallengeBattleDataManager.Instance.StartChallenge();
					
					// The scene name comes from the level's scene_id, e.g. scene_id 3 gives
					// "challenge_3".
					string scene = string.Format("challenge_{0}", ChallengeManager.Instance.GetLevelInfo(level).scene_id);
					PageManager.Instance.GoScene(scene);
					
					// -1 marks a battle without a hired friend.
					PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
					
					if(!ChallengeManager.Instance.IsFirstChallengeCompleted())
					{
						ChallengeManager.Instance.SaveFirstChallengeCompleted(true);
					}
				}, (code) => {
					isFireClicked = false;
				}, (code) => {
					isFireClicked = false;
				});
			}
			else
			{
				// Without a network the same args go to ChallengeStartService, and the response is
				// handled exactly like the HTTP one.
				ChallengeStartService.Instance.challengeStart(args, (data) => {
					
					isFireClicked = false;
					
					UIAudioManager.Instance.StopBgMusic();
					
					int level = (int)data["level"];
					int alevel = (int)data["alevel"];
					int grade = (int)data["grade"];
					int gold = (int)data["gold"];
					int agold = (int)data["agold"];
					int goldMul = (int)data["chlg_gold"];
					
					ChallengeBattleDataManager.Instance.Clear();
					ChallengeManager.Instance.Token = (string)data["token"];
					ChallengeManager.Instance.Grade = grade;
					
					List<List<Response.SrvAward>> awards = new List<List<Response.SrvAward>>();
					JsonData jData = data["awards"];
					
					for(int i = 0, cnt = jData.Count; i < cnt; i++)
					{
						List<Response.SrvAward> list = new List<Response.SrvAward>();
						for(int j = 0, listCnt = jData[i].Count; j < listCnt; j++)
						{
							string json = jData[i][j].ToJson();
							list.Add(JsonMapper.ToObject<Response.SrvAward>(json));
						}
						
						awards.Add(list);
					}
					
					TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
					
					if(ChallengeDataManager.Instance.IsFirstEnter)
					{
						TalkingDataUtils.OnFirstChallengeEnter();
					}
					
					ChallengeManager.Instance.ResetStage();
					ChallengeManager.Instance.SetInfo(level, alevel, awards, gold, agold, goldMul);
					
					ChallengeManager.Instance.CurrentStageType = StageType.Challenge;
					
					ChallengeBattleDataManager.Instance.StartChallenge();
					
					string scene = string.Format("challenge_{0}", ChallengeManager.Instance.GetLevelInfo(level).scene_id);
					PageManager.Instance.GoScene(scene);
					
					PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
					
					if(!ChallengeManager.Instance.IsFirstChallengeCompleted())
					{
						ChallengeManager.Instance.SaveFirstChallengeCompleted(true);
					}
				}, (code) => {
					isFireClicked = false;
				}, (code) => {
					isFireClicked = false;
				});
			}
		}
		else
		{
			// Stage mode always sends the current level id as "id"; the input field is not used
			// here.
			int stageId = SectionManager.Instance.CurLevelId;
			TalkingDataUtils.GoLevel(stageId);
			Dictionary<string, string> args = new Dictionary<string, string>();
			args.Add("id", stageId + "");
			if(curWidget != null && curWidget.IsSelected)
			{
				args.Add("fid", curWidget.friendInfo.InfoData.id + "");
				_hireFriendCost = curWidget.gemsCount;
				_hireFirendTimes = curWidget.invitCount;
			}
			else
				_hireFriendCost = 0;
			
			if(GameRoot.HasNetWork)
			{	
				HttpManager.Instance.SendPopError(UIURLDefs.StageStart, "post", args, (data) => {
					
					isFireClicked = false;
					
					UIAudioManager.Instance.StopBgMusic();
					// A level missing from the table raises an alert and no scene is loaded,
					// though the guard was already cleared.
					StageLevel sl = DAO<StageLevel>.GetById(stageId); 
					if (sl != null) 
					{
						TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
						PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
						
						TalkingDataUtils.pve_begin(stageId);
						
						// A chapter story is shown only when a new chapter is unlocked, its story
						// has not been shown, the mode is single PVE, and this stage is that
						// chapter's first. Then the scene load waits for the popup's
						// completedAction, e.g. chapter 5 opens "ChapterStoryPopPage_5_S".
						if (StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed() && GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
						{
							int newChapterId = StageManager.Instance.GetNewestChapterUnLocked();
							if (StageManager.Instance.GetFirstStageLevelIdOfChapter(newChapterId) == stageId)
							{
								ChapterStoryPopPage chapterStoryPopPage = PageManager.Instance.PopPage("ChapterStoryPopPage_" + newChapterId + "_S") as ChapterStoryPopPage;
								chapterStoryPopPage.completedAction = () => {
									PageManager.Instance.GoScene(sl.scene_name);
								};
							}
							else
							{
								PageManager.Instance.GoScene(sl.scene_name);
							}
						}
						else
						{
							PageManager.Instance.GoScene(sl.scene_name);
						}
					}
					else
					{
						HudManager.Instance.PopSimpleAlertView(string.Format("db not config the sceneName of {0}", stageId), false);
					}
				}, (code) => {
					isFireClicked = false;
				}, (code) => {
					isFireClicked = false;
				});
			}
			else
			{
				// The offline stage path runs straight away with no request, so the guard is
				// cleared first.
				isFireClicked = false;
				
				UIAudioManager.Instance.StopBgMusic();
				StageLevel sl = DAO<StageLevel>.GetById(stageId); 
				if (sl != null) 
				{
					TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
					PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
					
					TalkingDataUtils.pve_begin(stageId);
					
					if (StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed() && GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
					{
						int newChapterId = StageManager.Instance.GetNewestChapterUnLocked();
						if (StageManager.Instance.GetFirstStageLevelIdOfChapter(newChapterId) == stageId)
						{
							ChapterStoryPopPage chapterStoryPopPage = PageManager.Instance.PopPage("ChapterStoryPopPage_" + newChapterId + "_S") as ChapterStoryPopPage;
							chapterStoryPopPage.completedAction = () => {
								PageManager.Instance.GoScene(sl.scene_name);
							};
						}
						else
						{
							PageManager.Instance.GoScene(sl.scene_name);
						}
					}
					else
					{
						PageManager.Instance.GoScene(sl.scene_name);
					}
					// Returns so that only a successful offline stage start skips the tutorial
					// event below.
					return;
				}
				else
				{
					HudManager.Instance.PopSimpleAlertView(string.Format("db not config the sceneName of {0}", stageId), false);
				}
			}
		}
		// Reached by every path except the return above, including online paths right after their
		// request is sent.
		if (GlobalMiscData.TutorialPhase == TutorialPhase.Challenge) 
		{
			EventDispatcher.SendEvent(TutorialChallenge.EventType.Tutorial_ClickSelectAssistFire.ToString());
		}
	}

	private void Start()
	{
		AttachEvent();
	}

	private void OnDestroy()
	{
		DetachEvent();
	}

	private void AttachEvent()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_SAP_Level_Selected, OnLevelSelected);
	}

	private void DetachEvent()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SAP_Level_Selected, OnLevelSelected);
	}

	private object[] OnLevelSelected(bool hasCallback, object[] options)
	{
		// Empty options just deselect; the previous cell is always deselected before the new one
		// is selected.
		FriendAssistWidget cell = (options.Length > 0) ? (FriendAssistWidget)options[0] : null;
		if(curWidget != null)
		{
			curWidget.Select(false);
		}
		if(cell != null)
		{
			curWidget = cell;
			curWidget.Select(true);
		}

		return null;
	}

	public override void Init(params object[] options)
	{
		input.text = string.Empty;
		highLightArrow.SetActive(false);
		// The arrow shows only in single PVE on levels Booter marks for highlighting.
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE && Booter.IsHighlightLv(SectionManager.Instance.CurLevelId))
		{
			highLightArrow.SetActive(true);
		}
		RefreshData();
	}

	public void OnClickFBConnect()
	{
		// The list is rebuilt only when binding reports code 0.
		FBManager.Instance.FBBind((ec) => {
			if(ec == 0)
				RefreshData();
		});
	}

	public void OnClickInviteFB()
	{
		TalkingDataUtils.SendInviteFriend("battle_invite");
		PageManager.Instance.PopPage("InviteFacebookFriendPage");
	}

	public void OnDebugBtnClicked()
	{
	}

	/// <summary>
	/// Destroy takes effect later, so childCount stays stable during the loop; DetachChildren then
	/// empties the transform at once, so new cells start at index 0.
	/// </summary>
	private void DestoryAllChild(Transform tf)
	{
		for(int i = 0; i < tf.childCount; i++)
		{
			Destroy(tf.GetChild(i).gameObject);
		}
		tf.DetachChildren();
	}

	private void RefreshData()
	{
		List<int> facebookFriendList = FriendManager.Instance.GetListWithType(FriendPlatformType.facebook);
		List<int> relationFriendList = FriendManager.Instance.GetListWithType(FriendPlatformType.gamefriend);
		List<FriendInfo> tempList = new List<FriendInfo>();
		for(int i = 0; i < facebookFriendList.Count; i++)
		{
			FriendInfo friendInfo = FriendManager.Instance.GetFriendInfo(facebookFriendList[i]);
			// Friends without a primary entry are left out.
			if(friendInfo.InfoData.primary != null)
				tempList.Add(friendInfo);
		}
		for(int i = 0; i < relationFriendList.Count; i++)
		{
			FriendInfo friendInfo = FriendManager.Instance.GetFriendInfo(relationFriendList[i]);
			if(friendInfo.InfoData.primary != null)
				tempList.Add(friendInfo);
		}
		// Sorts by ff, highest first, e.g. ff 30 comes before ff 10.
		tempList.Sort((FriendInfo t1, FriendInfo t2) => 
		{
			return t2.InfoData.ff - t1.InfoData.ff;
		});
		Refresh(tempList);
	}

	public void Refresh(List<FriendInfo> list)
	{
		valLab.gameObject.SetActive(false);
		DestoryAllChild(content.transform);
		UnityEngine.Object prefab = Resources.Load("Prefabs/UI/Widgets/AssistFriendCell");
		for(int i = 0; i < list.Count; i++)
		{
			GameObject go = Instantiate(prefab) as GameObject;
			FriendAssistWidget cell = go.GetComponent<FriendAssistWidget>();
			go.transform.SetParent(content.transform, false);
			cell.Init(list[i]);
		}
		// Each row is 120 units tall, e.g. 5 friends make the content 600 high.
		content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, list.Count * 120);
	}

	/// <summary>
	/// Gives the tutorial the top cell, or null when the list is empty.
	/// </summary>
	public GameObject GetFirstFriend4Tutorial()
	{
		if(content != null && content.transform.childCount > 0)
		{
			return content.transform.GetChild(0).gameObject;
		}
		return null;
	}
}
