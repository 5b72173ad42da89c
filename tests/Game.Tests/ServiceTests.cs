using System.Collections.Generic;
using Ixvovik;
using LitJson;
using Xunit;

namespace Game.Tests
{
	using Assert = Xunit.Assert;

	public class ServiceTests
	{
		[Fact]
		public void GoldBuyTradesDiamondsForGoldInTheShippedDatabase()
		{
			// DBManager.Instance builds GameRoot, which opens the shipped databases; EnterPage then loads
			// the player tables' schema.
			Assert.NotNull(DBManager.Instance);
			DataStore.Instance.InitPlayerTables();
			T_PlayerMoney before = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money", "player_id", "39");
			GoldBuy rate = DAO<GoldBuy>.GetInfoWithCondition("GoldBuy", "id", 1);

			JsonData answer = null;
			GoldBuyService.Instance.GoldBuy(new Dictionary<string, string> { { "t", "0" }, { "pid", "39" } }, d => answer = d);

			T_PlayerMoney after = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money", "player_id", "39");
			Assert.Equal(rate.gold, (int)answer[0]["count"]);
			Assert.Equal(before.Diamond - rate.diamond, after.Diamond);
			Assert.Equal(before.Gold + rate.gold, after.Gold);
		}
	}
}
