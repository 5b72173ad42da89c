using System;
using System.Collections.Generic;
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
			Session.ClosePopPages();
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

		/// <summary>The hub with no pop-up over it, played into when another test left the game elsewhere.</summary>
		static void Hub()
		{
			if (PageManager.Instance.GetCurPageName() != "GameMainPage")
			{
				Play();
			}
			ClosePopPages();
		}

		/// <summary>The team page (the hub's team button) with its first mercenary slot's button pressed: SelectLansquenetPage.</summary>
		static void OpenFirstMercenarySlot()
		{
			Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(1);
			Frames(2);
			CommandoPage teamPage = Root.GetComponentInChildren<CommandoPage>();
			teamPage.UpgradeChange(2);
			teamPage.UpBtnClicked();
			Frames(2);
		}

		/// <summary>
		/// Runs from the hub as the tutorials leave the player (the first stage's tutorial variant done), then gives back the
		/// tutorial flag and the stage the other areas' tests found selected.
		/// </summary>
		static void AfterTheTutorials(Action run)
		{
			bool finishTutorial = GlobalMiscData.FinishTutorial;
			int stage = SectionManager.Instance.CurLevelId;
			GlobalMiscData.FinishTutorial = true;
			try
			{
				Hub();
				run();
			}
			finally
			{
				GlobalMiscData.FinishTutorial = finishTutorial;
				SectionManager.Instance.SetSubLevelId(stage);
			}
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
			Hub();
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

		/// <summary>
		/// A part's button on the weapon's page opens the part's upgrade pop-up, showing the part, its level and its next
		/// level's cost.
		/// </summary>
		[Fact]
		public void WeaponPartButtonOpensThePartsUpgradeWithItsLevelAndCost()
		{
			WeaponData weapon = StorageManager.Instance.GetWeaponData(UserRoleManager.Instance.userRoleInfo.srvData.primary);
			PageManager.Instance.GoPage("WeaponInfoPage", weapon.props.id, false);
			Frames(2);
			Root.GetComponentInChildren<WeaponInfoPage>()._selectButtons[1].OnClick(1);
			Frames(2);
			WeaponEquipUpgradePage part = Root.GetComponentInChildren<WeaponEquipUpgradePage>();
			WeaponWidgetUpgrade cost = DAO<WeaponWidgetUpgrade>.GetInfoWithCondition("WeaponWidgetUpgrade", "type", weapon.type, "wtype", 2, "lv", weapon.props.widgets[1]);

			Assert.Equal(weapon.props.widgets[1].ToString(), part.transform.Find("BgImg/InfoWidget/LvValue").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal(cost.cost_gold.ToString(), part._consumeText.text);
			part.OnClose();
		}

		/// <summary>
		/// The star-up of a rifle in the bag (not equipped): the auto-fill puts two other rifles of its kind in the slots, not the
		/// rifle itself, and the confirmed star-up raises its star and takes those two.
		/// </summary>
		[Fact]
		public void StarUpAutoFillOfABagWeaponTakesItsCopiesNotTheWeapon()
		{
			Hub();
			List<Dictionary<string, object>> weapons = DataStore.Instance.Query("select * from player_weapon where player_id=?", Session.Pid);
			int gold = Session.Money().Gold;
			int rifle = (int)Session.Row("player_weapon", "player_id=? and weapon_id=101002 and equiped=0", Session.Pid)["id"];
			try
			{
				PageManager.Instance.GoPage("WeaponInfoPage", rifle, true);
				Frames(2);
				Root.GetComponentInChildren<WeaponInfoPage>().OnClickStarUpgrade();
				Frames(2);
				UpgradeWidget widget = Root.GetComponentInChildren<UpgradeWidget>();
				widget.OnClickAddFull();
				widget.OnClickUpgrade();
				Frames(1);
				Assert.IsType<SimplePopPage>(PageManager.Instance.GetTopStackPopPage()).BtnClicked(2);
				Frames(2);
				Assert.Equal(2, StorageManager.Instance.GetWeaponData(rifle).Star);
				Assert.Equal(weapons.Count - 2, DataStore.Instance.Query("select * from player_weapon where player_id=?", Session.Pid).Count);
			}
			finally
			{
				foreach (Dictionary<string, object> row in weapons)
				{
					Session.Sync("player_weapon", row);
				}
				DBManager.Instance.executeUpdate("update player_money set gold=? where player_id=?", gold, Session.Pid);
			}
		}

		/// <summary>A finished player's weapon levelled to its star's top level: the success page's close leaves the tutorials
		/// over and the upgrade page open (no weapon tutorial starts).</summary>
		[Fact]
		public void LevelUpToTheStarsTopLevelStartsNoTutorialOnceTheyAreOver()
		{
			Hub();
			object won = Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11020)?["status"];
			Session.SetStageStatus(11020, 1);
			Dictionary<string, List<Dictionary<string, object>>> kept = new[] { "player_weapon", "player_consumable", "player_money" }
				.ToDictionary(t => t, t => DataStore.Instance.Query("select * from " + t + " where player_id=?", Session.Pid));
			int rifle = (int)Session.Row("player_weapon", "player_id=? and weapon_id=101002 and equiped=0", Session.Pid)["id"];
			Dictionary<string, object> cards = Session.Row("player_consumable", "player_id=? and prop_id=3101", Session.Pid);
			cards["count"] = 60;
			Session.Sync("player_consumable", cards);
			try
			{
				PageManager.Instance.GoPage("WeaponInfoPage", rifle, true);
				Frames(2);
				Root.GetComponentInChildren<WeaponInfoPage>().OnClickUpgrade();
				Frames(2);
				UpgradeWidget widget = Root.GetComponentInChildren<UpgradeWidget>();
				widget.OnClickAddFull();
				widget.OnClickUpgrade();
				UpgradeSuccessPopPage success = null;
				for (int i = 0; i < 400 && success == null; i++)
				{
					Frames(1);
					success = Root.GetComponentInChildren<UpgradeSuccessPopPage>();
				}
				Assert.Equal(StorageManager.Instance.GetWeaponData(rifle).GetCurStarMaxLv(), StorageManager.Instance.GetWeaponData(rifle).Level);
				success.OnClose();
				Frames(2);
				Assert.Equal(TutorialPhase.End, GlobalMiscData.TutorialPhase);
				Assert.Equal("WeaponUpgradePage", PageManager.Instance.GetCurPageName());
			}
			finally
			{
				foreach (KeyValuePair<string, List<Dictionary<string, object>>> tbl in kept)
				{
					foreach (Dictionary<string, object> row in tbl.Value)
					{
						Session.Sync(tbl.Key, row);
					}
				}
				Session.SetStageStatus(11020, won == null ? 0 : (int)won);
			}
		}

		/// <summary>MainPage's events button: a first-week account's tabs (as loaded at login), the sign-in tab's button
		/// opens the sign-in, the lasting event's first mission goes to the campaign (their EventGoType).</summary>
		[Fact]
		public void EventsPageShowsTheEventsAndTheirButtonsGoWhereTheirGoTypeSays()
		{
			int created = Session.SetCreateTime(Session.Now);
			try
			{
				ActivityManager.Instance.LoadConfigData();
				PageManager.Instance.GoPage("MainPage");
				Frames(2);
				Root.GetComponentInChildren<MainPage>().OnClickActivity();
				Frames(2);
				ActivityPage page = Root.GetComponentInChildren<ActivityPage>();
				ActivityItemWidget[] tabs = page._rtTap.GetComponentsInChildren<ActivityItemWidget>();
				Assert.Equal(new[] { "Commander's Missions", "7-Day Sign-in", "Recruit Training" }, tabs.Select(t => t._lbTitle.Text));

				tabs[1].OnClickTap();
				page._content2.OnClickEnter();
				Assert.IsType<Sign7PopPage>(PageManager.Instance.GetTopStackPopPage()).OnClickClose();
				tabs[0].OnClickTap();
				page._content1._rtContent.GetChild(0).GetComponent<ActivityPropsItemWidget>().OnClickGo();
				Frames(2);
				Assert.Equal("SelectLevelPage", PageManager.Instance.GetCurPageName());
			}
			finally
			{
				Session.SetCreateTime(created);
				ActivityManager.Instance.LoadConfigData();
			}
		}

		/// <summary>The chapter page (kept hidden when left) left while its chapter header slides: opened again, its
		/// arrow still turns the chapter.</summary>
		[Fact]
		public void ChapterArrowTurnsAfterThePageWasLeftMidSlide()
		{
			StageSelect selected = StageManager.Instance.GetLastStageSelected();
			int chapter = 0;
			EventDispatcher.OnEvent changed = (hasCallback, options) =>
			{
				chapter = ((StageSelect)options[0]).cIndex;
				return null;
			};
			EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, changed);
			try
			{
				PageManager.Instance.GoPage("SelectLevelPage");
				Frames(2);
				Root.GetComponentInChildren<SelectLevelPage>().RightBtnClicked();
				Frames(1);
				PageManager.Instance.Back();
				Frames(2);
				PageManager.Instance.GoPage("SelectLevelPage");
				Frames(2);
				Root.GetComponentInChildren<SelectLevelPage>().RightBtnClicked();
				Frames(30);
				Assert.Equal(selected.cIndex + 1, chapter);
			}
			finally
			{
				EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_ChapterChanged, changed);
				PageManager.Instance.Back();
				Frames(2);
				StageManager.Instance.SaveLastStageSelected(selected);
			}
		}

		/// <summary>The boss page's arrow pressed again while its chapter widget slides is dropped by both, so the next
		/// press after the slide asks for the chapter after the one shown.</summary>
		[Fact]
		public void BossChapterArrowPressedMidSlideKeepsThePageOnTheWidgetsChapter()
		{
			GameObject go = new GameObject("BossLevelPage");
			go.AddComponent<RectTransform>();
			go.AddComponent<BossLevelSelectWidget>();
			BossLevelPage page = go.AddComponent<BossLevelPage>();
			int asked = 0;
			EventDispatcher.OnEvent seen = (hasCallback, options) =>
			{
				asked = (int)options[0];
				return null;
			};
			EventDispatcher.RegEvent(UIEventKeyDef.UI_BossLevel_Change, seen);
			try
			{
				page.OnRight();
				page.OnRight();
				Frames(30);
				page.OnRight();
				Assert.Equal(3, asked);
			}
			finally
			{
				EventDispatcher.UnRegEvent(UIEventKeyDef.UI_BossLevel_Change, seen);
				UnityEngine.Object.Destroy(go);
				Frames(1);
			}
		}

		/// <summary>MainPage's rank rewards button: the pop-up lists a rank list's rewards by rank.</summary>
		[Fact]
		public void RankRewardsListTheRewardsOfEachRankList()
		{
			PageManager.Instance.GoPage("MainPage");
			Frames(2);
			Root.GetComponentInChildren<MainPage>().OnClickRankAward();
			RankRewardsCaptionPopPage page = Root.GetComponentInChildren<RankRewardsCaptionPopPage>();
			page.OnClickPvpFriend();
			RankRewardsCaptionItem first = page._rtContent.GetChild(0).GetComponent<RankRewardsCaptionItem>();
			Assert.Equal("1st", first._lbNo.Text);
			Assert.Equal("50", first._items[0]._count.Text);
		}

		/// <summary>MainPage's notice button: the board shows the shipped notice; its events tab, of which the table holds
		/// none, opens empty, and the notices tab shows the notice again.</summary>
		[Fact]
		public void NoticeBoardOpensItsEmptyEventsTab()
		{
			PageManager.Instance.GoPage("MainPage");
			Frames(2);
			Root.GetComponentInChildren<MainPage>().OnClickAnnounce();
			AnnouncePage page = Root.GetComponentInChildren<AnnouncePage>();
			Assert.Equal("announce_content_1", page._details.Key);
			page.OnClickEvent();
			Assert.True(page._rectformEvent.gameObject.activeSelf);
			page.OnClickAnnouce();
			Assert.Equal("announce_content_1", page._details.Key);
			page.OnBack();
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
			AfterTheTutorials(() =>
			{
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
				IntoBattle();
				Assert.Equal("Level_1_1", Engine.ActiveScene);
				ActionController player = ActorManager.Instance.LocalPlayer;
				Assert.Equal("Soldier", player.name);
				Assert.Equal(player.ConfigData.hp, player._hitPoint.Value);
				// The mercenary in the team's first slot, whose squad skill is passive, gives the player its armor buff.
				UserRoleInfo role = UserRoleManager.Instance.userRoleInfo;
				LansquenetRoleInfo hawk = StorageManager.Instance.GetLansquenetData(role.srvData.slots[0]);
				Assert.Equal(role.roleAttr.defense + hawk.lansSkill.param1, player.ConfigData.armor);
				// The mercenary, a teammate too, gets it on his own.
				Pawn mercenary = UnityEngine.Object.FindObjectOfType<LansquenetAgent>().AcOwner;
				Assert.Equal(hawk.roleAttr.defense + hawk.lansSkill.param1, mercenary.ConfigData.armor);
				Assert.NotEmpty(Pawn.AlivedPawns);
				// The stage page's energy kit (WeaponReplace.AddEnergy) used once: the stage end takes it from the stock
				// it books it under (PVEGameManager.GetPropsParamString), and stores the score the win page shows.
				object score = Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11010)?["score"];
				int energyKits = Convert.ToInt32(Session.Row("player_consumable", "player_id=? and prop_id=?", Session.Pid, 3032)["count"]);
				UnityEngine.UI.Button kit = UnityEngine.Object.FindObjectsOfType<SkillUIItem>().Single(s => s.skillId == 1007).GetComponent<UnityEngine.UI.Button>();
				for (int i = 0; i < 200 && player.SkillMap[1007].UsedCount == 0; i++)
				{
					kit.onClick.Invoke();
					Frames(1);
				}

				// The mercenary's tree finds an enemy and fires at it till it falls, then finds the next.
				AIBehaviorAgent hawkAi = (AIBehaviorAgent)mercenary._aiAgent;
				for (int i = 0; i < 600 && (Pawn.AlivedPawns.Count != 1 || hawkAi.Target != Pawn.AlivedPawns[0]); i++)
				{
					Frames(1);
				}
				Assert.Equal(Pawn.AlivedPawns.Single(), hawkAi.Target);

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
				Assert.Equal(energyKits - 1, Convert.ToInt32(Session.Row("player_consumable", "player_id=? and prop_id=?", Session.Pid, 3032)["count"]));
				Session.Sync("player_consumable", new Dictionary<string, object> { { "player_id", Session.Pid }, { "prop_id", 3032 }, { "count", energyKits } });
				Assert.Equal(Math.Max(Convert.ToInt32(score ?? 0), int.Parse(win._scoreText.text)), Convert.ToInt32(Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11010)["score"]));

				win.OnClickOK();
				for (int i = 0; i < 10 && PageManager.Instance.GetCurPageName() != back; i++)
				{
					Frames(1);
				}
				Assert.Equal("UIScene", Engine.ActiveScene);
				Assert.Equal(back, PageManager.Instance.GetCurPageName());
			});
		}

		/// <summary>
		/// The stage lost as the player meets it: the chapter's story is told and marked seen before the tap goes on;
		/// the rifle soldiers' trees find the player, take cover at their spawn points' attack positions, throw grenades
		/// and fire until the player is down; the death close-up ends on the lose page, which gives the reason, and neither
		/// the stage nor gold is stored.
		/// </summary>
		[Fact]
		public void CampaignStageIsLostWhenTheSoldiersShootThePlayerDown()
		{
			AfterTheTutorials(() =>
			{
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
				// The squad stands down once it is in (as a challenge's end has it): the soldiers face the player alone.
				for (int i = 0; i < 200 && UnityEngine.Object.FindObjectOfType<LansquenetAgent>() == null; i++)
				{
					Frames(1);
				}
				UnityEngine.Object.FindObjectOfType<LansquenetManager>().DisableAllLansquenet();

				LosePage lose = null;
				bool tookCover = false;
				bool threwGrenade = false;
				for (int i = 0; i < 4000 && lose == null; i++)
				{
					Frames(1);
					lose = UnityEngine.Object.FindObjectOfType<LosePage>();
					foreach (Pawn bot in Pawn.AlivedPawns)
					{
						AIAttackPosition cover = ((AIBehaviorAgent)bot._aiAgent)._curAtkBunker;
						tookCover |= cover != null && cover.Used && cover.WillUsedObj == bot.gameObject;
					}
					threwGrenade |= Array.Exists(UnityEngine.Object.FindObjectsOfType<GrenadeController>(), g => g._acOwner is Pawn thrower && Pawn.AlivedPawns.Contains(thrower));
				}
				Assert.NotNull(lose);
				Assert.True(tookCover);
				Assert.True(threwGrenade);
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
			});
		}

		/// <summary>Opens chapter 1's stage N's page as the stage list does: its sub level selected.</summary>
		static void OpenStagePage(int stage)
		{
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
			SectionManager.Instance.SetSubLevelId(11000 + 10 * stage);
			PageManager.Instance.GoPage("WeaponReplace", new StageSelect(1, ChapterType.Normal, stage, LevelType.Normal), GlobalMiscData.GameMode.SinglePVE);
			Frames(2);
		}

		/// <summary>The stage page's battle button, the chapter's story tapped through (a chapter's first stage tells it
		/// first), and frames until the wave is out and the player has reached cover (the battle's indicator shows).</summary>
		static void IntoBattle()
		{
			Root.GetComponentInChildren<WeaponReplace>().GoBattleBtn();
			Frames(1);
			ChapterStoryPopPage story = UnityEngine.Object.FindObjectOfType<ChapterStoryPopPage>();
			if (story != null)
			{
				story.OnClickEvent(null);
			}
			for (int i = 0; i < 200 && (Pawn.AlivedPawns.Count == 0 || !PVEUIManager.Instance.indicator.gameObject.activeInHierarchy); i++)
			{
				Frames(1);
			}
		}

		/// <summary>
		/// Chapter 1's boss stage (1-9) as its stage page starts it: Level_1_9's level config (the rows of its resource
		/// path) spawns Mr J, and the God button's kill of him wins the stage, booked once.
		/// </summary>
		[Fact]
		public void BossStageSpawnsMrJAndIsWonWhenHeFalls()
		{
			AfterTheTutorials(() =>
			{
				OpenStagePage(9);
				Root.GetComponentInChildren<WeaponReplace>().GoBattleBtn();
				AIBoss_MrJ boss = null;
				for (int i = 0; i < 300 && (boss == null || !PVEUIManager.Instance.indicator.gameObject.activeInHierarchy); i++)
				{
					Frames(1);
					boss = UnityEngine.Object.FindObjectOfType<AIBoss_MrJ>();
				}
				Assert.Equal("Level_1_9", Engine.ActiveScene);
				Assert.NotNull(boss);

				int gold = Session.Money().Gold;
				PVEUIManager.Instance.control.OnClickGod();
				WinPage win = null;
				for (int i = 0; i < 600 && win == null; i++)
				{
					Frames(1);
					win = UnityEngine.Object.FindObjectOfType<WinPage>();
				}
				Assert.NotNull(win);
				// The stage is booked once: the gold the player got is the one gold loot the page lists.
				string got = (Session.Money().Gold - gold).ToString();
				Assert.Single(win.loots.GetComponentsInChildren<AwardWidget>(), a => a.countLabel.Text == got);
				win.OnClickOK();
				for (int i = 0; i < 10 && Engine.ActiveScene != "UIScene"; i++)
				{
					Frames(1);
				}
			});
		}

		/// <summary>
		/// The battle's move arrows at the first stage as its stage page starts it: right walks the cover route to the
		/// neighbouring bunker, where the gun fires again, and left walks back; the pause page's quit leaves the stage.
		/// </summary>
		[Fact]
		public void CoverMoveWalksToTheNeighbouringBunkerAndBack()
		{
			AfterTheTutorials(() =>
			{
				OpenStagePage(1);
				IntoBattle();
				AIPlayerBase player = (AIPlayerBase)ActorManager.Instance.LocalPlayer._aiAgent;
				Bunker first = player.CurrentBunker;
				Bunker next = first._rightBunker;
				PVEUIManager.Instance.control.OnRightBtnClick();
				for (int i = 0; i < 200 && (i == 0 || player.IsMoving()); i++)
				{
					Frames(1);
				}
				Assert.Equal(next, player.CurrentBunker);
				Assert.Equal(next.GetCoverPosition(), player.transform.position);

				HWeapon gun = player._weaponManager.MasterWeapon;
				int ammo = gun.CurrAmmo;
				PVEUIManager.Instance.control.OnFireBtnPress(null);
				Frames(30);
				PVEUIManager.Instance.control.OnFireBtnRelease(null);
				Assert.True(gun.CurrAmmo < ammo);

				PVEUIManager.Instance.control.OnLeftBtnClick();
				for (int i = 0; i < 200 && (i == 0 || player.IsMoving()); i++)
				{
					Frames(1);
				}
				Assert.Equal(first, player.CurrentBunker);
				Assert.Equal(first.GetCoverPosition(), player.transform.position);

				PVEUIManager.Instance.control.OnPauseBtnClick();
				UnityEngine.Object.FindObjectOfType<PausePage>().OnClickAbort();
				for (int i = 0; i < 10 && Engine.ActiveScene != "UIScene"; i++)
				{
					Frames(1);
				}
			});
		}

		/// <summary>
		/// The hub's Facebook share (FBshareClick): a player who has never shared has no module row 20 and
		/// is paid 30 diamonds for the first share; after that the button only shares.
		/// </summary>
		[Fact]
		public void HubFacebookSharePaysThirtyDiamondsTheFirstTimeOnly()
		{
			Hub();
			// A row that isn't a claimed share makes the button do nothing.
			PlayerModuleStatus shared = UserRoleManager.Instance.GetPlayerModuleStatus(20);
			Assert.True(shared == null || shared.int1 == 1);
			// As a player who has never shared (another test may have shared).
			UserRoleManager.Instance.PlayerMoudleStatus.Remove(20);
			DataStore.Instance.Query("delete from player_module_status where player_id=? and type=20", Session.Pid);
			int diamonds = Session.Money().Diamond;
			GameMainPage hub = Root.GetComponentInChildren<GameMainPage>();
			try
			{
				hub.FBshareClick();
				Assert.Equal(diamonds + 30, Session.Money().Diamond);
				Assert.Equal(1, UserRoleManager.Instance.GetPlayerModuleStatus(20).int1);

				hub.FBshareClick();
				Assert.Equal(diamonds + 30, Session.Money().Diamond);
			}
			finally
			{
				ClosePopPages();
				UserRoleManager.Instance.PlayerMoudleStatus.Remove(20);
				DataStore.Instance.Query("delete from player_module_status where player_id=? and type=20", Session.Pid);
				DBManager.Instance.executeUpdate("update player_money set diamond=? where player_id=?", diamonds, Session.Pid);
			}
		}

		/// <summary>
		/// The team page's join button on an empty mercenary slot opens SelectLansquenetPage, whose list is the
		/// player's roster ("N/300"); picking the hired mercenary there puts it in the slot.
		/// </summary>
		[Fact]
		public void MercenaryJoinsAnEmptySlotFromTheRoster()
		{
			Hub();
			Dictionary<string, object> team = Session.Row("player_team", "player_id=?", Session.Pid);
			object slot = team["slot1"];
			team["slot1"] = 0;
			Session.Sync("player_team", team);
			// The team's members switch once 1-1 is won.
			Session.SetStageStatus(11010, 1);
			try
			{
				OpenFirstMercenarySlot();
				SelectLansquenetPage page = Root.GetComponentInChildren<SelectLansquenetPage>();
				Assert.Equal(StorageManager.Instance.lansquenetDict.Count + "/300", page.lansListWidget.num.Text);

				page.GetComponentsInChildren<LansquenetItem>().First(c => c.gameObject.name.EndsWith("(Clone)")).ItemClicked();
				page.ReplaceBtnClicked();
				Frames(2);
				Assert.Equal(115, UserRoleManager.Instance.userRoleInfo.srvData.slots[0]);
			}
			finally
			{
				team["slot1"] = slot;
				Session.Sync("player_team", team);
				Session.SetStageStatus(11010, 0);
			}
		}

		/// <summary>
		/// The slot's compare pop-up, with a second mercenary picked in SelectLansquenetPage: it shows the one in the slot
		/// and the pick with their attributes, and its OK puts the pick in the slot.
		/// </summary>
		[Fact]
		public void MercenaryCompareShowsBothAndItsOkPutsThePickInTheSlot()
		{
			Hub();
			Dictionary<string, object> team = Session.Row("player_team", "player_id=?", Session.Pid);
			object slot = team["slot1"];
			Dictionary<string, object> spare = Session.Row("player_lansq", "id=?", 115);
			spare["id"] = 9902;
			Session.Sync("player_lansq", spare);
			Session.Sync("player_lansq_force", new Dictionary<string, object> { { "player_lansq_id", 9902 }, { "player_id", Session.Pid }, { "primary", 0 }, { "secondary", 0 }, { "lv_helmet", 1 }, { "lv_vest", 1 }, { "lv_uniform", 1 }, { "lv_boot", 1 }, { "lv_glove", 1 } });
			Session.SetStageStatus(11010, 1);
			try
			{
				OpenFirstMercenarySlot();
				// The roster cell's pick.
				EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_LansquenetSelected, true, 9902);
				Root.GetComponentInChildren<SelectLansquenetPage>().CompareBtnClicked();
				Frames(2);
				LansquenetComparePopPage compare = Root.GetComponentInChildren<LansquenetComparePopPage>();
				Assert.Equal(compare.equipedLansName.Key, compare.selectedLansName.Key);
				Assert.Equal(Mathf.CeilToInt(StorageManager.Instance.GetLansquenetData(9902).roleAttr.battlePower).ToString(), compare.selectedAttrLabels[0].text);

				compare.OkBtnClicked();
				Frames(2);
				Assert.Equal(9902, UserRoleManager.Instance.userRoleInfo.srvData.slots[0]);
			}
			finally
			{
				team["slot1"] = slot;
				Session.Sync("player_team", team);
				Session.SetStageStatus(11010, 0);
				DataStore.Instance.Query("delete from player_lansq where id=9902");
				DataStore.Instance.Query("delete from player_lansq_force where player_lansq_id=9902");
				StorageManager.Instance.lansquenetDict.Remove(9902);
			}
		}

		/// <summary>
		/// The team page's replace on the hero opens SelectAvatarPage, listing the costume in use; picking it there names it.
		/// </summary>
		[Fact]
		public void AvatarPageListsTheCostumeInUseAndAPickNamesIt()
		{
			Hub();
			Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(1);
			Frames(2);
			Root.GetComponentInChildren<CommandoBottomMenu>().ReplaceBtnClicked();
			Frames(2);
			SelectAvatarPage page = Root.GetComponentInChildren<SelectAvatarPage>();
			AvatarItemSelect item = page.GetComponentInChildren<AvatarItemSelect>();
			Assert.Equal("p017", item.equipTip.Key);

			item.ItemClicked();

			Assert.Equal(page.equipedSkinName.Text, page.selectedSkinName.Text);
		}

		/// <summary>
		/// The store from the hub once 1-3 is won: switching StoreItemsSubPage's tab to the consumables keeps the
		/// page up and lists the mall's consumables; buying one pays its price and delivers it.
		/// </summary>
		[Fact]
		public void StoreTabShowsTheConsumablesAndBuysOne()
		{
			Hub();
			Session.SetStageStatus(11030, 1);
			T_PlayerMoney money = Session.Money();
			try
			{
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(5);
				Frames(2);
				StoreItemsSubPage items = Root.GetComponentInChildren<StoreItemsSubPage>();
				items.SubWidgetBtnClicked(3);
				Frames(2);
				Assert.True(items.gameObject.activeInHierarchy);
				// The scroll's item prefab is an asset, not a card of the tab.
				Assert.All(items.GetComponentsInChildren<StoreConsumableItem>(), c => Assert.EndsWith("(Clone)", c.gameObject.name));
				StoreConsumableItem grenade = items.GetComponentsInChildren<StoreConsumableItem>().First(c => c.gameObject.name.EndsWith("(Clone)"));
				PurchaseItem goods = DAO<PurchaseItem>.GetById(1);
				int count = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, goods.item1_id).count;

				grenade.BuyBtnClicked();

				Assert.Equal(money.Gold - goods.price, Session.Money().Gold);
				Assert.Equal(count + goods.item1_num, StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, goods.item1_id).count);
			}
			finally
			{
				Session.SetStageStatus(11030, 0);
				DBManager.Instance.executeUpdate("update player_money set gold=? where player_id=?", money.Gold, Session.Pid);
			}
		}

		/// <summary>
		/// The storage's weapon list reuses its cells: a cell that showed an unequipped weapon (owner badge hidden) and
		/// is then given the equipped primary shows the badge again, as after a sale reloads the list.
		/// </summary>
		[Fact]
		public void StorageWeaponCellShowsTheOwnerBadgeWhenReusedForTheEquippedWeapon()
		{
			Hub();
			Dictionary<string, object> spare = Session.Row("player_weapon", "id=?", UserRoleManager.Instance.userRoleInfo.srvData.primary);
			int primary = (int)spare["id"];
			spare["id"] = 9901;
			spare["equiped"] = 0;
			Session.Sync("player_weapon", spare);
			try
			{
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(2);
				Frames(2);
				// The table's cell prefab is an asset, not a row of the list.
				Assert.All(Root.GetComponentInChildren<StorageWeaponWidget>().GetComponentsInChildren<WeaponItem>(), c => Assert.EndsWith("(Clone)", c.gameObject.name));
				WeaponItem cell = Root.GetComponentInChildren<StorageWeaponWidget>().GetComponentsInChildren<WeaponItem>().First(c => c.gameObject.name.EndsWith("(Clone)"));

				cell.Refresh(9901);
				Assert.False(cell._ownerIcon.activeSelf);
				cell.Refresh(primary);

				Assert.True(cell._ownerIcon.activeSelf);
			}
			finally
			{
				DataStore.Instance.Query("delete from player_weapon where id=9901");
				StorageManager.Instance.weaponDict.Remove(9901);
				PageManager.Instance.Back();
				Frames(2);
			}
		}

		/// <summary>
		/// The storage's fragment tab: a component's cell opens the exchange, listing the weapon the component makes and
		/// how many it takes.
		/// </summary>
		[Fact]
		public void ComponentExchangeListsTheWeaponTheComponentMakes()
		{
			Hub();
			Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(2);
			Frames(2);
			StoragePage storage = Root.GetComponentInChildren<StoragePage>();
			storage.SubPageBtnClicked(3);
			Frames(2);
			storage.GetComponentsInChildren<ComponentItem>().First(c => c.gameObject.name.EndsWith("(Clone)")).ItemClicked();
			Frames(2);
			ExchangeWeaponWidget row = Root.GetComponentInChildren<ComponentExchangePopPage>().GetComponentsInChildren<ExchangeWeaponWidget>().Single();
			FragmentCompose recipe = DAO<FragmentCompose>.GetInfoWithCondition("FragmentCompose", "source_id", 4501);

			Assert.Equal(Localization.Instance.GetText(DAO<WeaponInfo>.GetById(recipe.target_id).name), row.name.text);
			Assert.EndsWith(" / " + recipe.count, row.num.text);
		}

		/// <summary>
		/// The store's costume tab once 1-3 is won: a costume bought there (the shop writes it to player_decoration)
		/// counts as owned, so its cell drops the buy button.
		/// </summary>
		[Fact]
		public void StoreCostumeBoughtLosesItsBuyButton()
		{
			Hub();
			Session.SetStageStatus(11030, 1);
			T_PlayerMoney money = Session.Money();
			PurchaseItem helmet = DAO<PurchaseItem>.GetById(403);
			try
			{
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(5);
				Frames(2);
				StoreItemsSubPage items = Root.GetComponentInChildren<StoreItemsSubPage>();
				items.SubWidgetBtnClicked(2);
				Frames(2);
				StoreAvatarItem cell = items.GetComponentsInChildren<StoreAvatarItem>().First(c => c.gameObject.name.EndsWith("(Clone)") && c.avatarName.Key == DAO<Props>.GetById(helmet.item1_id).name);
				Assert.True(cell.buyBtn.gameObject.activeSelf);

				cell.BuyBtnClicked();
				Frames(2);

				Assert.False(cell.buyBtn.gameObject.activeSelf);
			}
			finally
			{
				Session.SetStageStatus(11030, 0);
				DataStore.Instance.Query("delete from player_decoration where player_id=? and prop_id=?", Session.Pid, helmet.item1_id);
				StorageManager.Instance.DecorationDataDic.Remove(helmet.item1_id);
				DBManager.Instance.executeUpdate("update player_money set gold=?, diamond=? where player_id=?", money.Gold, money.Diamond, Session.Pid);
			}
		}

		/// <summary>
		/// The store's other tabs from the hub's StoreBox button (the boxes' tab): each lists its goods and a buy on
		/// it pays their price through the shop: a box, a daily deal, a gift pack (whose result lists what it
		/// holds) and the fine weapons' gem card, which draws for gems.
		/// </summary>
		[Fact]
		public void StoreTabsListTheirGoodsAndABuyOnEachPaysItsPrice()
		{
			Hub();
			Session.SetStageStatus(11030, 1);
			T_PlayerMoney money = Session.Money();
			try
			{
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(6);
				Frames(2);
				StorePage store = Root.GetComponentInChildren<StorePage>();
				store.GetComponentsInChildren<StoreBoxItem>().First(c => c.gameObject.name.EndsWith("(Clone)")).BuyBtnClicked();
				int diamond = money.Diamond - DAO<PurchaseItem>.GetById(4).price;
				Assert.Equal(diamond, Session.Money().Diamond);
				// Once the box has landed (a second) its page lists the one thing that came out.
				Frames(35);
				StoreGetBoxPopPage boxResult = Root.GetComponentInChildren<StoreGetBoxPopPage>();
				Assert.Single(boxResult.giftContent.GetComponentsInChildren<AwardWidget>());
				boxResult.OkBtnClicked();
				// A weapon out of the box also shows on its own page.
				StoreGetWeaponPopPage weapon = Root.GetComponentInChildren<StoreGetWeaponPopPage>();
				if (weapon != null)
				{
					weapon.OkBtnClicked();
				}

				store.SubPageBtnClicked(2);
				Frames(2);
				StoreDailyItem deal = store.GetComponentsInChildren<StoreDailyItem>().First(c => c.gameObject.name.EndsWith("(Clone)"));
				deal.BuyBtnClicked();
				int gold = money.Gold - DAO<PurchaseItem>.GetById(10).price;
				Assert.Equal(gold, Session.Money().Gold);

				store.SubPageBtnClicked(3);
				Frames(2);
				store.GetComponentsInChildren<StoreGiftItem>().First(c => c.gameObject.name.EndsWith("(Clone)")).BuyBtnClicked();
				PurchaseItem gift = DAO<PurchaseItem>.GetById(11);
				diamond -= gift.price;
				Assert.Equal(diamond, Session.Money().Diamond);
				StoreGetGiftPackPopPage giftResult = Root.GetComponentInChildren<StoreGetGiftPackPopPage>();
				Assert.Equal(StoreManager.Instance.GetAwardsByGiftPackId(gift.id).Count, giftResult.giftContent.GetComponentsInChildren<AwardWidget>().Length);
				giftResult.OkBtnClicked();

				store.SubPageBtnClicked(0);
				Frames(2);
				store.GetComponentInChildren<StoreFineWeaponSubPage>().cardMiddle.BuyOneBtnClicked();
				Frames(2);
				Assert.Equal(diamond - StoreManager.Instance.GetDiamondBuyOne().price, Session.Money().Diamond);
				Root.GetComponentInChildren<StoreGetAwardPopPage>().OkBtnClicked();
			}
			finally
			{
				Session.SetStageStatus(11030, 0);
				DBManager.Instance.executeUpdate("update player_money set gold=?, diamond=? where player_id=?", money.Gold, money.Diamond, Session.Pid);
			}
		}

		/// <summary>
		/// The store's daily deals: with the day's ten refreshes used the refresh block is hidden, and after the daily
		/// reset the store opened again shows it.
		/// </summary>
		[Fact]
		public void StoreDailyRefreshBlockShowsAgainAfterTheDailyReset()
		{
			Hub();
			Session.SetStageStatus(11030, 1);
			PlayerModuleStatus refreshes = UserRoleManager.Instance.GetPlayerModuleStatus(6);
			int used = refreshes.int1;
			try
			{
				refreshes.int1 = 10;
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(6);
				Frames(2);
				StorePage store = Root.GetComponentInChildren<StorePage>();
				store.SubPageBtnClicked(2);
				Frames(2);
				StoreDailySubPage daily = store.GetComponentInChildren<StoreDailySubPage>();
				Assert.False(daily.refreshInfoObj.activeSelf);

				refreshes.int1 = 0;
				PageManager.Instance.Back();
				Frames(2);
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(6);
				Frames(2);
				store.SubPageBtnClicked(2);
				Frames(2);
				Assert.True(daily.refreshInfoObj.activeSelf);
			}
			finally
			{
				refreshes.int1 = used;
				Session.SetStageStatus(11030, 0);
			}
		}

		/// <summary>
		/// The store's detail pop-ups once 1-3 is won: the mercenary's shows its stats and skill, each fine weapons card's
		/// preview lists its weapons, and a gift pack's lists what it holds.
		/// </summary>
		[Fact]
		public void StoreDetailPopUpsShowTheirGoods()
		{
			Hub();
			Session.SetStageStatus(11030, 1);
			try
			{
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(5);
				Frames(2);
				StorePage store = Root.GetComponentInChildren<StorePage>();
				store.GetComponentInChildren<StoreItemsSubPage>().SubWidgetBtnClicked(1);
				Frames(2);
				store.GetComponentsInChildren<StoreAideItem>().First(c => c.gameObject.name.EndsWith("(Clone)")).ItemClicked();
				StoreAideDetailPopPage aide = Root.GetComponentInChildren<StoreAideDetailPopPage>();
				Assert.NotEmpty(aide.selectedAttrLabels);
				Assert.All(aide.selectedAttrLabels.Concat(aide.selectedAttrMaxLabels), l => Assert.NotEmpty(l.Text));
				// The last label is the skill avoid chance, a percent like the hit rate.
				Assert.EndsWith("%", aide.selectedAttrLabels[8].Text);
				Assert.EndsWith(Localization.Instance.GetText(StorageManager.Instance.GetProps(2001).desc), aide.desc.Text);
				aide.CloseBtnClicked();
				Frames(2);

				store.SubPageBtnClicked(0);
				Frames(2);
				StoreFineWeaponSubPage fine = store.GetComponentInChildren<StoreFineWeaponSubPage>();
				foreach (FineWeaponCardWidget card in new[] { fine.cardSmall, fine.cardMiddle })
				{
					card.DescBtnClicked();
					Frames(2);
					StoreWeaponPreViewPopPage preview = Root.GetComponentInChildren<StoreWeaponPreViewPopPage>();
					Assert.Contains(preview.weaponTableView.GetComponentsInChildren<WeaponPreviewCell>(), c => c.gameObject.name.EndsWith("(Clone)"));
					preview.CloseBtnClicked();
					Frames(2);
				}

				store.SubPageBtnClicked(3);
				Frames(2);
				store.GetComponentsInChildren<StoreGiftItem>().First(c => c.gameObject.name.EndsWith("(Clone)")).ItemClicked();
				StoreGiftDetailPopPage gift = Root.GetComponentInChildren<StoreGiftDetailPopPage>();
				Assert.Equal(StoreManager.Instance.GetAwardsByGiftPackId(11).Count, gift.GetComponentsInChildren<AwardWidget>().Length);
				gift.CloseBtnClicked();
				Frames(2);
			}
			finally
			{
				Session.SetStageStatus(11030, 0);
			}
		}

		/// <summary>
		/// The PK store from the PK page and the challenge store from its overview: the goods tab lists the store's weapon
		/// and fragment and a fragment's buy pays its price; the daily tab lists the daily deal, in place of the goods, and the
		/// next refresh's price and the refreshes left, which the goods tab hides. The storage's fragment tab then lists the
		/// fragments bought.
		/// </summary>
		[Fact]
		public void PKAndChallengeStoresListTheirGoodsAndABuyPaysItsPrice()
		{
			Hub();
			T_PlayerMoney money = Session.Money();
			int fragment = DAO<PurchaseItem>.GetById(201).price;
			try
			{
				PageManager.Instance.GoPage("PKSelectPage");
				Frames(2);
				Root.GetComponentInChildren<PKSelectPage>().OnClickShop();
				Frames(2);
				PKStorePage pk = Root.GetComponentInChildren<PKStorePage>();
				Assert.Single(pk.GetComponentsInChildren<StoreWeaponItem>());
				pk._weaponItemRoot.GetComponentInChildren<StoreFragmentItem>().Buy();
				Assert.Equal(money.Gold - fragment, Session.Money().Gold);
				pk.ChangeToDaily();
				Assert.Single(pk.GetComponentsInChildren<StoreDailyItem>());
				Assert.Empty(pk.GetComponentsInChildren<StoreWeaponItem>());
				Assert.NotEmpty(pk._refreshPriceText.text);
				// The goods tab shows none of the daily tab's refresh labels.
				pk.ChangeToStore();
				Assert.False(pk._refreshPriceText.gameObject.activeInHierarchy || pk._dailyCountText.gameObject.activeInHierarchy);
				PageManager.Instance.Back();
				Frames(2);

				Hub();
				Root.GetComponentInChildren<GameMainPage>().OnSelectModeClicked(2);
				Frames(2);
				Root.GetComponentInChildren<ChallengeOverviewPage>().OnStoreBtnClicked();
				Frames(2);
				ChallengeStorePage challenge = Root.GetComponentInChildren<ChallengeStorePage>();
				Assert.Single(challenge.GetComponentsInChildren<StoreWeaponItem>());
				challenge.storeScroll.GetComponentInChildren<StoreFragmentItem>().Buy();
				Assert.Equal(money.Gold - 2 * fragment, Session.Money().Gold);
				challenge.ChangeToDaily();
				Assert.Single(challenge.GetComponentsInChildren<StoreDailyItem>());
				Assert.Empty(challenge.GetComponentsInChildren<StoreWeaponItem>());
				Assert.NotEmpty(challenge.price.text);
				challenge.ChangeToStore();
				Assert.False(challenge.price.gameObject.activeInHierarchy || challenge.leftRefreshTimes.gameObject.activeInHierarchy);

				Hub();
				Root.GetComponentInChildren<GameMainPage>().PageBtnClicked(2);
				Frames(2);
				Root.GetComponentInChildren<StoragePage>().SubPageBtnClicked(3);
				Frames(2);
				StorageFragmentWidget fragments = Root.GetComponentInChildren<StorageFragmentWidget>();
				fragments.WeaponTypeSelectBtnClicked(1);
				Frames(2);
				Assert.Equal(Localization.Instance.GetText(StorageManager.Instance.GetProps(4001).name), fragments.GetComponentInChildren<FragmentItem>().name.Text);
			}
			finally
			{
				DBManager.Instance.executeUpdate("update player_money set gold=? where player_id=?", money.Gold, Session.Pid);
				Hub();
			}
		}

		/// <summary>
		/// A challenge as the player plays it from the hub: the overview's battle button opens WeaponReplace, whose
		/// battle button pays the entry gold and loads Challenge_1. Clearing the wave ends the stage (its gold paid
		/// by ChallengeEndService) and loads the next; the player's death offers a revival for diamonds, refused
		/// when they are too few and paid otherwise; the second death ends the run on the result page, whose OK
		/// returns to the overview showing the stored best score.
		/// </summary>
		[Fact]
		public void ChallengeRunsFromTheOverviewToItsResult()
		{
			Dictionary<string, object> money = Session.Row(Constant.tbl_player_money, "player_id=?", Session.Pid);
			Dictionary<string, object> record = Session.Row(Constant.tbl_player_challenge, "player_id=?", Session.Pid);
			Dictionary<string, object> hunter = Session.Row("player_daily_task", "player_id=? and task_id=1", Session.Pid);
			try
			{
				// The daily kill task (Challenge Hunter) not yet started.
				DataStore.Instance.Query("update player_daily_task set status=?, param1=? where player_id=? and task_id=1", (int)TaskState.Progress, 0, Session.Pid);
				// No best score yet.
				Dictionary<string, object> fresh = new Dictionary<string, object>(record);
				fresh["max_score"] = 0;
				Session.Sync(Constant.tbl_player_challenge, fresh);
				Hub();
				Root.GetComponentInChildren<GameMainPage>().OnSelectModeClicked(2);
				Frames(2);
				Root.GetComponentInChildren<ChallengeOverviewPage>().OnBattleBtnClicked();
				Frames(2);
				int lv = UserRoleManager.Instance.userRoleInfo.srvData.lv;
				Root.GetComponentInChildren<WeaponReplace>().GoBattleBtn();
				int gold = (int)money["gold"] - (500 + 5 * lv * lv);
				Assert.Equal(gold, Session.Money().Gold);
				// The wave comes out, and the battle's indicator shows once the player has reached cover.
				for (int i = 0; i < 200 && (Pawn.AlivedPawns.Count == 0 || !PVEUIManager.Instance.indicator.gameObject.activeInHierarchy); i++)
				{
					Frames(1);
				}
				Assert.Equal("Challenge_1", Engine.ActiveScene);
				ActionController player = ActorManager.Instance.LocalPlayer;

				// The player's gun hits each enemy in the head until the stage is won; the next stage loads.
				HWeapon gun = player._aiAgent._weaponManager.MasterWeapon;
				for (int i = 0; i < 600 && ChallengeManager.Instance.TotalStage == 0; i++)
				{
					foreach (Pawn bot in Pawn.AlivedPawns.ToArray())
					{
						Collider head = bot.transform.Find("Head").GetComponent<Collider>();
						gun.OnHitPawn(new RaycastHit { collider = head, distance = 10, point = head.transform.position }, Vector3.forward, false);
					}
					Frames(1);
				}
				Assert.Equal(1, ChallengeManager.Instance.TotalStage);
				// Both kills count toward the daily task, with no pause opened.
				Assert.Equal(2, (int)Session.Row("player_daily_task", "player_id=? and task_id=1", Session.Pid)["param1"]);
				Assert.True(Session.Money().Gold >= gold + DAO<Challenge>.GetById(1).gold);
				for (int i = 0; i < 900 && (ActorManager.Instance.LocalPlayer == player || Pawn.AlivedPawns.Count == 0); i++)
				{
					Frames(1);
				}
				Assert.Equal("Challenge_1", Engine.ActiveScene);
				Assert.NotEqual(player, ActorManager.Instance.LocalPlayer);
				Assert.NotEmpty(Pawn.AlivedPawns);

				// A kill in the second round scores by the round's grade (a headshot's kill and head scores) and counts
				// toward the daily task.
				player = ActorManager.Instance.LocalPlayer;
				gun = player._aiAgent._weaponManager.MasterWeapon;
				Pawn victim = Pawn.AlivedPawns[0];
				Assert.Equal(2, victim.ConfigData.level);
				LeveLScore row = DAO<LeveLScore>.GetById(2);
				int expected = ChallengeBattleDataManager.Instance.TotalScore + (int)(row.fKilledScore * victim.ConfigData.rewardScoreFactor + row.fShootHeadScore * victim.ConfigData.rewardScoreFactor);
				Collider victimHead = victim.transform.Find("Head").GetComponent<Collider>();
				for (int i = 0; i < 100 && Pawn.AlivedPawns.Contains(victim); i++)
				{
					gun.OnHitPawn(new RaycastHit { collider = victimHead, distance = 10, point = victimHead.transform.position }, Vector3.forward, false);
					Frames(1);
				}
				Assert.Equal(expected, ChallengeBattleDataManager.Instance.TotalScore);
				Assert.Equal(3, (int)Session.Row("player_daily_task", "player_id=? and task_id=1", Session.Pid)["param1"]);
				for (int i = 0; i < 900 && Pawn.AlivedPawns.Count == 0; i++)
				{
					Frames(1);
				}

				// An enemy's hits kill the player: the revival page asks the price of the run's first revival.
				Pawn enemy = Pawn.AlivedPawns[0];
				RevivalPage revival = PVEUIManager.Instance.gameObject.GetComponentInChildren<RevivalPage>(true);
				player._aiAgent.OnHit(enemy, player.ConfigData.hp * 100f, player.transform.position, Vector3.forward);
				for (int i = 0; i < 900 && !revival.gameObject.activeSelf; i++)
				{
					Frames(1);
				}
				Assert.True(revival.gameObject.activeSelf);
				int price = DAO<RevivalNeeds>.GetInfoWithCondition("RevivalNeeds", "times", 1).price;
				Assert.Equal(price.ToString(), revival._priceText.text);

				Dictionary<string, object> poor = new Dictionary<string, object>(money);
				poor["gold"] = Session.Money().Gold;
				poor["diamond"] = price - 1;
				Session.Sync(Constant.tbl_player_money, poor);
				revival.OnClickRevive();
				Frames(1);
				Assert.True(revival.gameObject.activeSelf);
				Assert.False(player.IsAlived);
				Assert.Equal(price - 1, Session.Money().Diamond);

				poor["diamond"] = price;
				Session.Sync(Constant.tbl_player_money, poor);
				revival.OnClickRevive();
				Frames(1);
				Assert.False(revival.gameObject.activeSelf);
				Assert.True(player.IsAlived);
				Assert.Equal(0, Session.Money().Diamond);
				// The death close-up gives the camera back: the player aims again.
				Assert.False(PVECameraController.Instance.IsLock);

				// The enemy hits again once the revival's invincibility is over; the second death has no revival
				// left and the run ends on its result page.
				ChallengeResult result = PVEUIManager.Instance.gameObject.GetComponentInChildren<ChallengeResult>(true);
				for (int i = 0; i < 900 && !result.gameObject.activeSelf; i++)
				{
					player._aiAgent.OnHit(enemy, player.ConfigData.hp * 100f, player.transform.position, Vector3.forward);
					Frames(1);
				}
				Assert.True(result.gameObject.activeSelf);
				int score = ChallengeBattleDataManager.Instance.TotalScore;
				Assert.True(score > 0);
				Assert.Equal("1", result._stageText.text);
				Assert.Equal(score.ToString(), result._scoreText.text);
				// The gold of the stage won, less the share a first stage of three withholds.
				int stageGold = DAO<Challenge>.GetById(1).gold;
				Assert.Equal((stageGold - (int)Mathf.Round(stageGold * 2 / 3f)).ToString(), result._goldText.text);
				// The more drops' row reads its round.
				result.OnClickMoreDrops();
				Frames(1);
				Assert.Equal("Stage 1", PVEUIManager.Instance.GetComponentInChildren<LevelDrop>().title.text);

				result.OnClickOK();
				for (int i = 0; i < 20 && PageManager.Instance.GetCurPageName() != "ChallengeOverviewPage"; i++)
				{
					Frames(1);
				}
				Assert.Equal("ChallengeOverviewPage", PageManager.Instance.GetCurPageName());
				Assert.Equal(score, (int)Session.Row(Constant.tbl_player_challenge, "player_id=?", Session.Pid)["max_score"]);
				Assert.Equal(score.ToString(), Root.GetComponentInChildren<ChallengeOverviewPage>().record.Text);
			}
			finally
			{
				Session.Sync(Constant.tbl_player_money, money);
				Session.Sync(Constant.tbl_player_challenge, record);
				DataStore.Instance.Query("update player_daily_task set status=?, param1=? where player_id=? and task_id=1", hunter["status"], hunter["param1"], Session.Pid);
			}
		}
	}
}
