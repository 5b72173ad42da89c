/*
 * Shows one achievement row in a table and lets the player claim its reward. The owning table
 * calls Refresh with an achievement id, a status and a progress value. The row then loads the
 * matching Achivement record, and RefreshUI draws the name, the reward slots and either a progress
 * bar or the finished look, chosen by the status. A click sends a claim request only when the
 * status is 2. The reply opens AchievementsPopPage and broadcasts UI_DAW_AchiveAward, which the
 * detail page and the achievements widget listen to so they can reload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;

public class AchievementsItem : UITableCell
{
	public Image _imgBg;
	public Sprite _normalBg;
	public Sprite _finishBg;
	public Sprite _getAwardBg;

	public Image _imgIconBg;
	public Sprite _normalIconBg;
	public Sprite _finishIconBg;

	public Image _imgIcon;

	public Color _normalColor1;
	public Color _normalColor2;
	public Color _normalColor3;

	public Color _finishColor1;
	public Color _finishColor2;
	public Color _finishColor3;

	public Label _lbName;	
	public Label _lbRemark;
	public Label _lbReward;
	public Image _imgRewardBg;

	public RankRewardsItem[] _rewardItems;

	public GameObject _objProgress;
	public Label _lbProgress;
	public ProgressBar _progressBar;

	public Image _imgFinish;
	public Sprite _spriteFinish;

	public Label _receiveAward;

	private int _id;
	/// <summary>
	/// Status comes from the row data; 2 is the only value that enables claiming and the finished
	/// look.
	/// </summary>
	private int _state;
	private int _progressValue;

	private Achivement _data;

	public override void Init ()
	{
		
	}

	public override void Refresh (params object[] options)
	{
		// options must hold three boxed ints in the order id, status, progress; a missing entry or
		// a value that does not unbox to int throws here.
		_id = (int)options [0];
		_state = (int)options [1];
		_progressValue = (int)options [2];
		// If no record matches, _data is null and RefreshUI returns early, so the cell keeps
		// whatever it showed before.
		_data = DAO<Achivement>.GetInfoWithSqlPrepare ("select * from Achivement where id=?", _id);
		RefreshUI ();
	}

	public void OnClickItem ()
	{
		// Any status other than 2 ignores the click.
		if (_state != 2) {
			return;
		}

		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("id", _id.ToString ());
		parameters.Add ("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString ());

		// netStatVersion picks one of two request paths. Both record the medal, open the reward
		// popup and fire UI_DAW_AchiveAward. The second path also fires OnRefreshAchievementRed,
		// and in two tutorial phases it fires a close event first.
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.SendPopError (UIURLDefs.AchiveAward, "post", parameters, (jsonData) => {
				UserRoleManager.Instance.userRoleInfo.AddNewMedall (_data.id);
				PageManager.Instance.PopPage (typeof(AchievementsPopPage).Name, _data);
				EventDispatcher.SendEvent (UIEventKeyDef.UI_DAW_AchiveAward, _data);
			}, null, null);
		} else {
			AchieveAwardService.Instance.achieveAward (parameters, (jsonData) => {
                    if (GlobalMiscData.TutorialPhase == TutorialPhase.Player_Upgrade || GlobalMiscData.TutorialPhase == TutorialPhase.Weapon_Select) {
                            EventDispatcher.SendEvent (UIEventKeyDef.UI_DAW_AchiveAward_Close);
                    }
				UserRoleManager.Instance.userRoleInfo.AddNewMedall (_data.id);
				PageManager.Instance.PopPage (typeof(AchievementsPopPage).Name, _data);
				EventDispatcher.SendEvent (UIEventKeyDef.UI_DAW_AchiveAward, _data);
				EventDispatcher.SendEvent ("OnRefreshAchievementRed");

				kochavaManager.Instance.KochavaUseAchievement( UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(),  UserRoleManager.Instance.userRoleInfo.srvData.name, _data.id.ToString());        
			});
		}

		// The finished look is applied right after the request is sent, before any reply arrives,
		// and only when both sprites are assigned; disabling the Button here stops the row from
		// taking further clicks.
		if (_spriteFinish != null && _getAwardBg != null)
		{
			Image _imgFristBg = _imgBg.gameObject.GetComponent<Image> ();
			_imgFristBg.raycastTarget = false;
			Button button = _imgBg.gameObject.GetComponent<Button> ();
			button.interactable = false;
			_imgFinish.sprite = _spriteFinish;
			_imgBg.overrideSprite = _finishBg;
			// Fixed background tint for a claimed row, written as 0-255 channel values divided by
			// 255.
			_imgBg.color = new Color (110f / 255f, 78f / 255f, 42f / 255f, 1f);
			_imgFinish.SetNativeSize ();
			_receiveAward.Text = string.Empty;
		}


		Debug.Log ("OnClickItem");
	}

	private void RefreshUI ()
	{
		if (_data == null) {
			return;
		}

		_lbName.Key = _data.title;
		// Types 11 and 12 show the localized description as is; every other type formats param1
		// into its {0}, so a text without {0} shows unchanged.
		if (_data.type == 11 || _data.type == 12) {
			_lbRemark.Text = Localization.Instance.GetText (_data.desc);
		} else {
			_lbRemark.Text = string.Format(Localization.Instance.GetText (_data.desc), _data.param1);
		}
		_imgIcon.overrideSprite = ResUtil.GetAchievementIcon (_data.icon);

		Debug.Log (_state);
		if (_state == 2) {
			_lbName.OriginalText.color = _finishColor1;
			_lbRemark.OriginalText.color = _finishColor2;
			_lbReward.OriginalText.color = _finishColor3;
			// Both branches leave the reward background fully transparent; only the text colours
			// differ.
			_imgRewardBg.color = new Color(1,1,1,0);
		} else {
			_lbName.OriginalText.color = _normalColor1;
			_lbRemark.OriginalText.color = _normalColor2;
			_lbReward.OriginalText.color = _normalColor3;
			_imgRewardBg.color = new Color(1,1,1,0);
		}

		// All slots are hidden first so a reused cell does not keep old rewards visible; then each
		// itemN with a positive id fills slot N-1, so _rewardItems needs at least three entries.
		foreach (RankRewardsItem item in _rewardItems) {
			item.gameObject.SetActive (false);
		}

		if (_data.item1_id > 0) {
			_rewardItems [0].gameObject.SetActive (true);
            _rewardItems [0].Init (_data.item1_id, _data.item1_rev_id, _data.item1_num);
		}

		if (_data.item2_id > 0) {
			_rewardItems [1].gameObject.SetActive (true);
            _rewardItems [1].Init (_data.item2_id, _data.item2_rev_id, _data.item2_num);
		}

		if (_data.item3_id > 0) {
			_rewardItems [2].gameObject.SetActive (true);
            _rewardItems [2].Init (_data.item3_id, _data.item3_rev_id, _data.item3_num);
		}

		if (_state == 2) {
			_imgBg.overrideSprite = _finishBg;
			_imgIconBg.overrideSprite = _finishIconBg;
			_objProgress.SetActive (false);
			_imgFinish.gameObject.SetActive (true);
		} else {
			_imgBg.overrideSprite = _normalBg;
			_imgIconBg.overrideSprite = _normalIconBg;
			_objProgress.SetActive (true);
			_imgFinish.gameObject.SetActive (false);

			// Shows current over target, e.g. progress 3 with param1 10 gives "3 / 10" with the 3
			// in green and a bar at 0.3. A param1 of 0 does not throw here: the float division
			// gives infinity or NaN.
			_lbProgress.Text = string.Format ("<color=#68CC12FF>{0}</color> / {1}", _progressValue, _data.param1.ToString ());
			_progressBar.SetProgress ((float)_progressValue / (float)_data.param1);
		}
	}
}
