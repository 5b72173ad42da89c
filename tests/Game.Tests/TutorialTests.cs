using System;
using System.Collections.Generic;
using System.Linq;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	/// <summary>
	/// The first run of a new install: Play offline sends the player to the Tutorial02 battle (EnterPage), whose
	/// tutorial (TutorialGunFire, then TutorialSubWeapon) is played as it asks until the boss Balu falls; its last
	/// dialog leads to the hub, with the later-launch flag stored. Balu's death clears the player's team and
	/// mercenaries, so those rows are put back afterwards with the flags the run changes. Then the hub's UI tutorials that
	/// follow, led tap by tap.
	/// </summary>
	public class TutorialTests : IDisposable
	{
		static readonly string[] Tables = { "player_team", "player_lansq", "player_lansq_force" };
		// The store flags that the first run sets (EnterPage).
		static readonly string[] StoreKeys = { "com.zenvazo_5", "com.zenvazo_6", "com.zenvazo_7" };

		readonly bool hasNetWork = GameRoot.HasNetWork;
		readonly bool needNetWork = GlobalMiscData.NeedNetWork;
		readonly int phase;
		readonly int stage = SectionManager.Instance.CurLevelId;
		readonly string startPage;
		readonly int[] slots;
		readonly int created;
		readonly Dictionary<string, List<Dictionary<string, object>>> rows = new Dictionary<string, List<Dictionary<string, object>>>();
		readonly Dictionary<string, string> storeFlags = StoreKeys.Where(PlayerPrefs.HasKey).ToDictionary(k => k, k => PlayerPrefs.GetString(k));

		public TutorialTests()
		{
			Session.Start();
			startPage = PageManager.Instance.GetCurPageName();
			phase = PlayerPrefs.GetInt(PhaseKey);
			slots = (int[])UserRoleManager.Instance.userRoleInfo.srvData.slots.Clone();
			created = (int)Session.Row("player", "id=?", Session.Pid)["create_time"];
			foreach (string tbl in Tables)
			{
				rows[tbl] = DataStore.Instance.Query("select * from " + tbl + " where player_id=?", Session.Pid);
			}
		}

		public void Dispose()
		{
			foreach (string tbl in Tables)
			{
				DBManager.Instance.executeUpdate("delete from " + tbl + " where player_id=?", Session.Pid);
				foreach (Dictionary<string, object> row in rows[tbl])
				{
					DBManager.Instance.executeUpdate("insert into " + tbl + " (" + string.Join(", ", row.Keys.Select(k => "\"" + k + "\"")) + ") values (" + string.Join(", ", row.Keys.Select(k => "?")) + ")", row.Values.ToArray());
				}
			}
			foreach (string key in StoreKeys)
			{
				if (storeFlags.ContainsKey(key))
				{
					PlayerPrefs.SetString(key, storeFlags[key]);
				}
				else
				{
					PlayerPrefs.DeleteKey(key);
				}
			}
			// The first run's login writes the player's time (UpdatePtimeService).
			Session.SetCreateTime(created);
			UserRoleManager.Instance.userRoleInfo.srvData.slots = slots;
			StorageManager.Instance.InitLansquenetData();
			GameRoot.HasNetWork = hasNetWork;
			GlobalMiscData.NeedNetWork = needNetWork;
			PlayerPrefs.SetInt(PhaseKey, phase);
			SectionManager.Instance.SetSubLevelId(stage);
			// The achievements the kills finished pop over the hub.
			Session.ClosePopPages();
			// The hub's UI tutorial that the run started, and its widgets over the hub.
			EndHubTutorial();
			Booter._isUnderMask = false;
			// Back to the page the test found, for the other areas' tests.
			PageManager.Instance.GoPage(startPage, false);
			Frames(2);
		}

		static string PhaseKey
		{
			get { return "TutorialPhase" + Session.Pid; }
		}

		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Engine.RunFrame();
			}
		}

		/// <summary>Runs frames until the condition holds, at most the given number.</summary>
		static void FramesUntil(Func<bool> done, int max)
		{
			for (int i = 0; i < max && !done(); i++)
			{
				Engine.RunFrame();
			}
		}

		/// <summary>Bursts of fire, the fire button held and let go, until the condition holds.</summary>
		static void FireUntil(BattleControl control, Func<bool> done, int bursts)
		{
			for (int i = 0; i < bursts && !done(); i++)
			{
				if (control.Fire.gameObject.activeInHierarchy)
				{
					control.OnFireBtnPress(null);
					Frames(15);
					control.OnFireBtnRelease(null);
				}
				Frames(20);
			}
		}

		static T Active<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
		}

		/// <summary>Ends the hub's UI tutorial and takes its widgets off the hub.</summary>
		static void EndHubTutorial()
		{
			UnityEngine.Object.Destroy(GameObject.Find("TutorialManager"));
			// Every phase that ran made its own (a phase that hands on leaves its hidden ones).
			Transform root = GameObject.Find("MainUIRoot").transform;
			for (int i = 0; i < root.childCount; i++)
			{
				if (new[] { "maskPanel_1(Clone)", "popTips(Clone)", "tutorialArrow(Clone)", "TutorialDialog(Clone)" }.Contains(root.GetChild(i).name))
				{
					UnityEngine.Object.Destroy(root.GetChild(i).gameObject);
				}
			}
			Frames(1);
		}

		/// <summary>The widget that the hub tutorial's mask holds up (it moves the pointed-at widget into itself).</summary>
		/// <summary>The hub with no pop-up over it, opened again when another test left the game on another page.</summary>
		static void Hub()
		{
			if (PageManager.Instance.GetCurPageName() != "GameMainPage")
			{
				PageManager.Instance.GoPage("GameMainPage", false);
				Frames(2);
			}
			Session.ClosePopPages();
		}

		/// <summary>
		/// The hub's UI tutorial of the phase, started as the hub starts it for the phase it finds, with the team page kept
		/// on the hero's tab (another visit may have left it on a mercenary's); returns once its first dialog shows.
		/// </summary>
		static void StartHubTutorial(TutorialPhase phase)
		{
			EndHubTutorial();
			GameObject.Find("MainUIRoot").GetComponentInChildren<GameMainPage>().PageBtnClicked(1);
			Frames(2);
			GameObject.Find("MainUIRoot").GetComponentInChildren<CommandoPage>().UpgradeChange(1);
			PageManager.Instance.GoPage("GameMainPage", false);
			Frames(2);
			PlayerPrefs.SetInt(PhaseKey, (int)phase);
			EndHubTutorial();
			TutorialManager.CreateUITutorial();
			FramesUntil(() => Active<TutorialDialog>() != null, 100);
		}

		static bool Pointed(string name)
		{
			return GameObject.Find("MainUIRoot/maskPanel_1(Clone)/" + name) != null;
		}

		[Fact]
		public void FirstPlayRunsTutorial02ToTheBossAndTheHub()
		{
			// A new install: no later-launch flag, so Play goes offline to the tutorial battle.
			GlobalMiscData.NeedNetWork = false;
			GameRoot.HasNetWork = false;
			if (PageManager.Instance.GetCurPageName() != "EnterPage")
			{
				PageManager.Instance.GoPage("EnterPage", false);
				Frames(2);
			}
			GameObject.Find("MainUIRoot").GetComponentInChildren<EnterPage>().LoginNormalClicked();
			FramesUntil(() => Engine.ActiveScene == "Tutorial02" && PVEUIManager.Instance != null, 20);
			Assert.Equal("Tutorial02", Engine.ActiveScene);
			Assert.Equal(1020, SectionManager.Instance.CurLevelId);
			Frames(30);
			Assert.IsType<TutorialGunFire>(TutorialManager.UIInstance.Phases);
			BattleControl control = PVEUIManager.Instance.control;

			// The battle UI's guide trigger shows the new player's panel; its button starts the gun step.
			GameObject.Find("BattleUI/control/NewPlayerGuild").GetComponent<AddListener>().OnClick();
			FramesUntil(() => Active<NewPlayerGuildPanel>() != null, 150);
			Active<NewPlayerGuildPanel>().OnClick();
			// The aim finds the first melee bot and the fire button shows; firing kills both bots.
			FramesUntil(() => control.Fire.gameObject.activeInHierarchy, 400);
			Assert.True(control.Fire.gameObject.activeInHierarchy);
			FireUntil(control, () => control.Reload.gameObject.activeInHierarchy, 40);
			Assert.True(control.Reload.gameObject.activeInHierarchy);
			control.OnReloadBtnClick();
			FramesUntil(() => TutorialManager.UIInstance.Phases is TutorialSubWeapon, 100);
			Assert.IsType<TutorialSubWeapon>(TutorialManager.UIInstance.Phases);
			Assert.Equal(TutorialPhase.Switch_SubWeapon, GlobalMiscData.TutorialPhase);

			// Balu stands; the medkit is pointed at and used on the wounded player.
			ActionController player = ActorManager.Instance.LocalPlayer;
			FramesUntil(() => control.positions[0].gameObject.activeInHierarchy, 1000);
			float hp = player.HpPercent;
			control.positions[0].GetComponentInChildren<Button>().onClick.Invoke();
			FramesUntil(() => player.HpPercent > hp, 150);
			Assert.True(player.HpPercent > hp);

			// Shooting Balu fills the energy; then the sub-weapon switch is pointed at and tapped, the sub-weapon
			// fired, and the gun taken back.
			FireUntil(control, () => control.NewWeaponSwitch.gameObject.activeInHierarchy, 100);
			Assert.True(player.ConfigData.sp > 10000);
			Assert.True(control.NewWeaponSwitch.gameObject.activeInHierarchy);
			control.OnWeaponChangeBtnClick();
			Frames(30);
			Assert.Equal(2, player._aiAgent._weaponManager.WeaponChangeState);
			control.OnFireBtnPress(null);
			Frames(15);
			control.OnFireBtnRelease(null);
			Frames(60);
			control.OnWeaponChangeBtnClick();
			Frames(60);

			// Balu falls; the last dialog says to take cover and fight back, and leads to the hub.
			TutorialDialog dialog = null;
			FireUntil(control, () => (dialog = Active<TutorialDialog>()) != null, 300);
			Assert.NotNull(dialog);
			Assert.Equal(Localization.Instance.GetText("guide017"), dialog.content.text);
			Assert.True(GlobalMiscData.NeedNetWork);
			dialog.OnClickConfirm();
			FramesUntil(() => Engine.ActiveScene == "UIScene" && PageManager.Instance.GetCurPageName() == "GameMainPage", 30);
			Assert.Equal("GameMainPage", PageManager.Instance.GetCurPageName());
			Assert.Equal(1, PlayerPrefs.GetInt("PREFS_NEED_NETWORK"));
		}

		/// <summary>
		/// Stage 1-1 after the first run's hub tutorial, as its stage page starts it, at the cover tutorial's phase: the
		/// stage loads its tutorial variant, whose manager runs TutorialHide. Hurt, the player takes cover and is told to
		/// move to the next cover; moved there, the first kill ends the tutorial and marks it finished.
		/// </summary>
		[Fact]
		public void FirstStageRunsTheCoverTutorialAndMarksTheTutorialsFinished()
		{
			bool finished = GlobalMiscData.FinishTutorial;
			GlobalMiscData.FinishTutorial = false;
			try
			{
				Hub();
				// The phase that the stage page sets for a player who has won no stage yet.
				PlayerPrefs.SetInt(PhaseKey, (int)TutorialPhase.Gun_Combat_Usage);
				PageManager.Instance.GoPage("WeaponReplace", new StageSelect(1, ChapterType.Normal, 1, LevelType.Normal), GlobalMiscData.GameMode.SinglePVE);
				Frames(2);
				GameObject.Find("MainUIRoot").GetComponentInChildren<WeaponReplace>().GoBattleBtn();
				Frames(1);
				UnityEngine.Object.FindObjectOfType<ChapterStoryPopPage>()?.OnClickEvent(null);
				FramesUntil(() => TutorialManager.UIInstance?.Phases is TutorialHide, 100);
				Assert.Equal("Level_1_1", Engine.ActiveScene);
				Assert.IsType<TutorialHide>(TutorialManager.UIInstance.Phases);

				FramesUntil(() => GlobalMiscData.TutorialPhase == TutorialPhase.Gun_Combat_Usage_End, 1000);
				BattleControl control = PVEUIManager.Instance.control;
				Assert.True(control.MoveRight.gameObject.activeInHierarchy);
				control.OnRightBtnClick();
				HWeapon gun = ActorManager.Instance.LocalPlayer._aiAgent._weaponManager.MasterWeapon;
				for (int i = 0; i < 300 && !GlobalMiscData.FinishTutorial; i++)
				{
					foreach (Pawn bot in Pawn.AlivedPawns.ToArray())
					{
						Collider head = bot.transform.Find("Head").GetComponent<Collider>();
						gun.OnHitPawn(new RaycastHit { collider = head, distance = 10, point = head.transform.position }, Vector3.forward, false);
					}
					Frames(1);
				}
				Assert.Equal(1, PlayerPrefs.GetInt("PREFS_FinishTutorial"));
				PageManager.Instance.GoScene("UIScene", "GameMainPage");
				FramesUntil(() => Engine.ActiveScene == "UIScene" && PageManager.Instance.GetCurPageName() == "GameMainPage", 30);
			}
			finally
			{
				GlobalMiscData.FinishTutorial = finished;
			}
		}

		/// <summary>
		/// The hub's upgrade tutorial after the first stage (TutorialUpgradePlayer), from what Tutorial02 leaves (an empty
		/// team, and of the mercenaries only the one Balu's death keeps), for a hero whose helmet is not upgraded: its
		/// dialog, then each tap leads on to the next widget it points at, from the team button to the hero's page, the
		/// helmet's upgrade page, its close button, the role page's back button, the mercenaries' button, the empty slot's
		/// join button, the roster's mercenary and the replace button, which puts it in the slot; the last dialog ends it.
		/// </summary>
		[Fact]
		public void HubUpgradeTutorialLeadsFromTheTeamButtonToTheMercenaries()
		{
			FirstPlayRunsTutorial02ToTheBossAndTheHub();
			Hub();
			// The first stage won, which opens the hero's upgrade.
			object won = Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11010)?["status"];
			Session.SetStageStatus(11010, 1);
			// An achievement ready to claim is pointed at before the dialog; none is, here.
			List<Dictionary<string, object>> claimable = DataStore.Instance.Query("select achive_id from player_achivement where player_id=? and status=2", Session.Pid);
			DBManager.Instance.executeUpdate("update player_achivement set status=1 where player_id=? and status=2", Session.Pid);
			UserRoleSrvData player = UserRoleManager.Instance.userRoleInfo.srvData;
			int helmet = player.equips[0];
			player.equips[0] = 1;
			try
			{
				StartHubTutorial(TutorialPhase.Player_Upgrade);
				Assert.IsType<TutorialUpgradePlayer>(TutorialManager.UIInstance.Phases);
				Assert.Equal(Localization.Instance.GetText("guide122"), Active<TutorialDialog>().content.text);
				Active<TutorialDialog>().OnClickConfirm();
				FramesUntil(() => Pointed("teamButton"), 100);
				Assert.True(Pointed("teamButton"));

				GameObject.Find("MainUIRoot").GetComponentInChildren<GameMainPage>().PageBtnClicked(1);
				FramesUntil(() => Pointed("updatePlayerButton"), 200);
				Assert.True(Pointed("updatePlayerButton"));
				// The team page has come in before the next tap.
				Frames(30);
				GameObject.Find("MainUIRoot").GetComponentInChildren<CommandoPage>().UpgradeBtnClicked();
				FramesUntil(() => Pointed("HelmetButton"), 200);
				Assert.True(Pointed("HelmetButton"));
				GameObject.Find("MainUIRoot/maskPanel_1(Clone)/HelmetButton").GetComponent<UpgradeEquipWidget>().BtnClicked();
				FramesUntil(() => Pointed("oneClickButton"), 200);
				Assert.True(Pointed("oneClickButton"));
				GameObject.Find("MainUIRoot").GetComponentInChildren<EquipmentUpgradePage>().Close();
				FramesUntil(() => Pointed("BackButton"), 200);
				Assert.Equal(Localization.Instance.GetText("guide031"), Active<TutorialPopTip>().content.text);
				GameObject.Find("MainUIRoot/maskPanel_1(Clone)/BackButton").GetComponent<TopMenu>().BackBtnClicked();
				FramesUntil(() => Pointed("LansqBtn"), 200);
				Assert.Equal("TeamPage", PageManager.Instance.GetCurPageName());
				Assert.True(Pointed("LansqBtn"));

				GameObject.Find("MainUIRoot").GetComponentInChildren<CommandoPage>().UpgradeChange(2);
				FramesUntil(() => Pointed("UpLansq"), 200);
				GameObject.Find("MainUIRoot").GetComponentInChildren<CommandoPage>().UpBtnClicked();
				FramesUntil(() => Pointed("cellPrefab(Clone)"), 200);
				Assert.True(Pointed("cellPrefab(Clone)"));
				GameObject.Find("MainUIRoot/maskPanel_1(Clone)/cellPrefab(Clone)").GetComponent<LansquenetItem>().ItemClicked();
				FramesUntil(() => Pointed("replaceBtn"), 200);
				GameObject.Find("MainUIRoot").GetComponentInChildren<SelectLansquenetPage>().ReplaceBtnClicked();
				FramesUntil(() => Active<TutorialDialog>() != null, 200);
				Assert.Equal(Localization.Instance.GetText("guide123"), Active<TutorialDialog>().content.text);
				Assert.Equal(115, UserRoleManager.Instance.userRoleInfo.srvData.slots[0]);
				Active<TutorialDialog>().OnClickConfirm();
				Frames(30);
				Assert.Equal("GameMainPage", PageManager.Instance.GetCurPageName());
			}
			finally
			{
				player.equips[0] = helmet;
				Session.SetStageStatus(11010, won == null ? 0 : (int)won);
				foreach (Dictionary<string, object> row in claimable)
				{
					DBManager.Instance.executeUpdate("update player_achivement set status=2 where player_id=? and achive_id=?", Session.Pid, row["achive_id"]);
				}
			}
		}

		/// <summary>
		/// The hub's weapon tutorial after stage 1-2 (TutorialWeaponSelect): its dialog, the team button, the change-weapon
		/// button (the hero's weapon picker), the first weapon in the picker's list, a spare rifle in the bag, and the equip
		/// button; that rifle is equipped and the tutorial hands on to the weapon upgrade (TutorialUpgradeWeapon).
		/// </summary>
		[Fact]
		public void HubWeaponTutorialEquipsTheSpareRifleAndHandsOnToTheWeaponUpgrade()
		{
			Hub();
			// Stages 1-1 and 1-2 won, which opens the weapon switch.
			object[] won = { Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11010)?["status"], Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11020)?["status"] };
			Session.SetStageStatus(11010, 1);
			Session.SetStageStatus(11020, 1);
			List<Dictionary<string, object>> claimable = DataStore.Instance.Query("select achive_id from player_achivement where player_id=? and status=2", Session.Pid);
			DBManager.Instance.executeUpdate("update player_achivement set status=1 where player_id=? and status=2", Session.Pid);
			int primary = UserRoleManager.Instance.userRoleInfo.srvData.primary;
			List<object> spares = DataStore.Instance.Query("select id from player_weapon where player_id=? and equiped=0", Session.Pid).Select(r => r["id"]).ToList();
			try
			{
				StartHubTutorial(TutorialPhase.Weapon_Select);
				Assert.IsType<TutorialWeaponSelect>(TutorialManager.UIInstance.Phases);
				Active<TutorialDialog>().OnClickConfirm();
				FramesUntil(() => Pointed("teamButton"), 100);
				Assert.True(Pointed("teamButton"));

				GameObject.Find("MainUIRoot").GetComponentInChildren<GameMainPage>().PageBtnClicked(1);
				FramesUntil(() => Pointed("changeWeaponButton"), 200);
				Assert.True(Pointed("changeWeaponButton"));
				GameObject.Find("MainUIRoot").GetComponentInChildren<CommandoPage>()._MainWeapon.OnEnterPriStore();
				FramesUntil(() => Pointed("cellPrefab(Clone)"), 200);
				Assert.True(Pointed("cellPrefab(Clone)"));
				GameObject.Find("MainUIRoot/maskPanel_1(Clone)/cellPrefab(Clone)").GetComponent<WeaponItem>().ItemClicked();
				FramesUntil(() => Pointed("changeWeaponButton"), 200);
				Assert.True(Pointed("changeWeaponButton"));
				GameObject.Find("MainUIRoot").GetComponentInChildren<SelectWeaponPage>().ReplaceBtnClicked();
				FramesUntil(() => TutorialManager.UIInstance.Phases is TutorialUpgradeWeapon, 200);
				Assert.IsType<TutorialUpgradeWeapon>(TutorialManager.UIInstance.Phases);
				Assert.Equal(TutorialPhase.Weapon_Upgrade, GlobalMiscData.TutorialPhase);
				Assert.Contains(UserRoleManager.Instance.userRoleInfo.srvData.primary, spares);
				Assert.Equal("TeamPage", PageManager.Instance.GetCurPageName());
			}
			finally
			{
				StorageManager.Instance.ReqEquipWeaponChange(0, WeaponPosType.Primary, primary, () => { }, (ec, em) => { });
				Session.SetStageStatus(11010, won[0] == null ? 0 : (int)won[0]);
				Session.SetStageStatus(11020, won[1] == null ? 0 : (int)won[1]);
				foreach (Dictionary<string, object> row in claimable)
				{
					DBManager.Instance.executeUpdate("update player_achivement set status=2 where player_id=? and achive_id=?", Session.Pid, row["achive_id"]);
				}
			}
		}

		/// <summary>
		/// The hub's weapon upgrade tutorial that follows (TutorialUpgradeWeapon), for a hero with a level-1 rifle, two more of its
		/// kind and 60 weapon cards in the bag: its dialog, the team button, the weapon's upgrade, the cards' auto-fill and the upgrade to the star's
		/// top level, whose success page hands on to the star-up (auto-fill with the two rifles, upgrade, confirmation, success
		/// page), and the last dialog, which ends the tutorials.
		/// </summary>
		[Fact]
		public void HubWeaponUpgradeTutorialLevelsAndStarsUpTheRifleAndEndsTheTutorials()
		{
			Hub();
			object[] won = { Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11010)?["status"], Session.Row("player_stage_level", "player_id=? and stage_level_id=?", Session.Pid, 11020)?["status"] };
			Session.SetStageStatus(11010, 1);
			Session.SetStageStatus(11020, 1);
			Dictionary<string, List<Dictionary<string, object>>> kept = new[] { "player_weapon", "player_consumable", "player_money", "player_force", "player_achivement" }
				.ToDictionary(t => t, t => DataStore.Instance.Query("select * from " + t + " where player_id=?", Session.Pid));
			DBManager.Instance.executeUpdate("update player_achivement set status=1 where player_id=? and status=2", Session.Pid);
			int rifle = (int)Session.Row("player_weapon", "player_id=? and weapon_id=101002 and equiped=0", Session.Pid)["id"];
			// Weapon cards for the star's top level (4500 exp).
			Dictionary<string, object> cards = Session.Row("player_consumable", "player_id=? and prop_id=3101", Session.Pid);
			cards["count"] = 60;
			Session.Sync("player_consumable", cards);
			try
			{
				StorageManager.Instance.ReqEquipWeaponChange(0, WeaponPosType.Primary, rifle, () => { }, (ec, em) => { });
				StartHubTutorial(TutorialPhase.Weapon_Upgrade);
				Assert.IsType<TutorialUpgradeWeapon>(TutorialManager.UIInstance.Phases);
				Active<TutorialDialog>().OnClickConfirm();
				FramesUntil(() => Pointed("teamButton"), 100);
				Assert.True(Pointed("teamButton"));
				GameObject.Find("MainUIRoot").GetComponentInChildren<GameMainPage>().PageBtnClicked(1);
				FramesUntil(() => Pointed("masterWeapon"), 200);
				Assert.True(Pointed("masterWeapon"));
				TeamWeaponWidget weapon = GameObject.Find("MainUIRoot").GetComponentInChildren<CommandoPage>()._MainWeapon;
				weapon.OnWeaponBag(weapon.transform.Find("Replace").GetComponent<Button>());
				FramesUntil(() => Pointed("_upgradeButton"), 200);
				GameObject.Find("MainUIRoot").GetComponentInChildren<WeaponInfoPage>().OnClickUpgrade();
				FramesUntil(() => Pointed("autoAddButton"), 200);
				GameObject.Find("MainUIRoot").GetComponentInChildren<UpgradeWidget>().OnClickAddFull();
				FramesUntil(() => Pointed("upgradeButton"), 200);
				GameObject.Find("MainUIRoot").GetComponentInChildren<UpgradeWidget>().OnClickUpgrade();
				FramesUntil(() => Active<UpgradeSuccessPopPage>() != null, 400);
				Assert.Equal(10, StorageManager.Instance.GetWeaponData(rifle).Level);
				Active<UpgradeSuccessPopPage>().OnClose();

				// The star-up.
				FramesUntil(() => Pointed("_promoteButton"), 200);
				Assert.True(Pointed("_promoteButton"));
				GameObject.Find("MainUIRoot").GetComponentInChildren<WeaponInfoPage>().OnClickStarUpgrade();
				FramesUntil(() => Pointed("autoAddButton"), 200);
				GameObject.Find("MainUIRoot").GetComponentInChildren<UpgradeWidget>().OnClickAddFull();
				FramesUntil(() => Pointed("upgradeButton"), 200);
				GameObject.Find("MainUIRoot").GetComponentInChildren<UpgradeWidget>().OnClickUpgrade();
				FramesUntil(() => Active<SimplePopPage>() != null, 100);
				Active<SimplePopPage>().BtnClicked(2);
				FramesUntil(() => Active<UpgradeStarSuccessPopPage>() != null, 400);
				Assert.Equal(2, StorageManager.Instance.GetWeaponData(rifle).Star);
				Active<UpgradeStarSuccessPopPage>().OnClick();
				FramesUntil(() => Active<TutorialDialog>() != null, 100);
				Assert.Equal(Localization.Instance.GetText("guide126"), Active<TutorialDialog>().content.text);
				Active<TutorialDialog>().OnClickConfirm();
				FramesUntil(() => GlobalMiscData.TutorialPhase == TutorialPhase.End, 100);
				Assert.Equal(TutorialPhase.End, GlobalMiscData.TutorialPhase);
			}
			finally
			{
				DBManager.Instance.executeUpdate("delete from player_achivement where player_id=?", Session.Pid);
				foreach (KeyValuePair<string, List<Dictionary<string, object>>> tbl in kept)
				{
					foreach (Dictionary<string, object> row in tbl.Value)
					{
						Session.Sync(tbl.Key, row);
					}
				}
				Session.SetStageStatus(11010, won[0] == null ? 0 : (int)won[0]);
				Session.SetStageStatus(11020, won[1] == null ? 0 : (int)won[1]);
			}
		}
	}
}
