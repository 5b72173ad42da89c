/*
 * Row for one day of the recruit task list, holding two sub-tasks and their two rewards. Init
 * compares the elapsed day count with the row's day id: a future row is locked, while a current or
 * past row shows task progress, per-task status widgets, a countdown on the current day, and
 * either a claim button, a claimed notice or an expired notice chosen from the sum of the two task
 * status codes. OnClamp posts the claim to the server and updates the row on success. The two task
 * click handlers route to the game mode and page matching each task's type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using Ixvovik;

public class RecruitTaskItem : MonoBehaviour
{
	private RecruitTask.TaskInfos _taskInfo;

	public Text _dayCount;//标题

	public Text _task1;//任务说明1
	public Text _task2;//任务说明2

	public UITaskStatus _task1Status;//已完成/自动前往按钮
	public UITaskStatus _task2Status;

	public AwardWidget _task1Reward;//奖励1
	public AwardWidget _task2Reward;//奖励2
	public GameObject _award1;
	public GameObject _award2;

	public Text _timeOut;//倒计时
	public Text _itemStatus;//已完成任务
	public Button _claim;//领取按钮
	public Image _bigLock;
	GameObject _timeOutObj;
	GameObject _itemStatusObj;

	public void Init (RecruitTask.TaskInfos tif,int days,int hours)
	{
		// The parents are cached because each label is shown and hidden together with its panel.
		_timeOutObj = _timeOut.transform.parent.gameObject;
		_itemStatusObj = _itemStatus.transform.parent.gameObject;

		_taskInfo = tif;
		// Sum of both status codes; the branches below test 4, 2 and below 2. Separately, a code
		// of 1 or 2 marks its own task widget as done.
		int pdNew = (tif._item1Sta + tif._item2Sta);
		//标题
		_dayCount.text = string.Format (Localization.Instance.GetText ("train005"), tif._taskMain.id);

		AwardData aw1 = new AwardData ();
		aw1.id = tif._taskMain.item1_id;
		aw1.rev = tif._taskMain.item1_rev_id;
		aw1.count = tif._taskMain.item1_num;

		AwardData aw2 = new AwardData ();
		aw2.id = tif._taskMain.item2_id;
		aw2.rev = tif._taskMain.item2_rev_id;
		aw2.count = tif._taskMain.item2_num;

		_task1Reward.Init (aw1);
		_task2Reward.Init (aw2);

		// Placeholder text; on the current day with pdNew below 2 it is replaced by the hours
		// countdown.
		_timeOut.text = string.Format (Localization.Instance.GetText ("train004"), tif._taskMain.id);

		// Day id ahead of the elapsed day count gives a locked row with rewards, countdown and
		// claim hidden.
		if (days < tif._taskMain.id) {
			_bigLock.gameObject.SetActive (true);
			_award1.SetActive (false);
			_award2.SetActive (false);
			_timeOutObj.SetActive (false);
			_claim.gameObject.SetActive (false);
			// Only the row exactly one day ahead shows the unlock hint filled with hours; e.g.
			// days 2 and id 3 shows it, id 4 hides it.
			if ((tif._taskMain.id - days) == 1) {
				_itemStatusObj.SetActive (true);
				_itemStatus.text = string.Format (Localization.Instance.GetText ("train002"), hours);
			} else {
				_itemStatusObj.SetActive (false);
			}
		} else {
			_bigLock.gameObject.SetActive (false);
			// Format args are param2, step, param2, so {1}/{2} reads as step over goal, e.g. step
			// 3 and param2 5 give "3/5"; the localized desc may use {0} for the goal.
			_task1.text = string.Format (Localization.Instance.GetText (tif._taskItem0.desc) + "\n {1}/{2}", _taskInfo._taskItem0.param2, _taskInfo._item1Step, _taskInfo._taskItem0.param2);
			_task2.text = string.Format (Localization.Instance.GetText (tif._taskItem1.desc) + "\n {1}/{2}", _taskInfo._taskItem1.param2, _taskInfo._item2Step, _taskInfo._taskItem1.param2);

			//准备好两个菜单状态
			_task1Status.SetStatus (UITaskStatus.status.unfinished);
			_task2Status.SetStatus (UITaskStatus.status.unfinished);
			_itemStatusObj.SetActive (true);
			//显示完成状态
			if (days == tif._taskMain.id) {
				// Only types 3 and above get a go button, and only on the row's own day; the click
				// handlers react to types 3 through 9.
				if (_taskInfo._taskItem0.type >= 3) {
					_task1Status.SetStatus (UITaskStatus.status.go);
				}
				if (_taskInfo._taskItem1.type >= 3) {
					_task2Status.SetStatus (UITaskStatus.status.go);
				}

				// On the current day the status panel stays only when pdNew is 4; past days keep
				// it visible from the line above.
				if (pdNew == 4) {
					_itemStatusObj.SetActive (true);
				}else{
					_itemStatusObj.SetActive (false);
				}
			}

			//按钮状态   
			_claim.gameObject.SetActive (false);
			// pdNew 4 shows the claimed text, 2 shows the claim button and hides the panel, and
			// below 2 on a past day shows the expired text. Other cases, such as 3, leave the text
			// as set earlier.
			if (pdNew == 4) {
				_itemStatus.text = Localization.Instance.GetText ("train006");
			} else if (pdNew == 2) {
				_itemStatusObj.SetActive (false);
				_claim.gameObject.SetActive (true);		
				_claim.interactable = true;
			} else if (pdNew < 2 && days > tif._taskMain.id) {
				_itemStatus.text = Localization.Instance.GetText ("train003");
				_claim.gameObject.SetActive (false);
			}

			// Countdown only on the current day while pdNew is below 2; e.g. days 3, id 3, codes 1
			// and 0 give pdNew 1, so the hours countdown shows while the status panel stays
			// hidden.
			if (days == tif._taskMain.id && pdNew < 2) {
				_timeOutObj.SetActive (true);
				_timeOut.text = string.Format (Localization.Instance.GetText ("train004"), hours);
			} else {
				_timeOutObj.SetActive (false);
			}
				

			// Runs last, so a done code overrides a go button set above.
			if (tif._item1Sta == 1 || tif._item1Sta == 2) {
				_task1Status.SetStatus (UITaskStatus.status.isDone);
			}
			if (tif._item2Sta == 1 || tif._item2Sta == 2) {
				_task2Status.SetStatus (UITaskStatus.status.isDone);
			}
		}
	}

	public void OnClamp()
	{
		Dictionary<string,string> dicts = new Dictionary<string, string> ();
		dicts.Add ("id",""+_taskInfo._taskMain.id);
		// On success the row switches to the claimed state locally without re-running Init, and
		// the claim is logged to TalkingData.
		HttpManager.Instance.SendPopError (UIURLDefs.TaskNewbieAward, "post", dicts, 
			(JsonData data) => {
				_claim.gameObject.SetActive (false);
				_itemStatusObj.SetActive(true);
				_itemStatus.text = Localization.Instance.GetText ("train006");
				TalkingDataUtils.NewbieTrainClamp(_taskInfo._taskMain.id);
			});
	}

	/// <summary>
	/// Dispatches on the first sub-task's type; types outside 3 to 9 do nothing.
	/// </summary>
	public void OnTask1Click()
	{
		// Type 3 opens level select preselecting the task's stage from param1 when that stage is
		// unlocked, otherwise the page opens with no selection.
		if (_taskInfo._taskItem0.type == 3) {
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
			if (!StageManager.Instance.IsStageLevelLocked(_taskInfo._taskItem0.param1)) {
				StageLevel slStage = DAO<StageLevel>.GetById (_taskInfo._taskItem0.param1);

				StageSelect ssTmp;
				ssTmp.cIndex = slStage.chapter_id;
				ssTmp.lIndex = slStage.stage_no;
				ssTmp.cType = (ChapterType)(slStage.level);
				ssTmp.lType = (LevelType)(slStage.is_elite);
				PageManager.Instance.GoPage ("SelectLevelPage", ssTmp);	
			}else {
				PageManager.Instance.GoPage ("SelectLevelPage");
			}
		} else if (_taskInfo._taskItem0.type == 4 ||_taskInfo._taskItem0.type == 5) {
			bool isGo = true;
			if (isGo) {
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;
				PageManager.Instance.GoPage ("PKSelectPage");
			} else {
				HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float098"), false);
			}
		} else if (_taskInfo._taskItem0.type == 6 ||_taskInfo._taskItem0.type == 8) {
			//跳转路径2
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.Challenge;
			PageManager.Instance.GoPage ("ChallengeOverviewPage");
		}else if (_taskInfo._taskItem0.type == 7 ||_taskInfo._taskItem0.type == 9) {
			//跳转路径3
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
			PageManager.Instance.GoPage ("SelectLevelPage");
		}
	}

	/// <summary>
	/// Same routing for the second sub-task, except the PVP and challenge types proceed only when
	/// IsStageLevelWin returns true for a fixed stage id, otherwise showing the float098 alert.
	/// </summary>
	public void OnTask2Click()
	{
		if (_taskInfo._taskItem1.type == 3) {
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
			if (!StageManager.Instance.IsStageLevelLocked (_taskInfo._taskItem1.param1)) {
				StageLevel slStage = DAO<StageLevel>.GetById (_taskInfo._taskItem1.param1);
				StageSelect ssTmp;
				ssTmp.cIndex = slStage.chapter_id;
				ssTmp.lIndex = slStage.stage_no;
				ssTmp.cType = (ChapterType)(slStage.level);
				ssTmp.lType = (LevelType)(slStage.is_elite);
				PageManager.Instance.GoPage ("SelectLevelPage",ssTmp);
			} else {
				PageManager.Instance.GoPage ("SelectLevelPage");
			}
		} else if (_taskInfo._taskItem1.type == 4 ||_taskInfo._taskItem1.type == 5) {
			bool isGo = false;
			isGo = StageManager.Instance.IsStageLevelWin(21030);
			if (isGo) {
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;
				PageManager.Instance.GoPage ("PKSelectPage");
			} else {
				HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float098"), false);
			}
		} else if (_taskInfo._taskItem1.type == 6 ||_taskInfo._taskItem1.type == 8) {
			//跳转路径2
			bool isGo = false;
			isGo = StageManager.Instance.IsStageLevelWin(11080);
			if (isGo) {
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.Challenge;
				PageManager.Instance.GoPage ("ChallengeOverviewPage");
			}else {
				HudManager.Instance.PopSimpleAlertView (Localization.Instance.GetText ("float098"), false);
			}
		} else if (_taskInfo._taskItem1.type == 7 ||_taskInfo._taskItem1.type == 9) {
			//跳转路径3
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
			PageManager.Instance.GoPage ("SelectLevelPage");
		}
	}
}
