using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvovik;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The game is one Unity player: one frame loop, one GameRoot, one player database. Tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	/// <summary>
	/// The start as the player runs it: UIScene's MainUIRoot carries Booter, whose Start enters the UI
	/// scene (GameRoot, its managers, EnterPage); Play offline readies the data store and loads the
	/// player's data.
	/// </summary>
	static class Session
	{
		static bool started;

		public static int Pid
		{
			get { return UserRoleManager.Instance.userRoleInfo.srvData.id; }
		}

		public static void Start()
		{
			if (started)
			{
				return;
			}
			Assert.NotNull(DBManager.Instance);
			if (PageManager.Instance.GetCurPageName() == null)
			{
				// Its objects, MainUIRoot carrying Booter among them, as Assets/Scenes/UIScene.txt lists them.
				Engine.LoadScene("UIScene");
				Engine.RunFrame();
			}
			DataStore.Instance.InitPlayerTables();
			DataStore.Instance.Ready();
			UserDataManager.Instance.InitAllUserData(null);
			started = true;
		}

		/// <summary>
		/// Closes the pop-ups over the page, as the player closes them. Bounded: closing one can pop the next of the
		/// hub's chain of offers.
		/// </summary>
		public static void ClosePopPages()
		{
			for (int i = 0; i < 5 && PageManager.Instance.GetTopStackPopPage() != null; i++)
			{
				PageManager.Instance.GetTopStackPopPage().Close();
			}
		}

		public static T_PlayerMoney Money()
		{
			return DAO<T_PlayerMoney>.GetInfoWithCondition(Constant.tbl_player_money, "player_id", Pid);
		}

		public static Dictionary<string, object> Row(string tbl, string where, params object[] args)
		{
			List<Dictionary<string, object>> rows = DataStore.Instance.Query("select * from " + tbl + " where " + where, args);
			return rows.Count > 0 ? rows[0] : null;
		}

		/// <summary>
		/// Writes a player row the way a local service answers: an "update" sync through DataStore,
		/// which the managers hear.
		/// </summary>
		public static void Sync(string tbl, Dictionary<string, object> row)
		{
			JsonData item = new JsonData();
			item["tbl"] = tbl;
			item["data"] = string.Join("|", DataStore.Instance.PlayerTables[tbl].columns.Keys.Select(k => Convert.ToString(row[k], CultureInfo.InvariantCulture)));
			JsonData update = new JsonData();
			update.Add(item);
			JsonData sync = new JsonData();
			sync["update"] = update;
			DataStore.Instance.handleDataSync(sync);
		}

		public static void SetModule1Int3(int value)
		{
			Dictionary<string, object> row = Row("player_module_status", "player_id=? and type=1", Pid);
			row["int3"] = value;
			Sync("player_module_status", row);
		}

		public static int SetCreateTime(int value)
		{
			Dictionary<string, object> row = Row("player", "id=?", Pid);
			int old = (int)row["create_time"];
			row["create_time"] = value;
			Sync("player", row);
			return old;
		}

		public static void SetStageStatus(int stageLevelId, int status)
		{
			Dictionary<string, object> row = Row("player_stage_level", "player_id=? and stage_level_id=?", Pid, stageLevelId)
				?? new Dictionary<string, object> { { "player_id", Pid }, { "stage_level_id", stageLevelId }, { "stars", "" }, { "times", 0 }, { "score", 0 }, { "day", 0 }, { "reset", 0 }, { "sc", 0 } };
			row["status"] = status;
			// A won stage keeps a star flag for each of its LevelResult conditions.
			row["stars"] = status == 1 ? JsonMapper.ToJson(DAO<LevelResult>.GetInfosWithSql("select * from LevelResult where level_id = " + stageLevelId).ToDictionary(r => r.id.ToString(), r => 1)) : "";
			Sync("player_stage_level", row);
		}

		public static int Now
		{
			get { return (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds; }
		}
	}

	public class MetaTests
	{
		public MetaTests()
		{
			Session.Start();
		}

		static GameObject Root()
		{
			return GameObject.Find("MainUIRoot");
		}

		static int Status(TaskMode mode, int taskId)
		{
			return (int)Session.Row(mode == TaskMode.Daily ? "player_daily_task" : "player_main_task", "player_id=? and task_id=?", Session.Pid, taskId)["status"];
		}

		static void SetTask(TaskMode mode, int taskId, TaskState state, int progress)
		{
			DataStore.Instance.Query("update " + (mode == TaskMode.Daily ? "player_daily_task" : "player_main_task") + " set status=?, param1=? where player_id=? and task_id=?",
				(int)state, progress, Session.Pid, taskId);
		}

		[Fact]
		public void DailyTaskCountsSurvivalKillsAndPaysWhenClaimed()
		{
			DailyTask cfg = DAO<DailyTask>.GetById(1);
			SetTask(TaskMode.Daily, 1, TaskState.Progress, 0);
			SystemTaskManager.Instance.ClearTempInfo();
			// The survival battle shows its challenge task (PausePage); PVEGameManager reports each kill.
			SysTaskBase shown = SystemTaskManager.Instance.CurrentChallengeTask;
			Assert.IsType<TaskChallengeKill>(shown);
			for (int i = 0; i < cfg.param1; i++)
			{
				EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, cfg.type));
			}
			Assert.Equal((int)TaskState.Finished, Status(TaskMode.Daily, 1));
			Assert.True(SystemTaskManager.Instance.CheckHasCompleteTask(TaskMode.Daily));
			SystemTaskManager.Instance.ClearTempInfo();

			// MissionPage lists it; TaskCell.OnClickFinish claims it.
			int gold = Session.Money().Gold;
			SysDailyTask listed = SystemTaskManager.Instance.GetDailyTask().Find(t => t.serverData.id == 1);
			Assert.Equal(cfg.param1 + "/" + cfg.param1, listed.GetProgressText());
			listed.OnGetAward(null);
			Assert.Equal(gold + cfg.item1_num, Session.Money().Gold);
			Assert.DoesNotContain(SystemTaskManager.Instance.GetDailyTask(), t => t.serverData.id == 1);
		}

		[Fact]
		public void ComboTaskKeepsTheBestComboOfTheBattle()
		{
			DailyTask cfg = DAO<DailyTask>.GetById(2);
			SetTask(TaskMode.Daily, 2, TaskState.Progress, 0);
			// As SystemTaskManager makes it for a type-33 row.
			TaskChallengeMultiKill task = new TaskChallengeMultiKill();
			task.OnCreate(cfg, new TaskServerData(2, 0, 0, 0, (int)TaskState.Progress));
			try
			{
				// PVEGameManager sends the battle's best combo with every kill.
				foreach (int combo in new[] { 3, 2 })
				{
					EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, cfg.type, combo));
				}
				Assert.Equal(3, (int)Session.Row("player_daily_task", "player_id=? and task_id=2", Session.Pid)["param1"]);
				Assert.Equal((int)TaskState.Progress, Status(TaskMode.Daily, 2));
				EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, cfg.type, cfg.param1));
				Assert.Equal((int)TaskState.Finished, Status(TaskMode.Daily, 2));
			}
			finally
			{
				task.OnDestroy();
				SetTask(TaskMode.Daily, 2, TaskState.Awarded, 0);
			}
		}

		/// <summary>
		/// What the player owns of a prop: in the database, and as the pages read it (money from
		/// UserRoleManager, items from StorageManager).
		/// </summary>
		static int[] Owned(int propId)
		{
			PropInfo item;
			if (propId == 1000 || propId == 1001)
			{
				T_PlayerMoney money = Session.Money();
				return propId == 1000
					? new[] { money.Gold, UserRoleManager.Instance.GetMoneyWithType(PriceType.Gold) }
					: new[] { money.Diamond, UserRoleManager.Instance.GetMoneyWithType(PriceType.Diamond) };
			}
			Dictionary<string, object> row = Session.Row("player_consumable", "player_id=? and prop_id=?", Session.Pid, propId);
			return new[] { row != null ? (int)row["count"] : 0, StorageManager.Instance.consumableDict.TryGetValue(propId, out item) ? item.count : 0 };
		}

		[Theory]
		[InlineData(TaskMode.Daily, 1)]   // gold
		[InlineData(TaskMode.Main, 1001)] // grenades
		public void OnlyAFinishedTaskPaysAndOnlyOnce(TaskMode mode, int taskId)
		{
			SetTask(mode, taskId, TaskState.Progress, 0);
			SysTaskBase task = mode == TaskMode.Daily
				? (SysTaskBase)SystemTaskManager.Instance.GetDailyTask().Find(t => t.serverData.id == taskId)
				: SystemTaskManager.Instance.GetMainTask().Find(t => t.serverData.id == taskId);
			int[] award = task.GetAwards()[0];
			int before = Owned(award[0])[0];
			task.OnGetAward(null);
			Assert.Equal((int)TaskState.Progress, Status(mode, taskId));

			SetTask(mode, taskId, TaskState.Finished, task.Target);
			task.serverData.status = (int)TaskState.Finished;
			task.OnGetAward(null);
			task.OnGetAward(null);
			Assert.Equal((int)TaskState.Awarded, Status(mode, taskId));
			Assert.Equal(new[] { before + award[2], before + award[2] }, Owned(award[0]));
		}

		[Fact]
		public void NewbieSignInPaysTodaysRewardOnce()
		{
			int created = Session.SetCreateTime(Session.Now);
			try
			{
				Session.SetModule1Int3(0);
				Assert.True(Sign7PopPage.CanPop());
				NewbieSignAward day1 = DAO<NewbieSignAward>.GetById(1);
				T_PlayerMoney before = Session.Money();

				// GameMainPage at login: the operation pop-ups (over none that another test left, such as the finished
				// achievements that the hub pops when a test ends on it); then the claim button.
				Session.ClosePopPages();
				OperationViewManager.Instance.Clear();
				OperationViewManager.Instance.PopView();
				Sign7PopPage page = Assert.IsType<Sign7PopPage>(PageManager.Instance.GetTopStackPopPage());
				page.OnClickClaim();
				page.OnClickClaim();

				T_PlayerMoney after = Session.Money();
				Assert.Equal(before.Gold + day1.item1_num, after.Gold);
				Assert.Equal(before.Diamond + day1.item2_num, after.Diamond);
				Assert.Equal(ToolUtil.getTodayNumOfYear() * 100 + 1, UserRoleManager.Instance.GetPlayerModuleStatus(1).int3);
				Assert.False(Sign7PopPage.CanPop());
				UnityEngine.Object.FindObjectOfType<AwardGetInfo>().OnClickCancel();
				page.OnClickClose();
				Assert.DoesNotContain(Root().GetComponentsInChildren<Sign7PopPage>(), p => p != page);
				// The login pop-ups go on: the month's sign-in when it can be signed, then the
				// announcement; closing the announcement ends them.
				PopPageBase next = PageManager.Instance.GetTopStackPopPage();
				if (next is SignPage)
				{
					((SignPage)next).OnClickClose();
					next = PageManager.Instance.GetTopStackPopPage();
				}
				Assert.IsType<AnnouncePage>(next).OnBack();
				Assert.Null(PageManager.Instance.GetTopStackPopPage());
			}
			finally
			{
				Session.SetCreateTime(created);
			}
		}

		[Theory]
		[InlineData(2, 1, -1, true)]   // made two days ago, signed once yesterday
		[InlineData(2, 1, 0, false)]   // signed today
		[InlineData(6, 7, -1, false)]  // all seven days signed
		[InlineData(9, 0, 0, false)]   // the week is over
		public void NewbieSignInPopsWhileTheFirstWeekHasADayToClaim(int createdDaysAgo, int signed, int lastSignedDay, bool canPop)
		{
			// The game counts these days by the day of the year, so the cases hold only once the
			// week before today lies in the same year.
			if (DateTime.Now.DayOfYear <= createdDaysAgo)
				return;
			int created = Session.SetCreateTime(Session.Now - createdDaysAgo * 86400);
			try
			{
				Session.SetModule1Int3(signed == 0 ? 0 : (ToolUtil.getTodayNumOfYear() + lastSignedDay) * 100 + signed);
				Assert.Equal(canPop, Sign7PopPage.CanPop());
			}
			finally
			{
				Session.SetCreateTime(created);
			}
		}

		[Fact]
		public void MonthlySignInPaysTheNextDayOnceADay()
		{
			int month = DateTime.Now.Year * 100 + DateTime.Now.Month;
			DataStore.Instance.Query("delete from player_signed where player_id=? and month=?", Session.Pid, month);
			Assert.True(SignPage.CanSign());
			SignAward first = DAO<SignAward>.GetInfoWithCondition("SignAward", new object[] { "month", DateTime.Now.Month, "days", 1 });
			int gold = Session.Money().Gold;

			SignPage page = (SignPage)PageManager.Instance.PopPage("SignPage");
			// SignRewardItem1.OnClick on the first day's cell.
			Transform cell = page.itemContent.transform.GetChild(0);
			cell.GetComponent<SignRewardItem1>().OnClick();
			cell.GetComponent<SignRewardItem1>().OnClick();

			Assert.Equal(gold + first.item_num, Session.Money().Gold);
			Assert.False(SignPage.CanSign());
			page.OnClickClose();
		}

		[Fact]
		public void GemPackCreditsOnlyAPurchaseTheStoreCompletes()
		{
			Recharge pack = DAO<Recharge>.GetById(1);
			int diamonds = Session.Money().Diamond;
			// ChargeItemWidget.OnClick: the billing stand-in answers unpaid.
			RechargeManager.Instance.BuyAction(pack.id);
			Assert.Equal(diamonds, Session.Money().Diamond);

			IAPButton.paidProducts.Add(pack.google_play);
			RechargeManager.Instance.BuyAction(pack.id);
			Assert.Equal(diamonds + pack.diamond, Session.Money().Diamond);
			Assert.Equal(diamonds + pack.diamond, UserRoleManager.Instance.GetMoneyWithType(PriceType.Diamond));
		}

		[Fact]
		public void RewardedAdvertOfTheQuitDialogPaysDiamonds()
		{
			int diamonds = Session.Money().Diamond;
			advertManager.Instance.showAdvert();
			Assert.Equal(diamonds, Session.Money().Diamond);
			// GameMainPage.PopQuitView.
			advertManager.Instance.showAdvertGetDiamond();
			Assert.Equal(diamonds + 5, Session.Money().Diamond);
		}

		/// <summary>
		/// The level-up checks (WeaponInfoPage's upgrade state, a mercenary's upgrade mark) count the exp cards
		/// that the level-up pickers list: consumables of sub type WeaponExp and AideExp.
		/// </summary>
		[Fact]
		public void LevelUpChecksCountTheExpCardsThePickersList()
		{
			Dictionary<string, object> weapon = Session.Row("player_weapon", "id=?", 1);
			weapon["level"] = 1;
			weapon["exp"] = 0;
			weapon["star"] = 1;
			Session.Sync("player_weapon", weapon);
			Dictionary<string, object> lansq = Session.Row("player_lansq", "id=?", 115);
			lansq["level"] = 1;
			lansq["exp"] = 0;
			Session.Sync("player_lansq", lansq);
			foreach (int card in new[] { 3101, 3102 })
			{
				Session.Sync("player_consumable", new Dictionary<string, object> { { "player_id", Session.Pid }, { "prop_id", card }, { "count", 10 } });
			}

			Assert.Equal((int)ConsumableSubType.WeaponExp, StorageManager.Instance.consumableDict[3101].propCfg.sub_type);
			Assert.Equal((int)ConsumableSubType.AideExp, StorageManager.Instance.consumableDict[3102].propCfg.sub_type);
			Assert.Equal(StorageManager.UpgradeErrorCode.noError, StorageManager.Instance.WeaponUpgradeIsEnough(1));
			Assert.Equal(StorageManager.UpgradeErrorCode.noError, StorageManager.Instance.LansquenetUpgradeIsEnough(115));
		}

		[Fact]
		public void FeaturesUnlockWithTheStageThatOpensThem()
		{
			Session.SetStageStatus(11010, 0);
			Assert.False(Booter.IsPlayerUpgradeUnlocked);
			try
			{
				Session.SetStageStatus(11010, 1);
				Assert.True(Booter.IsPlayerUpgradeUnlocked);
				Assert.True(Booter.IsMCArmorUnlocked);
				Assert.False(Booter.IsGunUpgradeUnlocked);
			}
			finally
			{
				Session.SetStageStatus(11010, 0);
			}
			Assert.False(Booter.IsPlayerUpgradeUnlocked);
		}

		[Theory]
		[InlineData(50002, false, true, "1-3")]  // grenade: the next item to unlock shows
		[InlineData(50005, false, false, "1-5")] // focus fire: locked and hidden behind the grenade
		[InlineData(10001, true, true, "")]      // goods no stage introduces
		public void BattleItemsUnlockInCampaignOrder(int goodsId, bool unlocked, bool shown, string unlockLv)
		{
			foreach (int stage in new[] { 11030, 11050, 11060, 11070 })
			{
				Assert.False(StageManager.Instance.IsStageLevelWin(stage));
			}
			Assert.Equal(unlocked, Booter.IsItemConfigUnlocked(goodsId));
			Assert.Equal(shown, Booter.CanShowItem(goodsId));
			Assert.Equal(unlockLv, Booter.GetItemUnlockLv(goodsId));
		}
	}
}
