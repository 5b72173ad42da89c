using System;
using System.Linq;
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
				// Play starts the game's background music (UIAudioManager, on GameRoot).
				Assert.Contains(GameRoot.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Bg_Game");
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

		/// <summary>Escape on the hub asks to quit: Cancel closes the dialog and keeps the hub, OK quits.</summary>
		[Fact]
		public void EscapeOnTheHubAsksToQuit()
		{
			if (PageManager.Instance.GetCurPageName() != "GameMainPage")
			{
				Play();
			}
			ClosePopPages();
			UnityEngine.Input.Press(KeyCode.Escape);
			Frames(1);
			SimplePopPage dialog = Assert.IsType<SimplePopPage>(PageManager.Instance.GetTopStackPopPage());
			Assert.Equal("Quit the game?", dialog.contentLabel.Text);
			Assert.Equal("Cancel", dialog.btnLeftLabel.Text);
			Assert.Equal("OK", dialog.btnRightLabel.Text);
			dialog.BtnClicked(0);
			Frames(1);
			Assert.Null(PageManager.Instance.GetTopStackPopPage());
			Assert.Equal("GameMainPage", PageManager.Instance.GetCurPageName());
			Assert.False(Engine.QuitRequested);

			UnityEngine.Input.Press(KeyCode.Escape);
			Frames(1);
			Assert.IsType<SimplePopPage>(PageManager.Instance.GetTopStackPopPage()).BtnClicked(2);
			Assert.True(Engine.QuitRequested);
		}

		/// <summary>A weapon's page opens its upgrade page, whose material slot opens the picker of level-up materials.</summary>
		[Fact]
		public void WeaponUpgradeOpensWithItsMaterialPicker()
		{
			int weapon = StorageManager.Instance.weaponDict.Keys.First();
			PageManager.Instance.GoPage("WeaponInfoPage", weapon, false);
			Frames(2);
			Root.GetComponentInChildren<WeaponInfoPage>().OnClickUpgrade();
			Frames(2);
			Assert.Equal("WeaponUpgradePage", PageManager.Instance.GetCurPageName());
			Root.GetComponentInChildren<WeaponUpgradePage>()._upgradeWidget._addBtns[0].OnClick(0);
			Frames(2);
			Assert.Equal("WeaponLvUpSelectItemPage", PageManager.Instance.GetCurPageName());
		}

		/// <summary>The language page's switch changes the texts of the pages opened after it and is kept for the next start.</summary>
		[Fact]
		public void LanguageSwitchChangesNewPagesAndIsKept()
		{
			bool hadChoice = PlayerPrefs.HasKey("Language");
			string language = Localization.Instance.CurLanguage;
			try
			{
				PageManager.Instance.GoPage("LanguagePage");
				Frames(2);
				Array.Find(Root.GetComponentsInChildren<LanguageItem>(), item => item.GetLanguage() == "zh").OnClickChangeLanguage();
				Frames(40);
				Assert.Equal("zh", PlayerPrefs.GetString("Language"));
				PageManager.Instance.GoPage("AboutPage");
				Frames(2);
				Assert.StartsWith("当前版本", Root.GetComponentInChildren<AboutPage>()._lbCurrentVersion.Text);
			}
			finally
			{
				Localization.Instance.SwitchLanguage(language);
				if (!hadChoice)
				{
					PlayerPrefs.DeleteKey("Language");
				}
			}
		}

		/// <summary>
		/// The campaign's first stage as the player plays it from the hub: the survival page's Attack opens
		/// WeaponReplace, whose battle button (after the chapter's story) loads Loading and then the stage's
		/// scene, Level_1_1, built from its list. The player is created and a wave spawns its enemy; killing
		/// it wins (TaskManager), the close-up plays, the win page shows, and its OK returns to the hub.
		/// </summary>
		[Fact]
		public void CampaignStageRunsFromTheHubToItsWinAndBack()
		{
			bool finishTutorial = GlobalMiscData.FinishTutorial;
			int stage = SectionManager.Instance.CurLevelId;
			// As the tutorials leave the player (the first stage's tutorial variant is done).
			GlobalMiscData.FinishTutorial = true;
			try
			{
				if (PageManager.Instance.GetCurPageName() != "GameMainPage")
				{
					Play();
				}
				ClosePopPages();
				// After the first stage a player who hasn't played the second goes back to the hub
				// (PVEUIManager.CheckTutorialPhase), otherwise to the page the stage was chosen on.
				string back = StageManager.Instance.IsStageLevelPlayed(11020) ? "SurvivalModePage" : "GameMainPage";
				Root.GetComponentInChildren<GameMainPage>().OnSelectModeClicked(3);
				Frames(2);
				// The stage's widget on the page, tapped.
				EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_LevelSelected, DAO<Ixvovik.StageLevel>.GetById(11010));
				Root.GetComponentInChildren<SurvivalModePage>().AttackBtnClicked();
				Frames(2);
				Assert.Equal(11010, SectionManager.Instance.CurLevelId);
				Root.GetComponentInChildren<WeaponReplace>().GoBattleBtn();
				Frames(1);
				// A chapter's first stage tells its story first; the player taps through it.
				ChapterStoryPopPage story = UnityEngine.Object.FindObjectOfType<ChapterStoryPopPage>();
				if (story != null)
				{
					story.OnClickEvent(null);
				}
				// The wave comes out, and the battle's indicator shows once the player has reached cover.
				for (int i = 0; i < 200 && (Pawn.AlivedPawns.Count == 0 || !PVEUIManager.Instance.indicator.gameObject.activeInHierarchy); i++)
				{
					Frames(1);
				}
				Assert.Equal("Level_1_1", Engine.ActiveScene);
				ActionController player = ActorManager.Instance.LocalPlayer;
				Assert.Equal("Soldier", player.name);
				Assert.Equal(player.ConfigData.hp, player._hitPoint.Value);
				Assert.NotEmpty(Pawn.AlivedPawns);

				// The player's gun hits each enemy in the head until the level is won and its win page shows.
				HWeapon gun = player._aiAgent._weaponManager.MasterWeapon;
				WinPage win = null;
				for (int i = 0; i < 600 && win == null; i++)
				{
					foreach (Pawn bot in Pawn.AlivedPawns.ToArray())
					{
						Collider head = bot.transform.Find("Head").GetComponent<Collider>();
						gun.OnHitPawn(new RaycastHit { collider = head, distance = 10, point = head.transform.position }, Vector3.forward, false);
					}
					Frames(1);
					win = UnityEngine.Object.FindObjectOfType<WinPage>();
				}
				Assert.NotNull(win);
				Assert.Empty(Pawn.AlivedPawns);

				win.OnClickOK();
				for (int i = 0; i < 10 && PageManager.Instance.GetCurPageName() != back; i++)
				{
					Frames(1);
				}
				Assert.Equal("UIScene", Engine.ActiveScene);
				Assert.Equal(back, PageManager.Instance.GetCurPageName());
			}
			finally
			{
				GlobalMiscData.FinishTutorial = finishTutorial;
				// The stage the other areas' tests found selected.
				SectionManager.Instance.SetSubLevelId(stage);
			}
		}

		/// <summary>
		/// The stage lost as the player meets it: the chapter's story is told and marked seen before the tap goes on;
		/// the rifle soldiers' trees find the player, aim and fire until the player is down; the death close-up ends
		/// on the lose page, which gives the reason, and neither the stage nor gold is stored.
		/// </summary>
		[Fact]
		public void CampaignStageIsLostWhenTheSoldiersShootThePlayerDown()
		{
			bool finishTutorial = GlobalMiscData.FinishTutorial;
			int stage = SectionManager.Instance.CurLevelId;
			GlobalMiscData.FinishTutorial = true;
			try
			{
				if (PageManager.Instance.GetCurPageName() != "GameMainPage")
				{
					Play();
				}
				ClosePopPages();
				object score = Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11010)?["score"];
				int gold = Session.Money().Gold;
				Root.GetComponentInChildren<GameMainPage>().OnSelectModeClicked(3);
				Frames(2);
				EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_LevelSelected, DAO<Ixvovik.StageLevel>.GetById(11010));
				Root.GetComponentInChildren<SurvivalModePage>().AttackBtnClicked();
				Frames(2);
				Root.GetComponentInChildren<WeaponReplace>().GoBattleBtn();
				Frames(1);
				ChapterStoryPopPage story = UnityEngine.Object.FindObjectOfType<ChapterStoryPopPage>();
				if (story != null)
				{
					for (int i = 0; i < 200 && LocalDataManager.Instance.GetChapterStory(1, StoryType.Start) == 0; i++)
					{
						Frames(1);
					}
					Assert.Equal(1, LocalDataManager.Instance.GetChapterStory(1, StoryType.Start));
					story.OnClickEvent(null);
				}

				LosePage lose = null;
				for (int i = 0; i < 4000 && lose == null; i++)
				{
					Frames(1);
					lose = UnityEngine.Object.FindObjectOfType<LosePage>();
				}
				Assert.NotNull(lose);
				Assert.Equal(0, ActorManager.Instance.LocalPlayer._hitPoint.Value);
				Assert.Equal(Localization.Instance.GetText("result_dead"), lose._reasonText.text);
				Assert.NotEqual("result_dead", lose._reasonText.text);
				Assert.Equal(gold, Session.Money().Gold);
				Assert.Equal(score, Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11010)?["score"]);

				lose.OnClickBack();
				for (int i = 0; i < 10 && Engine.ActiveScene != "UIScene"; i++)
				{
					Frames(1);
				}
				Assert.Equal("UIScene", Engine.ActiveScene);
			}
			finally
			{
				GlobalMiscData.FinishTutorial = finishTutorial;
				SectionManager.Instance.SetSubLevelId(stage);
			}
		}
	}
}
