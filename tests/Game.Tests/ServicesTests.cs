/*
 * Exercises the local server's service jobs against the shipped player database, one test at a
 * time. The static constructor opens the databases and the player schema once. Each test then
 * writes the few rows its rule depends on (through Exec, SetMoney, SetCount or PutWeapon) and runs
 * a service through Call. Call captures the success callback and closes any error notice the
 * refusal raised. The test then reads the player's rows back through the DAO helpers and compares
 * them with the shipped game tables. Dispose runs after every test and writes the shared player
 * back to its shipped values, so tests can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvovik;
using LitJson;
using Xunit;

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	/// <summary>
	/// The services share one player database and the game's singletons, so they run one at a time.
	/// </summary>
	[CollectionDefinition("Services", DisableParallelization = true)]
	public class ServicesCollection
	{
	}

	/// <summary>
	/// The local server's jobs (netStatVersion 2): each service is called with the request its page
	/// builds, and the player's rows are read through DAO before and after. Player 39 is the shipped
	/// player; a test first sets the few values its rule depends on, since other tests change them.
	/// </summary>
	[Collection("Services")]
	public class ServicesTests : IDisposable
	{
		/// <summary>
		/// Every DAO read and every Exec uses this id, but the requests pass the player as the
		/// literal string "39", so changing Pid also means changing those strings.
		/// </summary>
		const int Pid = 39;

		/// <summary>
		/// Runs once before the first test or Dispose of this class, so every Exec and DAO call
		/// below finds the databases open.
		/// </summary>
		static ServicesTests()
		{
			// DBManager.Instance builds GameRoot, which opens the shipped databases; EnterPage then
			// loads the player tables' schema.
			Assert.NotNull(DBManager.Instance);
			DataStore.Instance.InitPlayerTables();
		}

		/// <summary>
		/// Puts back the shipped player's level, money, gear, team and items, which the tests set, for
		/// the other areas' tests that read them.
		/// </summary>
		public void Dispose()
		{
			// The restores run between BEGIN and COMMIT, so they are written as one transaction.
			// xUnit builds a new instance for each test and disposes it afterwards, so this runs
			// after every test.
			Exec("BEGIN");
			// Level 5 is the level several tests assume, such as the challenge fee of 500 + 5³ and
			// the equipment and mercenary level caps.
			Exec("update player set level=5, exp=0, vip=0, hat=0, mask=0 where id=?", Pid);
			SetMoney(50000, 500);
			Exec("update player_weapon set star=1, level=1, exp=0, star_exp=0, appraise=1, locked=0, equiped=1 where id=1");
			Exec("update player_skill set star=1, level=1, exp=0, locked=0, equiped=1 where id=2");
			// primary is quoted because it is an SQL keyword used here as a column name.
			Exec("update player_force set \"primary\"=1, secondary=2, lv_helmet=1 where player_id=?", Pid);
			Exec("update player_lansq set level=1, exp=0, star=1 where id=115");
			Exec("update player_team set slot1=115, slot2=0, slot3=0, slot4=0 where player_id=?", Pid);
			Exec("update player_lansq_force set \"primary\"=4 where player_lansq_id=115");
			// Ids from 9900 up are the spare weapon and skill rows the tests add, so deleting them
			// brings back the shipped set of rows.
			Exec("delete from player_weapon where id>=9900");
			Exec("delete from player_skill where id>=9900");
			// The star pack row exists only because a test inserts it, so it is deleted rather
			// than given a count.
			Exec("delete from player_consumable where player_id=? and prop_id=3302", Pid);
			// SetCount uses replace, so these calls also bring back rows that selling or using up
			// items deleted.
			SetCount("player_consumable", 3021, 3);
			SetCount("player_consumable", 3101, 10);
			SetCount("player_consumable", 3102, 10);
			SetCount("player_consumable", 3301, 2);
			SetCount("player_material", 5001, 20);
			SetCount("player_decoration", 8001, 1);
			Exec("COMMIT");
		}

		/// <summary>
		/// What the service handed its page: Ok when succ ran (ec 0), with the reply's data.
		/// </summary>
		sealed class Reply
		{
			/// <summary>
			/// Set only inside the success callback, so it stays false when the service refuses.
			/// </summary>
			public bool Ok;
			/// <summary>
			/// Stays null on a refusal; tests read it only after checking Ok or when they expect
			/// success.
			/// </summary>
			public JsonData Data;
		}

		/// <summary>
		/// Hands the service a success callback that fills the Reply. The Reply is read as soon as
		/// the service returns, so Ok is seen only when the service runs its callback before
		/// returning.
		/// </summary>
		static Reply Call(Action<Action<JsonData>> service)
		{
			Reply r = new Reply();
			// The lambda closes over r, so the service's call of succ writes straight into the
			// Reply returned below.
			service(d => { r.Ok = true; r.Data = d; });
			// A refusal shows the game's error notice; the player closes it with its button.
			while (PageManager.Instance.GetTopStackPopPage() is SimplePopPage notice)
			{
				// The loop ends only when the top page is no longer a notice, so each notice's
				// button must pop it; stacked notices are closed one after another.
				notice.BtnClicked(1);
			}
			return r;
		}

		/// <summary>
		/// Turns alternating keys and values into a request: Req("pid", "39", "id", "1=2") gives
		/// {pid: "39", id: "1=2"}. A later duplicate key overwrites the earlier value, and an odd
		/// number of strings throws at kv[i + 1].
		/// </summary>
		static Dictionary<string, string> Req(params string[] kv)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			for (int i = 0; i < kv.Length; i += 2)
			{
				d[kv[i]] = kv[i + 1];
			}
			return d;
		}

		/// <summary>
		/// The args fill the ? placeholders of sql in order.
		/// </summary>
		static void Exec(string sql, params object[] args)
		{
			DBManager.Instance.executeUpdate(sql, args);
		}

		static void SetMoney(int gold, int diamond)
		{
			// Sets both currencies of the shipped player at once, so a test starts from known
			// amounts.
			Exec("update player_money set gold=?, diamond=? where player_id=?", gold, diamond, Pid);
		}

		static void SetCount(string table, int propId, int count)
		{
			// The table name is joined into the SQL text, so only this file's fixed table names
			// are passed. replace inserts the row or replaces one that clashes on a unique key,
			// which also recreates deleted rows.
			Exec("replace into " + table + " (player_id, prop_id, count) values (?, ?, ?)", Pid, propId, count);
		}

		static T_PlayerMoney Money()
		{
			// Reads the money row afresh on each call, so values read before a service call stay
			// as they were.
			return DAO<T_PlayerMoney>.GetInfoWithCondition("player_money", "player_id", Pid);
		}

		static T_Player Player()
		{
			return DAO<T_Player>.GetInfoWithCondition("player", "id", Pid);
		}

		static int Consumable(int propId)
		{
			// A missing row is reported as a count of zero, which is how a sold-out or used-up
			// item looks.
			T_PlayerConsumable c = DAO<T_PlayerConsumable>.GetInfoWithCondition("player_consumable", "player_id", Pid, "prop_id", propId);
			return c == null ? 0 : c.Count;
		}

		static T_PlayerMaterial Material(int propId)
		{
			// Returns null once the row is deleted, which the equipment tests check when the parts
			// run out.
			return DAO<T_PlayerMaterial>.GetInfoWithCondition("player_material", "player_id", Pid, "prop_id", propId);
		}

		static T_PlayerWeapon Weapon(int id)
		{
			return DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon", "id", id);
		}

		static T_PlayerSkill Skill(int id)
		{
			return DAO<T_PlayerSkill>.GetInfoWithCondition("player_skill", "id", id);
		}

		static T_PlayerForce Force()
		{
			return DAO<T_PlayerForce>.GetInfoWithCondition("player_force", "player_id", Pid);
		}

		static T_PlayerLansq Lansq(int id)
		{
			return DAO<T_PlayerLansq>.GetInfoWithCondition("player_lansq", "id", id);
		}

		static T_PlayerAchivement Achievement(int id)
		{
			// The table and column keep the achive spelling; the query must use them as written.
			return DAO<T_PlayerAchivement>.GetInfoWithCondition("player_achivement", "player_id", Pid, "achive_id", id);
		}

		static T_PlayerMouduleStatus Module(int type)
		{
			return DAO<T_PlayerMouduleStatus>.GetInfoWithCondition("player_module_status", "player_id", Pid, "type", type);
		}

		/// <summary>
		/// A spare weapon row of the player (not equipped, not locked) for jobs that use one up.
		/// </summary>
		static void PutWeapon(int id, int weaponId, int star = 1, int locked = 0, int equiped = 0)
		{
			// Level, appraise and rev_id are fixed at 1, 1 and 1011. replace lets a test put back
			// a row with an id it used before. equiped holds 0 for a spare weapon, or a
			// mercenary's row id, as the mercenary tests pass.
			Exec("replace into player_weapon (id, player_id, weapon_id, star, level, appraise, rev_id, locked, equiped) values (?, ?, ?, ?, 1, 1, 1011, ?, ?)", id, Pid, weaponId, star, locked, equiped);
		}

		// ---------------- Currency ----------------

		[Fact]
		public void GoldBuyTradesDiamondsForGoldInTheShippedDatabase()
		{
			T_PlayerMoney before = Money();
			// The test expects request t 0 to be priced by GoldBuy row 1: that row's diamonds are
			// taken and its gold is given.
			GoldBuy rate = DAO<GoldBuy>.GetInfoWithCondition("GoldBuy", "id", 1);

			Reply r = Call(s => GoldBuyService.Instance.GoldBuy(Req("t", "0", "pid", "39"), s));

			T_PlayerMoney after = Money();
			// The reply's first entry reports the gold handed over, which must match the rate row.
			Assert.Equal(rate.gold, (int)r.Data[0]["count"]);
			Assert.Equal(before.Diamond - rate.diamond, after.Diamond);
			Assert.Equal(before.Gold + rate.gold, after.Gold);
		}

		[Fact]
		public void GoldBuyRefusesWithoutTheDiamonds()
		{
			GoldBuy rate = DAO<GoldBuy>.GetInfoWithCondition("GoldBuy", "id", 1);
			// One diamond short of the price marks the boundary of the refusal; gold is set to
			// 1000 so an unwanted credit would show.
			SetMoney(1000, rate.diamond - 1);

			Reply r = Call(s => GoldBuyService.Instance.GoldBuy(Req("t", "0", "pid", "39"), s));

			Assert.False(r.Ok);
			Assert.Equal(1000, Money().Gold);
			Assert.Equal(rate.diamond - 1, Money().Diamond);
		}

		[Fact]
		public void RechargeCreditsThePacksDiamondsAndHalfAgainOnTheFirstBuy()
		{
			// The pack is looked up by its store product id, the same value the request sends as
			// gp.
			Recharge pack = DAO<Recharge>.GetInfoWithSql("select * from Recharge where google_play = 'com.zenvazo_5'");
			int before = Money().Diamond;
			Assert.True(Call(s => DBuyService.Instance.dBuy(Req("gp", "com.zenvazo_5", "playerId", "39", "isFirstTime", "0"), s)).Ok);
			Assert.Equal(before + pack.diamond, Money().Diamond);

			before = Money().Diamond;
			Assert.True(Call(s => DBuyService.Instance.dBuy(Req("gp", "com.zenvazo_5", "playerId", "39", "isFirstTime", "1"), s)).Ok);
			// The first-buy bonus uses integer division: a pack of 55 diamonds would credit 55 +
			// 27 = 82.
			Assert.Equal(before + pack.diamond + pack.diamond / 2, Money().Diamond);

			// A product the Recharge table doesn't sell is refused.
			before = Money().Diamond;
			// Diamonds are compared against the value read just before, after the two earlier
			// credits.
			Assert.False(Call(s => DBuyService.Instance.dBuy(Req("gp", "com.zenvazo_404", "playerId", "39", "isFirstTime", "1"), s)).Ok);
			Assert.Equal(before, Money().Diamond);
		}

		[Theory]
		[InlineData("gold", 30, 0)]
		[InlineData("diamond", 0, 30)]
		public void FreeCurrencyAddsTheAmountOfItsKind(string kind, int gold, int diamond)
		{
			// GameMainPage.addDiamond and the Facebook share reward.
			T_PlayerMoney before = Money();

			// Both cases send 30; the inline data gives the expected gain of each currency, and
			// the other currency must not change.
			Assert.True(Call(s => CustomAddG.Instance.CustomAdd(Req("playerId", "39", "Money", "30", "MoneyType", kind), s)).Ok);

			Assert.Equal(before.Gold + gold, Money().Gold);
			Assert.Equal(before.Diamond + diamond, Money().Diamond);
		}

		[Fact]
		public void WatchingAnAdGivesFiveDiamondsAndCountsForTheAdAchievement()
		{
			// The achievement is reset to in progress with a count of 0, so a single ad is enough
			// to finish it.
			Exec("replace into player_achivement (player_id, achive_id, status, param1) values (?, 4, 1, 0)", Pid);
			int before = Money().Diamond;

			Assert.True(Call(s => GAddService.Instance.gAdd(Req("playerId", "39"), s)).Ok);

			Assert.Equal(before + 5, Money().Diamond);
			// Achievement 4 (type 16) needs one ad: it is now finished, ready to claim.
			Assert.Equal(1, Achievement(4).Param1);
			Assert.Equal(Constant.achieve_finish, Achievement(4).Status);
		}

		[Fact]
		public void FacebookButtonFlagIsWrittenAsModuleType20()
		{
			// The flag is first set to 1 so the write of 0 can be seen, then set back to 1.
			Exec("replace into player_module_status (player_id, type, int1) values (?, 20, 1)", Pid);

			Assert.True(Call(s => PlayerMouduleStatusService.Instance.CustomPlayerModuleStatus(Req("playerID", "39", "type", "20", "int1", "0"), s)).Ok);
			Assert.Equal(0, Module(20).Int1);

			Assert.True(Call(s => PlayerMouduleStatusService.Instance.CustomPlayerModuleStatus(Req("playerID", "39", "type", "20", "int1", "1"), s)).Ok);

			Assert.Equal(1, Module(20).Int1);
		}

		[Fact]
		public void OfflineLoginStampsThePlayersTime()
		{
			// The check allows five seconds either side of this moment for the time the service
			// takes.
			int now = ToolUtil.getNowUtcSeconds();

			Assert.True(Call(s => UpdatePtimeService.Instance.upTime(Req(), s)).Ok);

			// The service writes its stamp into create_time, which the sign-in tests also read as
			// the login stamp.
			Assert.InRange(Player().Create_time, now - 5, now + 5);
		}

		// ---------------- Shop ----------------

		[Fact]
		public void ShopPurchasePaysGoldAndDeliversTheGoods()
		{
			// StoreManager.ReqPurchaseGoodswithCount: goods 1 (a grenade for 100 gold), two of them.
			SetMoney(1000000, 10000);
			// The id field reads as "goods=count": "1=2" buys two of goods 1.
			PurchaseItem goods = DAO<PurchaseItem>.GetById(1);
			int grenades = Consumable(goods.item1_id);

			Reply r = Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", "1=2"), s));

			Assert.True(r.Ok);
			// Gold drops by price × count: at a price of 100, 1 000 000 − 200 = 999 800.
			Assert.Equal(1000000 - 2 * goods.price, Money().Gold);
			// Each unit gives item1_num of the item, so two units give twice that.
			Assert.Equal(grenades + 2 * goods.item1_num, Consumable(goods.item1_id));
			// The reply's first entry names the item and the total delivered.
			Assert.Equal(goods.item1_id, (int)r.Data[0]["id"]);
			Assert.Equal(2 * goods.item1_num, (int)r.Data[0]["count"]);
		}

		[Fact]
		public void ShopPurchaseOfAWeaponMakesANewRowUnderTheNextId()
		{
			// Goods 5: weapon 101002 as its PropsRev 1011 (star, level, appraise) describes it.
			SetMoney(1000000, 10000);
			PurchaseItem goods = DAO<PurchaseItem>.GetById(5);
			PropsRev rev = DAO<PropsRev>.GetById(goods.item1_rev_id);
			// id_generator holds the last id handed out; the bought weapon should take the next
			// one, and the generator should advance by one.
			int lastId = (int)DBManager.Instance.execute("select id from id_generator")[0]["id"];

			Assert.True(Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", "5=1"), s)).Ok);

			// Goods 5 are paid in diamonds, so gold is not checked here.
			Assert.Equal(10000 - goods.price, Money().Diamond);
			Assert.Equal(lastId + 1, (int)DBManager.Instance.execute("select id from id_generator")[0]["id"]);
			T_PlayerWeapon bought = Weapon(lastId + 1);
			Assert.Equal(Pid, bought.playerId);
			Assert.Equal(goods.item1_id, bought.weaponId);
			Assert.Equal(rev.star, bought.star);
			Assert.Equal(rev.id, bought.revId);
			Assert.Equal(0, bought.equiped);
		}

		[Fact]
		public void ShopPurchaseOfAMercenaryArmsHimForBattle()
		{
			// Goods 8: mercenary 2001 under the next id; a battle arms him with his force row's weapon and sub-weapon.
			SetMoney(1000000, 10000);
			// The mercenary's row takes the first id after the generator's current value, so it is
			// computed before the purchase.
			int hired = (int)DBManager.Instance.execute("select id from id_generator")[0]["id"] + 1;

			Assert.True(Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", "8=1"), s)).Ok);

			// The mercenary's force row links to the weapon and skill rows the purchase gave him.
			T_PlayerLansqForce force = DAO<T_PlayerLansqForce>.GetInfoWithCondition("player_lansq_force", "player_lansq_id", hired);
			// equiped on the mercenary's gear holds the mercenary's row id, not 1.
			Assert.Equal(hired, Weapon(force.PrimaryWeapon).equiped);
			Assert.Equal(hired, Skill(force.SecondaryWeapon).equiped);
			// His primary weapon must be of the weapon type his LansquenetInfo row names.
			Assert.Equal(DAO<LansquenetInfo>.GetById(2001).weapon_type, DAO<WeaponInfo>.GetById(Weapon(force.PrimaryWeapon).weaponId).type);
		}

		[Fact]
		public void ShopPurchaseOfABoxDeliversOneItemOfItsLootPackage()
		{
			SetMoney(1000000, 10000);
			PurchaseItem box = DAO<PurchaseItem>.GetById(4);
			// Goods 4 is a box whose item1_id is a loot package id; the package's rows are the
			// items it can give.
			List<LootItem> loot = DAO<LootItem>.GetInfosWithSql("select * from LootItem where pkg_id=" + box.item1_id);
			int weapons = DAO<T_PlayerWeapon>.GetInfosWithCondition("player_weapon", "player_id", Pid).Count;
			int cards = Consumable(3101);

			Reply r = Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", "4=1"), s));

			Assert.True(r.Ok);
			Assert.Equal(10000 - box.price, Money().Diamond);
			// One box gives exactly one reply entry.
			Assert.Equal(1, r.Data.Count);
			int got = (int)r.Data[0]["id"];
			Assert.Contains(got, loot.Select(l => l.item_id));
			// The test treats the weapon card 3101 as a consumable and every other loot item as a
			// new weapon row.
			if (got == 3101)
			{
				Assert.Equal(cards + (int)r.Data[0]["count"], Consumable(3101));
			}
			else
			{
				Assert.Equal(weapons + 1, DAO<T_PlayerWeapon>.GetInfosWithCondition("player_weapon", "player_id", Pid).Count);
			}
		}

		[Fact]
		public void ShopPurchaseOfTwoBoxesDeliversAnItemForEach()
		{
			SetMoney(1000000, 10000);
			PurchaseItem box = DAO<PurchaseItem>.GetById(4);

			Reply r = Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", "4=2"), s));

			Assert.True(r.Ok);
			Assert.Equal(10000 - 2 * box.price, Money().Diamond);
			// Two boxes give two reply entries, and the diamonds are charged twice.
			Assert.Equal(2, r.Data.Count);
		}

		[Theory]
		[InlineData("1=100000")] // 10 000 000 gold
		[InlineData("5=1000")]   // 300 000 diamonds
		[InlineData("1=0")]      // a count below one
		public void ShopPurchaseRefusesWhatThePlayerCantPayOrAnIllegalCount(string id)
		{
			// Every case expects nothing written: money, grenades and weapon rows must be as they
			// were before the call.
			SetMoney(1000000, 10000);
			int grenades = Consumable(3011);
			int weapons = DAO<T_PlayerWeapon>.GetInfosWithCondition("player_weapon", "player_id", Pid).Count;

			Reply r = Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", id), s));

			Assert.False(r.Ok);
			Assert.Equal(1000000, Money().Gold);
			Assert.Equal(10000, Money().Diamond);
			Assert.Equal(grenades, Consumable(3011));
			Assert.Equal(weapons, DAO<T_PlayerWeapon>.GetInfosWithCondition("player_weapon", "player_id", Pid).Count);
		}

		[Fact]
		public void ShopPurchaseCountsLimitedGoodsAndStopsAtTheLimit()
		{
			// Goods 3: weapon cards, at most 5 a player.
			SetMoney(1000000, 10000);
			// Clears the goods' purchase record so earlier runs don't count against the limit.
			Exec("delete from player_puchase_limit_record where player_id=? and prop_id=3", Pid);
			PurchaseItem goods = DAO<PurchaseItem>.GetById(3);

			// Buying the whole limit in one call should be accepted and recorded as the total.
			Assert.True(Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", "3=" + goods.limit), s)).Ok);
			T_PlayerPuchaseLimitRecord record = DAO<T_PlayerPuchaseLimitRecord>.GetInfoWithCondition("player_puchase_limit_record", "player_id", Pid, "prop_id", 3);
			Assert.Equal(goods.limit, record.totalNum);

			int diamonds = Money().Diamond;
			// One more unit past the limit is refused and costs nothing.
			Assert.False(Call(s => ShopPurchaseService.Instance.shopPurchase(Req("pid", "39", "id", "3=1"), s)).Ok);
			Assert.Equal(diamonds, Money().Diamond);

			// The store page lists the goods with what the player has bought of them.
			Reply list = Call(s => GetShopListService.Instance.shopList(Req("pid", "39", "type", "1", "stype", "3"), s));
			// Each list entry is an array whose first value is the goods id and whose second is
			// what the player has bought of it.
			List<int[]> rows = JsonMapper.ToObject<List<int[]>>(list.Data.ToJson());
			// Type 1 and stype 3 list goods 1, 2, 3, 9 and 12; the order is sorted so the
			// comparison doesn't depend on the reply's order.
			Assert.Equal(new[] { 1, 2, 3, 9, 12 }, rows.Select(x => x[0]).OrderBy(x => x));
			Assert.Equal(goods.limit, rows.Single(x => x[0] == 3)[1]);
			// Goods 1 shows 0 bought, because only limited goods keep a record.
			Assert.Equal(0, rows.Single(x => x[0] == 1)[1]);
		}

		[Fact]
		public void ShopListWithoutAPlayerIsRefused()
		{
			// The request lacks pid, so there is no player to list for.
			Assert.False(Call(s => GetShopListService.Instance.shopList(Req("type", "1", "stype", "1"), s)).Ok);
		}

		// ---------------- Items ----------------

		[Theory]
		[InlineData("player_consumable", 3021)] // first aid
		[InlineData("player_fragment", 4001)]   // M4 fragment
		public void SellingConsumablesOrFragmentsPaysTheirPriceAndDeletesTheEmptiedRow(string table, int id)
		{
			// SellCheckWidget: id, pid, cnt. Both tables' rows have a material row's columns.
			Props prop = DAO<Props>.GetById(id);
			// Three in stock: selling 1 leaves 2, then selling 2 empties the row.
			SetCount(table, id, 3);
			int gold = Money().Gold;

			Assert.True(Call(s => SellItemService.Instance.sellItem(Req("pid", "39", "id", id.ToString(), "cnt", "1"), s)).Ok);
			// Both tables are read through the material row type, as the test notes their columns
			// match.
			Assert.Equal(2, DAO<T_PlayerMaterial>.GetInfoWithCondition(table, "player_id", Pid, "prop_id", id).Count);
			Assert.Equal(gold + prop.price, Money().Gold);

			Assert.True(Call(s => SellItemService.Instance.sellItem(Req("pid", "39", "id", id.ToString(), "cnt", "2"), s)).Ok);
			// A count reaching zero deletes the row instead of keeping it at 0.
			Assert.Null(DAO<T_PlayerMaterial>.GetInfoWithCondition(table, "player_id", Pid, "prop_id", id));
			Assert.Equal(gold + 3 * prop.price, Money().Gold);
		}

		[Fact]
		public void SellingAWeaponDeletesItsRowAndPaysItsPrice()
		{
			// StorageManager.ReqWeaponSell: dbid is the weapon's row, id its weapon.
			PutWeapon(9901, 101002);
			int gold = Money().Gold;

			// The weapon row 9901 is spare (not locked, not equipped), so the sale goes through.
			Assert.True(Call(s => SellItemService.Instance.sellItem(Req("pid", "39", "dbid", "9901", "cnt", "1", "id", "101002"), s)).Ok);

			Assert.Null(Weapon(9901));
			Assert.Equal(gold + DAO<Props>.GetById(101002).price, Money().Gold);
		}

		[Fact]
		public void SellingADecorationDeletesItsRowAndPaysItsPrice()
		{
			// The shipped player owns hat 8001.
			int gold = Money().Gold;

			// The hat is given back by Dispose, which sets player_decoration 8001 to 1.
			Assert.True(Call(s => SellItemService.Instance.sellItem(Req("pid", "39", "id", "8001", "cnt", "1"), s)).Ok);

			Assert.Null(DAO<T_PlayerDecoration>.GetInfoWithCondition("player_decoration", "player_id", Pid, "prop_id", 8001));
			Assert.Equal(gold + DAO<Props>.GetById(8001).price, Money().Gold);
		}

		[Theory]
		[InlineData("3021", "0", "")]      // a count below one
		[InlineData("3021", "99", "")]     // more than the player has
		[InlineData("999999", "1", "")]    // no such item
		[InlineData("101002", "1", "9902")] // a locked weapon
		[InlineData("101001", "1", "1")]   // the weapon in hand
		public void SellingRefusesIllegalCountsMissingItemsAndLockedOrEquippedWeapons(string id, string cnt, string dbid)
		{
			// Every case starts from three first aid kits and a locked spare weapon 9902, so each
			// refusal can be checked against the same values.
			SetCount("player_consumable", 3021, 3);
			PutWeapon(9902, 101002, locked: 1);
			int gold = Money().Gold;

			// dbid is empty for the non-weapon cases.
			Reply r = Call(s => SellItemService.Instance.sellItem(Req("pid", "39", "id", id, "cnt", cnt, "dbid", dbid), s));

			Assert.False(r.Ok);
			Assert.Equal(gold, Money().Gold);
			Assert.Equal(3, Consumable(3021));
			Assert.NotNull(Weapon(9902));
			// Weapon row 1 is the shipped, equipped weapon; it must survive the attempt to sell
			// it.
			Assert.NotNull(Weapon(1));
		}

		[Fact]
		public void OpeningAGiftPackGrantsItsLootAndUsesThePack()
		{
			// SellPropWidget: id "propId=count".
			SetCount("player_consumable", 3301, 2);
			int gold = Money().Gold;
			int grenades = Consumable(3011);

			// Opening one of the two packs should leave one, add 500 gold and add one or two
			// grenades.
			Reply r = Call(s => UseItemService.Instance.useItem(Req("pid", "39", "id", "3301=1"), s));

			Assert.True(r.Ok);
			Assert.Equal(1, Consumable(3301));
			Assert.Equal(gold + 500, Money().Gold);
			// The reply lists each item given; the grenade entry is found by its id.
			int grenadesGot = (int)r.Data.Cast<JsonData>().Single(a => (int)a["id"] == 3011)["count"];
			Assert.InRange(grenadesGot, 1, 2);
			Assert.Equal(grenades + grenadesGot, Consumable(3011));
		}

		[Theory]
		[InlineData("3301=5")] // more packs than the player has
		[InlineData("3302=1")] // a star pack before the campaign's stars reach its condition
		public void OpeningAPackIsRefusedWithoutThePackOrTheStars(string id)
		{
			SetCount("player_consumable", 3301, 2);
			SetCount("player_consumable", 3302, 1);
			// The won stages keep their stars for the later logins, which read a won stage's stars.
			List<Dictionary<string, object>> stars = DataStore.Instance.Query("select stage_level_id, stars from player_stage_level where player_id=?", Pid);
			// With every stage's stars empty, the star pack 3302 has no stars to meet its
			// condition.
			Exec("update player_stage_level set stars='' where player_id=?", Pid);
			int gold = Money().Gold;

			Assert.False(Call(s => UseItemService.Instance.useItem(Req("pid", "39", "id", id), s)).Ok);

			Assert.Equal(2, Consumable(3301));
			Assert.Equal(1, Consumable(3302));
			Assert.Equal(gold, Money().Gold);
			// Writes back each saved stage's stars by its stage id.
			foreach (Dictionary<string, object> row in stars)
			{
				Exec("update player_stage_level set stars=? where player_id=? and stage_level_id=?", row["stars"], Pid, row["stage_level_id"]);
			}
		}

		[Fact]
		public void WearingACostumeSetsItsSlotOnThePlayer()
		{
			// FashionClothes.OkDecoration: id "slot=propId"; 8001 is a hat (slot 2).
			Exec("update player set hat=0 where id=?", Pid);

			// The id field reads as "slot=propId": slot 2 is the hat.
			Assert.True(Call(s => ChangeDecorationService.Instance.changeDecoration(Req("pid", "39", "id", "2=8001"), s)).Ok);

			Assert.Equal(8001, Player().Hat);
		}

		[Theory]
		[InlineData("2=8002")] // a costume the player doesn't own
		[InlineData("4=8001")] // a slot past the mask (3)
		public void WearingIsRefusedForCostumesNotOwnedOrUnknownSlots(string id)
		{
			Exec("update player set hat=0, mask=0 where id=?", Pid);

			// Both slots are checked, since a wrong slot might write to either.
			Assert.False(Call(s => ChangeDecorationService.Instance.changeDecoration(Req("pid", "39", "id", id), s)).Ok);

			Assert.Equal(0, Player().Hat);
			Assert.Equal(0, Player().Mask);
		}

		// ---------------- Weapons ----------------

		[Theory]
		[InlineData(1, 1, 0)] // StorageManager.ReqWeaponLock of a weapon (WeaponInfoPage sends type 1)
		[InlineData(7, 2, 1)] // and of a skill (type 7)
		public void LockingAndUnlockingSetsTheRowsLockedFlag(int type, int id, int skill)
		{
			// The skill case reads player_skill and the weapon case reads player_weapon, so the
			// same checks serve both.
			Func<int> locked = () => skill == 1 ? Skill(id).locked : Weapon(id).locked;

			// oper 1 locks the row and oper 0 unlocks it.
			Assert.True(Call(s => LockWeaponService.Instance.lockWeapon(Req("pid", "39", "id", id.ToString(), "type", type.ToString(), "oper", "1"), s)).Ok);
			Assert.Equal(1, locked());

			Assert.True(Call(s => LockWeaponService.Instance.lockWeapon(Req("pid", "39", "id", id.ToString(), "type", type.ToString(), "oper", "0"), s)).Ok);
			Assert.Equal(0, locked());
		}

		[Theory]
		[InlineData("12", "1", "1")]  // a type other than 1 (weapon) and 7 (skill)
		[InlineData("1", "1", "2")]   // an operation other than 0 and 1
		[InlineData("1", "-1", "1")] // a weapon row that doesn't exist
		[InlineData("1", "9900", "1")] // another player's weapon row
		public void LockingRefusesIllegalTypesOperationsAndMissingWeapons(string type, string id, string oper)
		{
			Exec("update player_weapon set locked=0 where id=1");
			// Row 9900 belongs to the next player id, so locking it as player 39 must be refused.
			Exec("replace into player_weapon (id, player_id, weapon_id, rev_id) values (9900, ?, 101001, 1011)", Pid + 1);

			Assert.False(Call(s => LockWeaponService.Instance.lockWeapon(Req("pid", "39", "id", id, "type", type, "oper", oper), s)).Ok);

			// Neither row may become locked in any case.
			Assert.Equal(0, Weapon(1).locked);
			Assert.Equal(0, Weapon(9900).locked);
		}

		[Theory]
		[InlineData(1, 9903, 1)] // the primary weapon
		[InlineData(7, 9904, 2)] // the skill (secondary): the page's WeaponPosType.Secondary goes as 7
		public void EquippingAWeaponSwapsItIntoThePlayersForce(int type, int newId, int oldId)
		{
			// Puts the shipped weapon and skill back into the force and marks both worn, so the
			// swap starts from a known state.
			Exec("update player_force set \"primary\"=1, secondary=2 where player_id=?", Pid);
			Exec("update player_weapon set equiped=1 where id=1");
			Exec("update player_skill set equiped=1 where id=2");
			if (type == 1)
			{
				PutWeapon(newId, 101002);
			}
			else
			{
				// A spare skill row of skill 1201 for the secondary case.
				Exec("replace into player_skill (id, player_id, skill_id, rev_id) values (?, ?, 1201, 1011)", newId, Pid);
			}
			Func<int, int> equiped = id => type == 1 ? Weapon(id).equiped : Skill(id).equiped;

			// who stays 0 in every call here.
			Reply r = Call(s => ChangeWeaponService.Instance.changeWeapon(Req("pid", "39", "type", type.ToString(), "who", "0", "id", newId.ToString()), s));

			Assert.True(r.Ok);
			Assert.Equal(newId, type == 1 ? Force().PrimaryWeapon : Force().SecondaryWeapon);
			// The new row is marked worn and the old one is released.
			Assert.Equal(1, equiped(newId));
			Assert.Equal(0, equiped(oldId));

			// Back to the shipped weapons, which are already worn: wearing one again is refused.
			Assert.True(Call(s => ChangeWeaponService.Instance.changeWeapon(Req("pid", "39", "type", type.ToString(), "who", "0", "id", oldId.ToString()), s)).Ok);
			Assert.False(Call(s => ChangeWeaponService.Instance.changeWeapon(Req("pid", "39", "type", type.ToString(), "who", "0", "id", oldId.ToString()), s)).Ok);
			Assert.Equal(oldId, type == 1 ? Force().PrimaryWeapon : Force().SecondaryWeapon);
		}

		[Fact]
		public void WeaponUpgradeTurnsCardsAndGoldIntoLevels()
		{
			// UpgradeWidget ("/weapon/upgrade"): id, consume "propId=n", weapon_type 0.
			Exec("update player_weapon set level=1, exp=0, star=1 where id=1");
			// Resets achievement 1 so its progress reflects only this upgrade.
			Exec("replace into player_achivement (player_id, achive_id, status, param1) values (?, 1, 1, 0)", Pid);
			SetCount("player_consumable", 3101, 10);
			SetMoney(1000000, 10000);
			Props card = DAO<Props>.GetById(3101);
			WeaponUpgrade lv1 = DAO<WeaponUpgrade>.GetById(1);
			WeaponUpgrade lv2 = DAO<WeaponUpgrade>.GetById(2);
			// 3 cards: 300 exp = 100 for level 1 to 2 and 200 for 2 to 3.
			Assert.Equal(3 * card.exp, lv1.exp + lv2.exp);

			Assert.True(Call(s => WeaponUpgradeService.Instance.weaponUpgrade(Req("id", "1", "consume", "3101=3", "weapon_type", "0"), s)).Ok);

			Assert.Equal(3, Weapon(1).level);
			// The exp that reaches a new level is used up, leaving 0.
			Assert.Equal(0, Weapon(1).exp);
			Assert.Equal(7, Consumable(3101));
			// Gold is charged per card as card.exp / goldFactor with integer division, times the 3
			// cards.
			Assert.Equal(1000000 - 3 * (card.exp / Constant.goldFactor), Money().Gold);
			// Achievement 1 (a weapon at level 5) follows the weapon's level.
			Assert.Equal(3, Achievement(1).Param1);
			Assert.Equal(Constant.achieve_proceed, Achievement(1).Status);
		}

		[Fact]
		public void SkillUpgradeLevelsTheSkillRow()
		{
			Exec("update player_skill set level=1, exp=0, star=1 where id=2");
			SetCount("player_consumable", 3101, 10);
			SetMoney(1000000, 10000);

			// weapon_type 1 makes the service work on player_skill; one card takes the skill from
			// level 1 to 2.
			Assert.True(Call(s => WeaponUpgradeService.Instance.weaponUpgrade(Req("id", "2", "consume", "3101=1", "weapon_type", "1"), s)).Ok);

			Assert.Equal(2, Skill(2).level);
			Assert.Equal(9, Consumable(3101));
		}

		[Theory]
		[InlineData("1", "3101=99", 1, 1000000)] // more cards than the player has
		[InlineData("-1", "3101=1", 1, 1000000)] // a weapon row that doesn't exist
		[InlineData("1", "3101=1", 10, 1000000)] // the last level of its star (star 1 stops at 10)
		[InlineData("1", "3101=1", 1, 49)]       // less gold than the card's 50
		public void WeaponUpgradeRefusesMissingCardsGoldOrWeaponsAndTheStarsLevelCap(string id, string consume, int level, int gold)
		{
			// Every case sets the weapon's level, the card count and gold first, so the refusal
			// can be checked against them.
			Exec("update player_weapon set level=?, exp=0, star=1 where id=1", level);
			SetCount("player_consumable", 3101, 10);
			SetMoney(gold, 10000);

			Assert.False(Call(s => WeaponUpgradeService.Instance.weaponUpgrade(Req("id", id, "consume", consume, "weapon_type", "0"), s)).Ok);

			Assert.Equal(level, Weapon(1).level);
			Assert.Equal(10, Consumable(3101));
			// Gold must be untouched even in the case that has just 49.
			Assert.Equal(gold, Money().Gold);
		}

		[Fact]
		public void WeaponStarUpUsesUpACopyOfTheWeaponForStarExp()
		{
			// UpgradeWidget ("/weapon/star/upgrade"): consume lists the copies' rows.
			Exec("update player_weapon set star=1, star_exp=0, appraise=1 where id=1");
			// A spare copy of the same weapon, 101001, to be used up.
			PutWeapon(9905, 101001);
			SetMoney(1000000, 10000);
			WeaponStar star1 = DAO<WeaponStar>.GetById(1);

			Assert.True(Call(s => WeaponStarUpgradeService.Instance.weaponStarUpgrade(Req("id", "1", "consume", "9905=1", "weapon_type", "0"), s)).Ok);

			// The copy's row is deleted once used.
			Assert.Null(Weapon(9905));
			Assert.Equal(star1.star_exp, Weapon(1).starExp);
			Assert.Equal(1, Weapon(1).star);
			// Gold is charged at 50 per point of star exp gained.
			Assert.Equal(1000000 - star1.star_exp * 50, Money().Gold);

			// A second copy reaches star 1's promote exp: the weapon goes to star 2.
			PutWeapon(9905, 101001);
			// The spare id 9905 is put back and used again for the second copy.
			Assert.True(Call(s => WeaponStarUpgradeService.Instance.weaponStarUpgrade(Req("id", "1", "consume", "9905=1", "weapon_type", "0"), s)).Ok);
			Assert.Equal(2, Weapon(1).star);
			// Exp past promote_exp carries over: with star_exp 60 and promote_exp 100, two copies
			// leave 120 − 100 = 20.
			Assert.Equal(2 * star1.star_exp - star1.promote_exp, Weapon(1).starExp);
		}

		[Fact]
		public void WeaponStarUpWithTheCopiesTheAutoFillPicksReachesTheNextStar()
		{
			// UpgradeWidget's auto-fill picks star_exp × appraise_ratio copies (as a count); the service adds
			// each copy's star_exp × ratio (as exp) against promote_exp × ratio.
			Exec("update player_weapon set star=1, star_exp=0, appraise=1 where id=1");
			SetMoney(1000000, 10000);
			// The cast cuts off the fraction: a star_exp of 3 and a ratio of 1.5 give 4 copies.
			int copies = (int)(DAO<WeaponStar>.GetById(1).star_exp * DAO<WeaponAppraise>.GetById(1).appraise_ratio);
			// Capping the count at five keeps the spare ids within 9910 to 9914, which Dispose
			// deletes.
			Assert.InRange(copies, 1, 5);
			List<string> consume = new List<string>();
			for (int i = 0; i < copies; i++)
			{
				PutWeapon(9910 + i, 101001);
				consume.Add((9910 + i) + "=1");
			}

			// The copies go as a comma-separated list, "9910=1,9911=1", and so on.
			Assert.True(Call(s => WeaponStarUpgradeService.Instance.weaponStarUpgrade(Req("id", "1", "consume", string.Join(",", consume), "weapon_type", "0"), s)).Ok);

			Assert.Equal(2, Weapon(1).star);
		}

		[Theory]
		[InlineData(101002, 1)] // a copy of another weapon
		[InlineData(0, 1)]      // a copy that doesn't exist
		[InlineData(101001, 5)] // a weapon already at its highest star
		public void WeaponStarUpRefusesOtherWeaponsMissingCopiesAndTheTopStar(int copyOf, int star)
		{
			Exec("update player_weapon set star=?, star_exp=0, appraise=1 where id=1", star);
			// Deletes any leftover row 9906, so the case of a copy that doesn't exist really has
			// none.
			Exec("delete from player_weapon where id=9906");
			if (copyOf != 0)
			{
				PutWeapon(9906, copyOf);
			}
			int gold = Money().Gold;

			Assert.False(Call(s => WeaponStarUpgradeService.Instance.weaponStarUpgrade(Req("id", "1", "consume", "9906=1", "weapon_type", "0"), s)).Ok);

			Assert.Equal(star, Weapon(1).star);
			Assert.Equal(0, Weapon(1).starExp);
			// The copy is kept exactly when it existed: a refusal uses nothing up.
			Assert.Equal(copyOf != 0, Weapon(9906) != null);
			Assert.Equal(gold, Money().Gold);
		}

		// ---------------- Equipment and mercenaries ----------------

		static void SetHelmet(int playerLevel, int helmet, int parts)
		{
			// Sets the player's level, the helmet's level, the count of parts 5001, and plenty of
			// money for the equipment tests.
			Exec("update player set level=? where id=?", playerLevel, Pid);
			Exec("update player_force set lv_helmet=? where player_id=?", helmet, Pid);
			SetCount("player_material", 5001, parts);
			SetMoney(1000000, 10000);
		}

		[Fact]
		public void EquipmentUpgradeRaisesTheSlotOneLevel()
		{
			// EquipmentUpgradePage.SendUprade(0): type 1 (helmet), op 0.
			SetHelmet(5, 1, 20);
			// Reads the cost of the helmet's step from level 1, using the row id that ServiceUtil
			// gives for these arguments.
			EquipmentUpgrade step = DAO<EquipmentUpgrade>.GetById(ServiceUtil.Instance.getEquipmentIDByParameter(1, 1, 1));

			Assert.True(Call(s => EquipUpgradeService.Instance.equipUpgrade(Req("type", "1", "op", "0", "pid", "39"), s)).Ok);

			Assert.Equal(2, Force().LvHelmet);
			Assert.Equal(1000000 - step.cost_gold, Money().Gold);
			// One step uses need_w parts.
			Assert.Equal(20 - step.need_w, Material(5001).Count);
		}

		[Theory]
		[InlineData(20, 5)] // as far as the player's level (5)
		[InlineData(2, 3)]  // two levels' parts: the emptied parts row is deleted
		public void EquipmentUpgradeAtOnceGoesAsFarAsLevelAndPartsAllow(int parts, int helmet)
		{
			SetHelmet(5, 1, parts);
			// Sums the gold of each step taken: helmet 5 means the steps from levels 1 to 4,
			// Enumerable.Range(1, 4).
			int cost = Enumerable.Range(1, helmet - 1).Sum(lv => DAO<EquipmentUpgrade>.GetById(ServiceUtil.Instance.getEquipmentIDByParameter(1, 1, lv)).cost_gold);

			Assert.True(Call(s => EquipUpgradeService.Instance.equipUpgrade(Req("type", "1", "op", "1", "pid", "39"), s)).Ok);

			Assert.Equal(helmet, Force().LvHelmet);
			Assert.Equal(1000000 - cost, Money().Gold);
			// One part per step here: 2 parts pay for levels 1 to 3 and empty the row, which is
			// then deleted.
			if (parts == helmet - 1)
			{
				Assert.Null(Material(5001));
			}
			else
			{
				Assert.Equal(parts - (helmet - 1), Material(5001).Count);
			}
		}

		[Theory]
		[InlineData("1", 5, 20, 1000000)] // the slot has reached the player's level
		[InlineData("1", 1, 0, 1000000)]  // no parts
		[InlineData("1", 1, 20, 99)]      // less gold than the level's 100
		[InlineData("6", 1, 20, 1000000)] // no slot 6
		public void EquipmentUpgradeRefusesAtThePlayersLevelWithoutPartsOrGoldOrForAnUnknownSlot(string type, int helmet, int parts, int gold)
		{
			// SetMoney runs after SetHelmet, so the case's gold replaces the million that
			// SetHelmet writes.
			SetHelmet(5, helmet, parts);
			SetMoney(gold, 10000);

			Assert.False(Call(s => EquipUpgradeService.Instance.equipUpgrade(Req("type", type, "op", "0", "pid", "39"), s)).Ok);

			Assert.Equal(helmet, Force().LvHelmet);
			Assert.Equal(gold, Money().Gold);
			// With 0 parts, SetCount still writes a row with count 0, so the read here isn't null.
			Assert.Equal(parts, Material(5001).Count);
		}

		static void SetMercenary(int playerLevel, int level)
		{
			// Sets the player's level, mercenary 115's level at star 1, ten cards 3102, and plenty
			// of money.
			Exec("update player set level=? where id=?", playerLevel, Pid);
			Exec("update player_lansq set level=?, exp=0, star=1 where id=115", level);
			SetCount("player_consumable", 3102, 10);
			SetMoney(1000000, 10000);
		}

		[Fact]
		public void MercenaryUpgradeTurnsCardsIntoLevels()
		{
			// UpgradeWidget ("/lansq/upgrade"): id is the player_lansq row.
			SetMercenary(5, 1);
			Props card = DAO<Props>.GetById(3102);
			LansquenetUpgrade lv1 = DAO<LansquenetUpgrade>.GetById(1);
			LansquenetUpgrade lv2 = DAO<LansquenetUpgrade>.GetById(2);
			// One card's exp equals level 1's need, so a single card makes exactly one level.
			Assert.Equal(card.exp, lv1.exp);

			Assert.True(Call(s => LansqUpgradeService.Instance.lansqUpgrade(Req("id", "115", "consume", "3102=1"), s)).Ok);

			Assert.Equal(2, Lansq(115).Level);
			Assert.Equal(0, Lansq(115).Exp);
			Assert.Equal(9, Consumable(3102));
			// Gold is charged as card.exp / goldFactor with integer division, as for weapons.
			Assert.Equal(1000000 - card.exp / Constant.goldFactor, Money().Gold);
			// The diamonds of the level left and of the level reached.
			Assert.Equal(10000 - lv1.diamond - lv2.diamond, Money().Diamond);
		}

		[Theory]
		[InlineData(5, 5, "3102=1", 10000)]  // the mercenary has reached the player's level
		[InlineData(5, 1, "3102=99", 10000)] // more cards than the player has
		[InlineData(10, 6, "3102=1", 10000)] // the last level of its star (star 1 stops at 6)
		[InlineData(5, 1, "3102=1", 2)]      // fewer diamonds than levels 1 and 2 cost
		public void MercenaryUpgradeRefusesAtThePlayersLevelWithoutCardsOrDiamondsOrAtTheStarsCap(int playerLevel, int level, string consume, int diamonds)
		{
			// SetMoney after SetMercenary replaces its diamonds with the case's amount.
			SetMercenary(playerLevel, level);
			SetMoney(1000000, diamonds);

			Assert.False(Call(s => LansqUpgradeService.Instance.lansqUpgrade(Req("id", "115", "consume", consume), s)).Ok);

			Assert.Equal(level, Lansq(115).Level);
			// The cards, gold and diamonds must all be as they were before.
			Assert.Equal(10, Consumable(3102));
			Assert.Equal(1000000, Money().Gold);
			Assert.Equal(diamonds, Money().Diamond);
		}

		[Fact]
		public void MercenaryJoinsATeamSlotOnce()
		{
			// StorageManager.ReqLansquenetChange: slot is zero-based.
			Exec("update player_team set slot1=0, slot2=0, slot3=0, slot4=0 where player_id=?", Pid);
			// Reads the team row afresh on each call.
			Func<T_PlayerTeam> team = () => DAO<T_PlayerTeam>.GetInfoWithCondition("player_team", "player_id", Pid);

			// Slot 0 is slot1.
			Assert.True(Call(s => ChangeLansqService.Instance.changeLansq(Req("pid", "39", "slot", "0", "id", "115"), s)).Ok);
			Assert.Equal(115, team().slot1);

			// The same mercenary in a second slot, a mercenary the player lacks, a fifth slot.
			Assert.False(Call(s => ChangeLansqService.Instance.changeLansq(Req("pid", "39", "slot", "1", "id", "115"), s)).Ok);
			Assert.False(Call(s => ChangeLansqService.Instance.changeLansq(Req("pid", "39", "slot", "1", "id", "-1"), s)).Ok);
			Assert.False(Call(s => ChangeLansqService.Instance.changeLansq(Req("pid", "39", "slot", "4", "id", "115"), s)).Ok);
			Assert.Equal(0, team().slot2);
			Assert.Equal(0, team().slot4);
		}

		[Fact]
		public void MercenaryLeavingItsSlotGivesUpItsWeapon()
		{
			// RobotrWidgets.RemoveLansq: id 0 clears the slot.
			Exec("update player_team set slot1=115, slot2=0, slot3=0, slot4=0 where player_id=?", Pid);
			// A spare weapon held by mercenary 115, linked as his primary in his force row.
			PutWeapon(9907, 101002, equiped: 115);
			Exec("update player_lansq_force set \"primary\"=9907 where player_lansq_id=115");

			Assert.True(Call(s => ChangeLansqService.Instance.changeLansq(Req("pid", "39", "slot", "0", "id", "0"), s)).Ok);

			// The slot is cleared, his force row drops the weapon, and the weapon row is released
			// to 0.
			Assert.Equal(0, DAO<T_PlayerTeam>.GetInfoWithCondition("player_team", "player_id", Pid).slot1);
			Assert.Equal(0, DAO<T_PlayerLansqForce>.GetInfoWithCondition("player_lansq_force", "player_lansq_id", 115).PrimaryWeapon);
			Assert.Equal(0, Weapon(9907).equiped);
		}

		// ---------------- Stages ----------------

		[Fact]
		public void StageStartGivesAStageNeverPlayedAnUnlockedRow()
		{
			// WeaponReplace: id is the stage level.
			Exec("delete from player_stage_level where player_id=? and stage_level_id=11020", Pid);

			Assert.True(Call(s => StageStartService.Instance.stageStart(Req("id", "11020", "pid", "39"), s)).Ok);

			T_PlayerStageLevel row = DAO<T_PlayerStageLevel>.GetInfoWithCondition("player_stage_level", "player_id", Pid, "stage_level_id", 11020);
			Assert.Equal((int)StageStatus.UNLOCK, row.Status);
			// A request without an id is refused.
			Assert.False(Call(s => StageStartService.Instance.stageStart(Req("pid", "39"), s)).Ok);
		}

		/// <summary>
		/// win is "1" or "0"; props reads as "propId=used|…", and the first number is the count
		/// used in the stage.
		/// </summary>
		static Dictionary<string, string> StageEndRequest(string win, string props)
		{
			// PVELevelManager: result holds each goal as "LevelResult id=param1|param2|done".
			return Req("id", "11010", "win", win, "time", "100", "result", "1101001=0|0|1,1101002=5|0|1,1101003=120|0|0",
				"props", props, "score", "500", "hs", "3", "mk1", "", "kills", "10", "killgem", "0", "pid", "39");
		}

		[Fact]
		public void StageEndPaysTheGoalsAndMarksTheStagePassed()
		{
			// Level 5 with no exp, so the exp the goals pay is all that is added.
			Exec("update player set level=5, exp=0 where id=?", Pid);
			// The stage row is reset to status 0 with no stars and no score, so a pass shows.
			Exec("replace into player_stage_level (player_id, stage_level_id, status, stars, score) values (?, 11010, 0, '', 0)", Pid);
			SetCount("player_consumable", 3021, 3);
			StageLevel stage = DAO<StageLevel>.GetById(11010);
			LevelResult pass = DAO<LevelResult>.GetById(1101001), hs = DAO<LevelResult>.GetById(1101002);
			int gold = Money().Gold;
			int grenades = Consumable(3011);

			Reply r = Call(s => StageEndService.Instance.stageEnd(StageEndRequest("1", "3021=1|0"), s));

			Assert.True(r.Ok);
			// The stage's own gold grows with the 3 headshots sent as hs and is capped at
			// gold_max: a base of 100, 20 a headshot and a max of 150 give 150.
			int stageGold = Math.Min(stage.gold_base + 3 * stage.gold_hs, stage.gold_max);
			// The two goals marked done (1101001 and 1101002) pay their gold; 1101003 is sent
			// undone and pays nothing.
			Assert.Equal(gold + pass.gold + hs.gold + stageGold, Money().Gold);
			Assert.Equal(pass.exp + hs.exp, Player().exp);
			T_PlayerStageLevel row = DAO<T_PlayerStageLevel>.GetInfoWithCondition("player_stage_level", "player_id", Pid, "stage_level_id", 11010);
			Assert.Equal((int)StageStatus.PASS, row.Status);
			Assert.Equal(500 + pass.score + hs.score, row.Score);
			// Stars is stored as a JSON object of ints, one per goal, and two of them are 1.
			Assert.Equal(2, JsonMapper.ToObject<Dictionary<string, int>>(row.Stars).Values.Count(v => v == 1));
			// The first aid kit used in the stage is spent; award 1 (a grenade at rate 100) drops.
			Assert.Equal(2, Consumable(3021));
			Assert.Equal(grenades + 1, Consumable(3011));
			// The reply's award entry with id 1000 is the total gold paid.
			Assert.Contains(r.Data["awards"].Cast<JsonData>(), a => (int)a["id"] == 1000 && (int)a["count"] == pass.gold + hs.gold + stageGold);
		}

		[Fact]
		public void StageEndSpendsAGrenadeThatTheStageAlsoDrops()
		{
			Exec("replace into player_stage_level (player_id, stage_level_id, status, stars, score) values (?, 11010, 0, '', 0)", Pid);
			// With three grenades and one thrown, the dropped grenade brings the count back to
			// three.
			SetCount("player_consumable", 3011, 3);

			Assert.True(Call(s => StageEndService.Instance.stageEnd(StageEndRequest("1", "3011=1|0"), s)).Ok);

			// One grenade thrown, one dropped.
			Assert.Equal(3, Consumable(3011));
		}

		[Fact]
		public void StageEndLevelsThePlayerUpAndAnnouncesIt()
		{
			ActorUpgrade lv5 = DAO<ActorUpgrade>.GetById(5);
			// Ten exp short of leaving level 5, so the goals' exp crosses exactly one level and
			// the rest carries over.
			Exec("update player set level=5, exp=? where id=?", lv5.exp - 10, Pid);
			Exec("replace into player_stage_level (player_id, stage_level_id, status, stars, score) values (?, 11010, 0, '', 0)", Pid);
			int gained = DAO<LevelResult>.GetById(1101001).exp + DAO<LevelResult>.GetById(1101002).exp;
			JsonData levelup = null;
			// The listener keeps the level-up event's data for the checks below.
			EventDispatcher.OnEvent listen = (cb, o) => { levelup = (JsonData)o[0]; return null; };
			EventDispatcher.RegEvent(ServerEventManager.KeyPrefix + "player.levelup", listen);
			try
			{
				Assert.True(Call(s => StageEndService.Instance.stageEnd(StageEndRequest("1", ""), s)).Ok);
			}
			finally
			{
				// Unregistered in finally, so the listener is removed even when the call fails.
				EventDispatcher.UnRegEvent(ServerEventManager.KeyPrefix + "player.levelup", listen);
			}

			Assert.Equal(6, Player().level);
			// The ten exp needed for the level are used up: gained − 10 remain at level 6.
			Assert.Equal(gained - 10, Player().exp);
			Assert.Equal(5, (int)levelup["from"]);
			Assert.Equal(6, (int)levelup["to"]);
		}

		[Fact]
		public void StageEndAtTheTopLevelKeepsTheLevel()
		{
			// The count of ActorUpgrade rows is taken as the top level.
			int top = DAO<ActorUpgrade>.GetAllInfos("ActorUpgrade").Count;
			// Ten exp short of the top row's exp, so the stage's exp would cross it.
			Exec("update player set level=?, exp=? where id=?", top, DAO<ActorUpgrade>.GetById(top).exp - 10, Pid);
			Exec("replace into player_stage_level (player_id, stage_level_id, status, stars, score) values (?, 11010, 0, '', 0)", Pid);

			Assert.True(Call(s => StageEndService.Instance.stageEnd(StageEndRequest("1", ""), s)).Ok);

			Assert.Equal(top, Player().level);
		}

		[Theory]
		[InlineData("0", "3021=1|0")] // a lost stage pays nothing and spends nothing
		[InlineData("1", "3021=9|0")] // more items used than the player had
		public void StageEndOfALossOrWithItemsNotOwnedWritesNothing(string win, string props)
		{
			// The stage row starts unlocked (status 0), so any change to it would show.
			Exec("replace into player_stage_level (player_id, stage_level_id, status, stars, score) values (?, 11010, 0, '', 0)", Pid);
			SetCount("player_consumable", 3021, 3);
			int gold = Money().Gold;
			int exp = Player().exp;

			Reply r = Call(s => StageEndService.Instance.stageEnd(StageEndRequest(win, props), s));

			// A loss is still Ok; a request with items the player doesn't own is refused.
			Assert.Equal(win == "0", r.Ok);
			Assert.Equal(gold, Money().Gold);
			Assert.Equal(exp, Player().exp);
			Assert.Equal(3, Consumable(3021));
			// In both cases the stage stays unlocked, not passed.
			Assert.Equal((int)StageStatus.UNLOCK, DAO<T_PlayerStageLevel>.GetInfoWithCondition("player_stage_level", "player_id", Pid, "stage_level_id", 11010).Status);
		}

		// ---------------- Challenge ----------------

		[Fact]
		public void ChallengeStartChargesItsFeeAndDealsTheFirstRound()
		{
			// WeaponReplace (challenge branch): pid only.
			Exec("update player set level=5 where id=?", Pid);
			SetMoney(1000000, 10000);
			Challenge first = DAO<Challenge>.GetById(1);

			Reply r = Call(s => ChallengeStartService.Instance.challengeStart(Req("pid", "39"), s));

			Assert.True(r.Ok);
			// The fee is 500 + level³, so 500 + 125 = 625 at level 5.
			Assert.Equal(1000000 - (500 + 5 * 5 * 5), Money().Gold);
			// The first round's id, level and gold come back in the reply.
			Assert.Equal(1, (int)r.Data["id"]);
			Assert.Equal(first.level_1, (int)r.Data["level"]);
			Assert.Equal(first.gold, (int)r.Data["gold"]);
		}

		[Fact]
		public void ChallengeStartRefusesWithoutTheFee()
		{
			Exec("update player set level=5 where id=?", Pid);
			// One gold short of the 625 fee at level 5.
			SetMoney(624, 10000);

			Assert.False(Call(s => ChallengeStartService.Instance.challengeStart(Req("pid", "39"), s)).Ok);

			Assert.Equal(624, Money().Gold);
		}

		/// <summary>
		/// id is the round just played; win is "1" or "0"; props reads as "propId=used|…", as in
		/// stages.
		/// </summary>
		static Dictionary<string, string> ChallengeEndRequest(string id, string win, string props)
		{
			// ChallengeManager.LoadNextLevel (win 1) and EndChallenge (win 0).
			return Req("pid", "39", "id", id, "level", "1", "index", "0", "win", win, "time", "60", "score", "1000",
				"kills", "10", "hs", "3", "props", props);
		}

		[Fact]
		public void ChallengeRoundWonPaysItsGoldAndLootAndRecordsTheScore()
		{
			// Clears the challenge record so the round's score and index show as new values.
			Exec("update player_challenge set max_score=0, max_index=0, lastest_index=0 where player_id=?", Pid);
			SetCount("player_consumable", 3021, 3);
			int gold = Money().Gold;
			Challenge round = DAO<Challenge>.GetById(1);

			Reply r = Call(s => ChallengeEndService.Instance.challengeEnd(ChallengeEndRequest("1", "1", "3021=1|0"), s));

			Assert.True(r.Ok);
			// Round 1 of level 1 pays its gold and the loot of ChallengeLevel 1 (gold 50 to 100).
			int loot = (int)r.Data["awards"][0][0]["count"];
			Assert.Equal(1000, (int)r.Data["awards"][0][0]["id"]);
			Assert.InRange(loot, 50, 100);
			// Gold grows by the round's fixed gold plus the loot.
			Assert.Equal(gold + round.gold + loot, Money().Gold);
			Assert.Equal(2, Consumable(3021));
			T_PlayerChallenge record = DAO<T_PlayerChallenge>.GetInfoWithCondition("player_challenge", "player_id", Pid);
			Assert.Equal(1000, record.maxScore);
			// Both the latest and the best index become round 1.
			Assert.Equal(1, record.lastestIndex);
			Assert.Equal(1, record.maxIndex);
			// The next round is dealt.
			Assert.Equal(2, (int)r.Data["id"]);
		}

		[Fact]
		public void ChallengeRoundsGoOnPastTheFourthWithBotsScoredByTheRoundsGrade()
		{
			SetCount("player_consumable", 3021, 3);

			// Ends round 4 with a win, so round 5 is dealt.
			Reply r = Call(s => ChallengeEndService.Instance.challengeEnd(ChallengeEndRequest("4", "1", "3021=1|0"), s));

			// ChallengeManager.LoadNextLevel reads round 5's level, award level and grade (its bots' level).
			Assert.True(r.Ok);
			Assert.Equal(5, (int)r.Data["id"]);
			Assert.Equal(DAO<Challenge>.GetById(5).level_1, (int)r.Data["level"]);
			// In the shipped table, the award level is round 8's level_1.
			Assert.Equal(DAO<Challenge>.GetById(8).level_1, (int)r.Data["alevel"]);
			Assert.Equal(5, (int)r.Data["grade"]);
			// The grade's score row must exist for the bots of grade 5.
			Assert.NotNull(DAO<LeveLScore>.GetById(5));
		}

		[Theory]
		[InlineData("0", "3021=1|0")] // a lost round pays nothing and spends nothing
		[InlineData("1", "3021=9|0")] // more items used than the player had
		public void ChallengeRoundLostOrWithItemsNotOwnedPaysNothing(string win, string props)
		{
			SetCount("player_consumable", 3021, 3);
			int gold = Money().Gold;

			// Round 2 is played in both cases.
			Reply r = Call(s => ChallengeEndService.Instance.challengeEnd(ChallengeEndRequest("2", win, props), s));

			Assert.Equal(win == "0", r.Ok);
			Assert.Equal(gold, Money().Gold);
			Assert.Equal(3, Consumable(3021));
			if (r.Ok)
			{
				// A lost second round leaves the latest index at 1, the last round won.
				Assert.Equal(1, DAO<T_PlayerChallenge>.GetInfoWithCondition("player_challenge", "player_id", Pid).lastestIndex);
			}
		}

		[Fact]
		public void ChallengeReviveCostsDiamondsUpToTheVipLimit()
		{
			// RevivalPage.OnClickRevive: num is the revival about to be bought.
			Exec("update player set vip=0 where id=?", Pid);
			SetMoney(1000000, 10000);
			// Vip level 0 caps the revivals a challenge allows at chlg_reborn.
			VipLevel vip = DAO<VipLevel>.GetById(0);
			RevivalNeeds first = DAO<RevivalNeeds>.GetInfoWithCondition("RevivalNeeds", "times", 1);

			// num 1 is the first revival, priced by the RevivalNeeds row for times 1.
			Assert.True(Call(s => ChallengeReviveService.Instance.chanllengeRivive(Req("pid", "39", "num", "1"), s)).Ok);
			Assert.Equal(10000 - first.price, Money().Diamond);

			// One revival past the cap is refused and charges nothing.
			Assert.False(Call(s => ChallengeReviveService.Instance.chanllengeRivive(Req("pid", "39", "num", (vip.chlg_reborn + 1).ToString()), s)).Ok);
			Assert.Equal(10000 - first.price, Money().Diamond);
		}

		// ---------------- Sign-in and achievements ----------------

		[Fact]
		public void SignInGivesOneDaysAwardADay()
		{
			// Sign7PopPage.OnClickClaim; create_time is the stamp of the offline login.
			Exec("update player set create_time=? where id=?", ToolUtil.getNowUtcSeconds(), Pid);
			// int3 of module type 1 holds the last claim; 0 means none yet.
			Exec("replace into player_module_status (player_id, type, int3) values (?, 1, 0)", Pid);
			NewbieSignAward day1 = DAO<NewbieSignAward>.GetById(1);
			T_PlayerMoney before = Money();

			Assert.True(Call(s => NewBieSignAwardService.Instance.newBieSignAward(Req("pid", "39"), s)).Ok);

			Assert.Equal(before.Gold + day1.item1_num, Money().Gold);
			Assert.Equal(before.Diamond + day1.item2_num, Money().Diamond);
			// int3 stores the day of the year × 100 + the days claimed: a first claim on day 45
			// stores 4501.
			Assert.Equal(ToolUtil.getTodayNumOfYear() * 100 + 1, Module(1).Int3);

			// A second claim the same day is refused.
			Assert.False(Call(s => NewBieSignAwardService.Instance.newBieSignAward(Req("pid", "39"), s)).Ok);
			Assert.Equal(before.Gold + day1.item1_num, Money().Gold);
		}

		[Fact]
		public void SignInEndsAfterTheFirstWeek()
		{
			// A login stamp nine days back puts the player past the seven days of the sign-in
			// week.
			Exec("update player set create_time=? where id=?", ToolUtil.getNowUtcSeconds() - 9 * 86400, Pid);
			Exec("replace into player_module_status (player_id, type, int3) values (?, 1, 0)", Pid);
			int gold = Money().Gold;

			Assert.False(Call(s => NewBieSignAwardService.Instance.newBieSignAward(Req("pid", "39"), s)).Ok);

			Assert.Equal(gold, Money().Gold);
			// A refusal leaves the claim record at 0.
			Assert.Equal(0, Module(1).Int3);
		}

		[Fact]
		public void ClaimingAFinishedAchievementPaysItAndUnlocksTheNext()
		{
			// AchievementsItem: achievement 1 (weapon level 5) unlocks 2 (weapon level 10).
			Exec("replace into player_achivement (player_id, achive_id, status, param1) values (?, 1, 2, 5)", Pid);
			// Achievement 2 has no row yet, so the claim must create it.
			Exec("delete from player_achivement where player_id=? and achive_id=2", Pid);
			Achivement a = DAO<Achivement>.GetById(1);
			int diamonds = Money().Diamond;

			Assert.True(Call(s => AchieveAwardService.Instance.achieveAward(Req("id", "1", "pid", "39"), s)).Ok);

			Assert.Equal(diamonds + a.item1_num, Money().Diamond);
			// Status 3 marks it as claimed.
			Assert.Equal(3, Achievement(1).Status);
			Assert.Equal(1, Achievement(2).Status);
			// The new achievement starts in progress with the count carried over from achievement
			// 1.
			Assert.Equal(5, Achievement(2).Param1);
		}

		[Fact]
		public void ClaimingTheAdAchievementStartsItOver()
		{
			// The ad achievement, finished and ready to claim.
			Exec("replace into player_achivement (player_id, achive_id, status, param1) values (?, 4, 2, 1)", Pid);
			int diamonds = Money().Diamond;

			Assert.True(Call(s => AchieveAwardService.Instance.achieveAward(Req("id", "4", "pid", "39"), s)).Ok);

			Assert.Equal(diamonds + DAO<Achivement>.GetById(4).item1_num, Money().Diamond);
			Assert.Equal(1, Achievement(4).Status);
			// Claiming sets it back to in progress with its count at 0, so the next ad counts
			// again.
			Assert.Equal(0, Achievement(4).Param1);
		}

		[Theory]
		[InlineData(1)] // in progress
		[InlineData(3)] // already claimed
		public void ClaimingAnAchievementNotFinishedOrAlreadyClaimedIsRefused(int status)
		{
			// Achievement 3 is written with the case's status, 1 or 3.
			Exec("replace into player_achivement (player_id, achive_id, status, param1) values (?, 3, ?, 0)", Pid, status);
			int gold = Money().Gold;

			Assert.False(Call(s => AchieveAwardService.Instance.achieveAward(Req("id", "3", "pid", "39"), s)).Ok);

			Assert.Equal(gold, Money().Gold);
			// A refusal leaves the status as it was and pays no gold.
			Assert.Equal(status, Achievement(3).Status);
		}
	}
}
