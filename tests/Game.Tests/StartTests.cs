using System;
using Ixvovik;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	/// <summary>
	/// The start as a returning player makes it: UIScene's Booter opens EnterPage, Play loads the player's
	/// data and opens the hub, GameMainPage, whose buttons open their pages and Escape goes back. The first
	/// run's branch (Tutorial02) leaves the UI scene, so these run as the tutorials leave the player: the
	/// network flag on (TutorialSubWeapon sets it at Tutorial02's end) and the tutorial phase ended.
	/// </summary>
	public class StartTests : IDisposable
	{
		readonly bool hasNetWork = GameRoot.HasNetWork;
		readonly int phase;
		readonly string startPage;

		public StartTests()
		{
			Session.Start();
			startPage = PageManager.Instance.GetCurPageName();
			phase = PlayerPrefs.GetInt(PhaseKey);
			GameRoot.HasNetWork = true;
			PlayerPrefs.SetInt(PhaseKey, (int)TutorialPhase.End);
		}

		/// <summary>Back to the page the test found, for the other areas' tests.</summary>
		public void Dispose()
		{
			ClosePopPages();
			for (int i = 0; i < 3 && PageManager.Instance.GetCurPageName() != startPage; i++)
			{
				PageManager.Instance.Back();
				Frames(2);
			}
			GameRoot.HasNetWork = hasNetWork;
			PlayerPrefs.SetInt(PhaseKey, phase);
		}

		static string PhaseKey
		{
			get { return "TutorialPhase" + Session.Pid; }
		}

		static GameObject Root
		{
			get { return GameObject.Find("MainUIRoot"); }
		}

		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Engine.RunFrame();
			}
		}

		static void ClosePopPages()
		{
			// Bounded: closing one can pop the next of the hub's chain of offers.
			for (int i = 0; i < 5 && PageManager.Instance.GetTopStackPopPage() != null; i++)
			{
				PageManager.Instance.GetTopStackPopPage().Close();
			}
			Frames(1);
		}

		/// <summary>EnterPage's Play button, from EnterPage (opened again, as a re-login does, when another test left it).</summary>
		static void Play()
		{
			if (PageManager.Instance.GetCurPageName() != "EnterPage")
			{
				PageManager.Instance.GoPage("EnterPage", false);
				Frames(2);
			}
			Root.GetComponentInChildren<EnterPage>().LoginNormalClicked();
			Frames(2);
		}

		[Fact]
		public void PlayLoadsThePlayersDataAndOpensTheHub()
		{
			T_PlayerMoney money = Session.Money();
			// The stored gold changes outside the running game; Play reads the player anew.
			DBManager.Instance.executeUpdate("update player_money set gold=? where player_id=?", money.Gold + 7, Session.Pid);
			try
			{
				Play();
				Assert.Equal("GameMainPage", PageManager.Instance.GetCurPageName());
				Assert.NotNull(Root.GetComponentInChildren<GameMainPage>());
				Assert.Null(Root.GetComponentInChildren<EnterPage>());
				UserRoleSrvData player = UserRoleManager.Instance.userRoleInfo.srvData;
				Assert.Equal(money.Gold + 7, player.gold);
				Assert.Equal((string)Session.Row("player", "id=?", Session.Pid)["name"], player.name);
			}
			finally
			{
				DBManager.Instance.executeUpdate("update player_money set gold=? where player_id=?", money.Gold, Session.Pid);
			}
		}

		/// <summary>GameMainPage's buttons: PageBtnClicked(ButtonTag) and OnSelectModeClicked(GameMode).</summary>
		[Theory]
		[InlineData("PageBtnClicked", 1, "TeamPage")]
		[InlineData("PageBtnClicked", 2, "StoragePage")]
		[InlineData("PageBtnClicked", 3, "DetailInfoPage")]
		[InlineData("PageBtnClicked", 4, "FriendPage")]
		[InlineData("OnSelectModeClicked", 2, "ChallengeOverviewPage")]
		[InlineData("OnSelectModeClicked", 3, "SurvivalModePage")]
		public void HubButtonsOpenTheirPagesAndEscapeReturns(string handler, int arg, string page)
		{
			if (PageManager.Instance.GetCurPageName() != "GameMainPage")
			{
				Play();
			}
			// The day's sign-in award and finished achievements pop over the hub; the player closes them first.
			ClosePopPages();
			GameMainPage hub = Root.GetComponentInChildren<GameMainPage>();
			if (handler == "OnSelectModeClicked")
			{
				hub.OnSelectModeClicked(arg);
			}
			else
			{
				hub.PageBtnClicked(arg);
			}
			Frames(2);
			Assert.Equal(page, PageManager.Instance.GetCurPageName());
			Assert.Null(Root.GetComponentInChildren<GameMainPage>());

			UnityEngine.Input.Press(KeyCode.Escape);
			Frames(2);
			Assert.Equal("GameMainPage", PageManager.Instance.GetCurPageName());
			Assert.NotNull(Root.GetComponentInChildren<GameMainPage>());
		}
	}
}
