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
	/// mercenaries, so those rows are put back afterwards with the flags the run changes.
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
			for (int i = 0; i < 5 && PageManager.Instance.GetTopStackPopPage() != null; i++)
			{
				PageManager.Instance.GetTopStackPopPage().Close();
			}
			// The hub's UI tutorial that the run started, and its widgets over the hub.
			UnityEngine.Object.Destroy(GameObject.Find("TutorialManager"));
			foreach (string widget in new[] { "maskPanel_1(Clone)", "popTips(Clone)", "tutorialArrow(Clone)", "TutorialDialog(Clone)" })
			{
				GameObject go = GameObject.Find("MainUIRoot/" + widget);
				if (go != null)
				{
					UnityEngine.Object.Destroy(go);
				}
			}
			Frames(1);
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

			// The scene's guide trigger shows the new player's panel; its button starts the gun step.
			GameObject.Find("NewPlayerGuild").GetComponent<AddListener>().OnClick();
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
	}
}
