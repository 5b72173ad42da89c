/*
 * Battle-result screen for a GVE stage. Show records the outcome, sends an end-of-match analytics
 * event and copies the non-null slots of the party roster. Refresh then styles the title for win
 * or loss, fills stage name and difficulty, sorts players by score and spawns one GVEResultUnit
 * per player. The top scorer after sorting is flagged as MVP, and the local player's score is
 * pushed to the cooperation rank list. The OK button clears the room state before returning to the
 * co-op page.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class GVEResultPage : MonoBehaviour
{
	public Image imgTitleBg;//title背景
	public Sprite spTitleWin;//胜利==raidwin
	public Sprite spTitleLoss;//失败==raidloss

	public Label lbTitle;

	public Gradient titleGradient;
	public Outline titleOutLine;

	public Label stageName;
	public Label diffculty;
	public Text exp;
	public RectTransform unitParent;

	private bool isWin;
	private List<GVEPlayer> players;
	public void Show(bool _isWin)
	{
		isWin = _isWin;
        TalkingDataUtils.SendGVEEndEvent(GVEManager.Instance.CurStage.ConfigData.mode, CoopPage.IsAuto, UserRoleManager.Instance.userRoleInfo.srvData.lv, _isWin);
		players = new List<GVEPlayer> ();
		GVEPlayer[] allPlayers = GVEPlayerManager.Instance.Members;
		// Empty roster slots are null and skipped, so players holds only filled slots.
		for (int i = 0; i < allPlayers.Length; i++) {
			if (allPlayers [i] == null) {
				continue;
			}
			players.Add (allPlayers [i]);
		}

		Refresh ();
	}

	public void Refresh()
	{
		if (isWin)
		{
			lbTitle.Key = "pk094";
			imgTitleBg.overrideSprite = spTitleWin;
			titleGradient.topColor = new Color32(255, 253, 199, 255);
			titleGradient.bottomColor = new Color32(255, 192, 0, 255);
			titleOutLine.effectColor = new Color(0.46666667f, 0.1882353f, 0, 1f);
		}
		else
		{
			lbTitle.Key = "pk095";
			imgTitleBg.overrideSprite = spTitleLoss;
			titleGradient.topColor = new Color32(248, 248, 248, 255);
			titleGradient.bottomColor = new Color32(60, 177, 237, 255);
			titleOutLine.effectColor = new Color(0.07058824f, 0.13333334f, 0.19607843f, 1f);
		}
		stageName.Key = GVEManager.Instance.CurStage.ConfigData.name;
		// Difficulty key is built from the mode, e.g. mode 2 gives "mode002".
		diffculty.Key = "mode00" + GVEManager.Instance.CurStage.ConfigData.mode;
		exp.text = 60 + string.Empty;
        // Sorts descending: for x 300 and y 500 the result is positive, so 500 comes first.
        // List.Sort is not stable, so equal scores come in no fixed order and either may take the
        // MVP flag.
        players.Sort(delegate(GVEPlayer x, GVEPlayer y) {return y.Score - x.Score;});
		AddPlayers ();
	}

	private void AddPlayers ()
	{
		for (int i = 0; i < players.Count; ++i )
		{
			GameObject go = GameObject.Instantiate (Resources.Load ("Prefabs/UI/Widgets/GVEResultUnit")) as GameObject;
			go.GetComponent <RectTransform> ().SetParent (unitParent, false);
			GVEResultUnit unit = go.GetComponent <GVEResultUnit> ();

			// Passing this page's transform lets the unit open the award popup beside the page;
			// the full list goes along so the popup can tab between players.
			unit.Init (players [i], i == 0, players, transform);

			// Only the entry whose id matches the logged-in user updates the rank score.
			if (players [i].PlayerId == UserRoleManager.Instance.userRoleInfo.srvData.id) {
				RankManager.Instance.ChangeUserScore (RankListMode.cooperation, players [i].Score);
			}
		}
	}

	public void OnOkBtnClicked ()
	{
		// Room state is cleared before the scene change.
		GVERoomManager.Instance.Clear();
		PageManager.Instance.GoScene ("UIScene", "CoopPage");
	}
}
