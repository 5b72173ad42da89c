/*
 * Reads store goods records through DAO<PurchaseItem>, works out free-draw eligibility from the
 * local player_daily_stats table, and decodes counters packed into PlayerModuleStatus integers.
 * Purchase, goods-list and refresh requests put their parameters in a string dictionary. They send
 * it through HttpManager or through a service singleton, chosen by GameRoot.netStatVersion. The
 * success lambda parses the JSON reply with LitJson and passes it to the caller's callback. Goods
 * lists arrive as integer arrays that GetStoreItems turns into records.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;

public class StoreManager : MonoBehaviour
{
	public static StoreManager Instance
	{
		get
		{
			// Resolved through GameRoot on every access, so this is null whenever
			// GameRoot.Instance is null.
			if (GameRoot.Instance != null)
			{
				return GameRoot.Instance.storeManager;
			}
			return null;
		}
	}

	public bool Init()
	{
		return true;
	}

	//取接口PurchaseItem单条商品记录信息
	public PurchaseItem GetGoldBuyOne()
	{
		// Each of these four getters returns the PurchaseItem record with one fixed id.
		return DAO<PurchaseItem>.GetById(10001);
	}
	public PurchaseItem GetGoldBuyTen()
	{
		return DAO<PurchaseItem>.GetById(10002);
	}
	public PurchaseItem GetDiamondBuyOne()
	{
		return DAO<PurchaseItem>.GetById(10003);
	}
	public PurchaseItem GetDiamondBuyTen()
	{
		return DAO<PurchaseItem>.GetById(10004);
	}

	//取接口PurchaseItem记录，增加取剩余免费次数
	public FreeBuyData IsFreeGoldBuyOne()
	{
		// Needs at least one row in player_daily_stats holding boxed ints, or dt[0] or the casts
		// throw. A draw is free only while fewer than 5 are used and either none was taken (time
		// 0) or 600 timestamp units have passed. With lastBuyTime 1000 and 2 used, it is free once
		// TimeUtil.GetLocalTS() reaches 1600; with 5 used it never is.
		FreeBuyData ft = new FreeBuyData();
		List<Dictionary<string, object>> dt = DataStore.Instance.Query("select * from player_daily_stats");
		ft.lastBuyTime = (int)dt[0]["ggacha_time"];
		ft.boughtTimes = (int)dt[0]["ggacha_count"];
		ft.freeDuration = 10 * 60;
		ft.maxFreeTimes = 5;
		if (ft.boughtTimes >= ft.maxFreeTimes) {
			ft.isFree = false;
		} else {
			if (ft.lastBuyTime == 0 || ft.lastBuyTime + ft.freeDuration <= TimeUtil.GetLocalTS()) {
				ft.isFree = true;
			} else {
				ft.isFree = false;
			}
		}


		return ft;
	}

	//取接口PurchaseItem记录，增加取剩余免费次数
	public FreeBuyData IsFreeDiamondBuyOne()
	{
		// Same rule on the dgacha columns, but with one free use and a wait of 172800 units, so
		// while dgacha_count is 1 or more the draw is never free.
		FreeBuyData ft = new FreeBuyData();
		List<Dictionary<string, object>> dt = DataStore.Instance.Query("select * from player_daily_stats");
		ft.lastBuyTime = (int)dt[0]["dgacha_time"];
		ft.boughtTimes = (int)dt[0]["dgacha_count"];
		ft.freeDuration = 24 * 60 * 60 * 2;
		ft.maxFreeTimes = 1;
		if (ft.boughtTimes >= ft.maxFreeTimes) {
			ft.isFree = false;
		} else {
			if (ft.lastBuyTime == 0 || ft.lastBuyTime + ft.freeDuration <= TimeUtil.GetLocalTS()) {
				ft.isFree = true;
			} else {
				ft.isFree = false;
			}
		}
		return ft;
	}

	public List<PurchaseItem> GetStoreItems(List<int[]> goodsList)
	{
		// Null entries are skipped and only element 0 of each array is used as the id, so [[7],
		// null, [9]] yields two records in that order.
		List<PurchaseItem> itemList = new List<PurchaseItem>();
	        for (int i = 0; i < goodsList.Count; i++) {
				if (goodsList [i] != null) {
					itemList.Add (DAO<PurchaseItem>.GetById (goodsList [i] [0]));
				}	
	        }
        return itemList;
	}

	///<summary>
	/// 取可刷点数(membership_info中int3后三位)
	/// </summary>
	public int GetChallengeStoreCount()
	{
		// These three counters read module status 6 and keep the last three decimal digits of one
		// int field, so 12345 gives 345; a missing record gives 0.
		PlayerModuleStatus ft = UserRoleManager.Instance.GetPlayerModuleStatus(6);
		if (ft != null) {
			int i3 = ft.int3;
			return i3 % 1000;
		}
		return 0;
	}

	///<summary>
	/// 取可刷点数(membership_info中int2后三位)
	/// </summary>
	public int GetPKDailyStoreCount()
	{
		PlayerModuleStatus ft = UserRoleManager.Instance.GetPlayerModuleStatus(6);
		if (ft != null) {
			int i2 = ft.int2;
			return i2 % 1000;
		}
		return 0;
	}

	///<summary>
	/// 取可刷点数(membership_info中int1后三位)
	/// </summary>
	public int GetMallDailyRefreshCount()
	{
		PlayerModuleStatus ft = UserRoleManager.Instance.GetPlayerModuleStatus(6);
		if (ft != null) {
			return ft.int1 % 1000;
		}
		return 0;
	}

	///<summary>
	/// 取礼包id对应的奖品数据
	///</summary>
	public List<AwardData> GetAwardsByGiftPackId(int id)
	{
		// Reads fields item1_id to item10_id by reflection and stops at the first missing field or
		// zero id, so awards must fill slots from 1 without gaps. An unknown id returns an empty
		// list.
		List<AwardData> ft = new List<AwardData>();
		PurchaseItem dt = DAO<PurchaseItem>.GetById(id);
		if (dt == null) {
			return ft;
		}
		for (int i = 1; i <= 10; i++) {
			if (dt.GetType().GetField("item" + i + "_id") == null) {
				break;
			}
			int awardId = Convert.ToInt32(dt.GetType().GetField("item" + i + "_id").GetValue(dt));
			if (awardId == 0) {
				break;
			}
			AwardData item = new AwardData();
			item.id = awardId;
			// A slot with an _id field must also have _num and _rev_id fields, or GetValue is
			// called on null.
			item.count = Convert.ToInt32(dt.GetType().GetField("item" + i + "_num").GetValue(dt));
			item.rev = Convert.ToInt32(dt.GetType().GetField("item" + i + "_rev_id").GetValue(dt));
			ft.Add(item);
		}
		return ft;
	}

	public int GetShowTimesOfMiddleCardBuyOne()
	{

		// Gives 10 when the record is missing, else 10 minus int4, so int4 3 gives 7 and int4
		// above 10 gives a negative value.
		int _limitTimes = 10;
		PlayerModuleStatus ft = UserRoleManager.Instance.GetPlayerModuleStatus(6);
		if (ft != null) {
			//显示次数   =   限制次数 - 已弹出次数
			_limitTimes = 10 - ft.int4;
		}
		return _limitTimes;
	}

	///<summary>
	/// 返回BlessItem和被选中状态的索引
	///</summary>
	public BlessItem GetBlessDataWithGameMode(GlobalMiscData.GameMode mode, out int randomResult)
	{
		BlessItem item = null;
		randomResult = 0;
		int functionId = 0;
		// Only three modes map to a status id; any other returns null with randomResult 0.
		switch (mode)
		{
			case GlobalMiscData.GameMode.SinglePVE:

				functionId = 2;
				break;

			case GlobalMiscData.GameMode.Challenge:

				functionId = 4;
				break;
			case GlobalMiscData.GameMode.TeamPVE:

				functionId = 10;
				break;
			default:

				functionId = 0;
				break;
		}
		if (functionId == 0) {
			return item;
		}

		PlayerModuleStatus st = UserRoleManager.Instance.GetPlayerModuleStatus(functionId);
		// int3 packs bless id times 100 plus a two-digit index, so 1203 gives id 12 and result 3.
		// A zero int3 leaves item null.
		if (st != null && st.int3 != 0) {
			int blessId = st.int3 / 100;
			int blessResult = st.int3 % 100;
			BlessItem blessItem = DAO<BlessItem>.GetById(blessId);

			item = blessItem;
			randomResult = blessResult;
		}
		return item;
	} 

	///<summary>
	/// 判断要购买接口物品的钱是否足够
	///</summary>
	public bool IsMoneyEnoughToPurchase(int purchaseItemId)
	{
		PurchaseItem item = DAO<PurchaseItem>.GetById(purchaseItemId);
		Assert.Be(!(item == null), string.Format("[StoreManager IsMoneyEnoughToPurchase] id = {0} Goods Is Not Exist ", purchaseItemId));
		int num = UserRoleManager.Instance.GetMoneyWithType((PriceType)item.price_type);
		// A nonzero discount scales the price as a float, so price 100 and discount 0.8 need 80;
		// discount 0 means full price.
		if (item.discount != 0f) {
			return num >= item.price * item.discount;
		}
		return num >= item.price;
	}

	///<summary>
	/// 判断要购买接口物品的钱是否足够
	///</summary>
	public bool IsMoneyEnough(PriceType type,int price)
	{
		int num = UserRoleManager.Instance.GetMoneyWithType(type);
		return num >= price;

	}

	///<summary>
	/// 请求购买商品后端接口
	///</summary>
	public void ReqPurchaseGoods(int goodsId, bool isFree, Action<List<AwardData>> succ, Action<int, string> err)
	{

		Dictionary<string, string> item = new Dictionary<string, string>();
		// The id parameter is "goodsId=quantity", here always 1, e.g. "7=1".
		item.Add("pid",UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
		item.Add("id", string.Format("{0}={1}", goodsId,1));
		// Value 1 sends through HttpManager; any other value uses ShopPurchaseService, the only
		// path that also reports to Kochava.
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.SendPopError(UIURLDefs.ShopPurchase,"post",item,succData=>{
				Debug.Log ("[StoreManager ReqPurchaseGoods] succData = " + succData.ToJson());
				List<AwardData> awardList = LitJson.JsonMapper.ToObject<List<AwardData>>(succData.ToJson());
				succ(awardList);
				PurchaseItem test = DAO<PurchaseItem>.GetById (goodsId);
				// succ runs first; TalkingData is then told only of paid purchases priced in
				// diamonds.
				if(isFree == false && test.price_type == (int)PriceType.Diamond){
					TalkingDataUtils.store_buy (goodsId, test.price);
				}

			});
		} else {
			ShopPurchaseService.Instance.shopPurchase (item,succData=>{
				Debug.Log("[StoreManager ReqPurchaseGoods] succData = " + succData.ToJson());
				List<AwardData> awardList = LitJson.JsonMapper.ToObject<List<AwardData>>(succData.ToJson());
				succ(awardList);
				PurchaseItem test = DAO<PurchaseItem>.GetById (goodsId);
				if(isFree == false && test.price_type == (int)PriceType.Diamond){
					TalkingDataUtils.store_buy (goodsId, test.price);
				}
				// Sends the player id and "goodsId:price", e.g. "7:120", for every purchase on
				// this path.
				kochavaManager.Instance.KochavaUseCustom(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), ( goodsId.ToString() + ":" + test.price.ToString()));
			
			});
		}
	}

	public void ReqPurchaseGoodswithCount(int goodsId, int count, bool isFree, Action<List<AwardData>> succ, Action<int, string> err)
	{
		Dictionary<string, string> item = new Dictionary<string, string>();
		item.Add("pid",UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
		// Same flow as ReqPurchaseGoods, but the quantity comes from count, so goods 7 with count
		// 3 sends "7=3".
		item.Add("id", string.Format("{0}={1}", goodsId,count));
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.SendPopError(UIURLDefs.ShopPurchase,"post",item,succData=>{
				Debug.Log ("[StoreManager ReqPurchaseGoods] succData = " + succData.ToJson());
				List<AwardData> awardList = LitJson.JsonMapper.ToObject<List<AwardData>>(succData.ToJson());
				succ(awardList);
				PurchaseItem test = DAO<PurchaseItem>.GetById (goodsId);
				if(isFree == false && test.price_type == (int)PriceType.Diamond){
					TalkingDataUtils.store_buy (goodsId, test.price);
				}

			});
		} else {
			ShopPurchaseService.Instance.shopPurchase (item,succData=>{
				Debug.Log("[StoreManager ReqPurchaseGoods] succData = " + succData.ToJson());
				List<AwardData> awardList = LitJson.JsonMapper.ToObject<List<AwardData>>(succData.ToJson());
				succ(awardList);
				PurchaseItem test = DAO<PurchaseItem>.GetById (goodsId);
				if(isFree == false && test.price_type == (int)PriceType.Diamond){
					TalkingDataUtils.store_buy (goodsId, test.price);
				}
				kochavaManager.Instance.KochavaUseCustom(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), ( goodsId.ToString() + ":" + test.price.ToString()));
			});
		}
	}

	///<summary>
	/// 请求商品列表接口(普通的请求,)
	///</summary>

	public void ReqShopGoodsList(StoreType store, SubStoreType subStore, Action<List<int[]>> succ, Action<int, string> err = null)
	{
		Dictionary<string, string> item = new Dictionary<string, string>();
		item.Add("pid",UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
		// type and stype are enum values as decimal strings.
		item.Add("type", string.Empty + (int)store);
		item.Add("stype", string.Empty + (int)subStore);
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.SendPopError(UIURLDefs.ShopList,"get",item,succData=>{
				List<int[]> list = LitJson.JsonMapper.ToObject<List<int[]>>(succData.ToJson());
				succ(list);
			});
		} else {
			GetShopListService.Instance.shopList(item, succData => { 
				List<int[]> list = LitJson.JsonMapper.ToObject<List<int[]>>(succData.ToJson());
				succ(list);
			});
		}
	}

	///<summary>
	/// 请求商品列表接口(增加逻辑,晶钻打折请求)
	///</summary>
	public void ReqShopGoodsListDiscount(StoreType store, SubStoreType weaponStore, SubStoreType subweaponStore,Action<List<int[]>> succ, Action<int, string> err)
	{
		Dictionary<string, string> item = new Dictionary<string, string>();
		item.Add("pid",UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
		item.Add("type", string.Empty + (int)store);
		// Both sub-stores are joined by a comma, so values 3 and 4 send "3,4"; this always uses
		// HttpManager, whatever netStatVersion is.
		item.Add("stype",string.Empty + (int)weaponStore + "," + (int)subweaponStore);
		HttpManager.Instance.SendPopError(UIURLDefs.ShopList,"get",item,succData => { 
			Debug.Log("[StoreManager ReqShopGoodsList] succData = " + succData.ToJson());
			List<int[]> list = LitJson.JsonMapper.ToObject<List<int[]>>(succData.ToJson());
			succ(list);
		});
	}

	///<summary>
	/// 每日刷新接口
	///</summary>
	public void ReqDailyRefresh(StoreType store,Action<List<int[]>> succ, Action<int, string> err = null)
	{
		Dictionary<string, string> item = new Dictionary<string, string>();
		// Sends only the store type, without pid, by post through HttpManager.
		item.Add("type", string.Empty + (int)store);
		HttpManager.Instance.SendPopError(UIURLDefs.DailyRefresh,"post",item,succData=>{
			Debug.Log ("[StoreManager ReqDailyRefresh] succData = " + succData.ToJson());
			List<int[]> list = LitJson.JsonMapper.ToObject<List<int[]>>(succData.ToJson());
			succ (list);
		});
	}

	///<summary>
	/// 弹出余额不足的弹窗
	///</summary>
	///<param name="type">PriceType类型参数</param>
	public void PopNotEnoughMoneyView(PriceType type)
	{
		// PK and challenge coins get a one-button alert and return early.
		if (type == PriceType.PKCoin) {
			HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float040"), false);
			return;
		}
		if (type == PriceType.ChlgCoin) {
			HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float042"), false);
			return;
		}

		string content = string.Empty;
		// Starts true, so a type other than Gold or Diamond reaching here shows empty content with
		// the gold button action.
		bool isGoldNotEnough = true;
		if (type == PriceType.Gold) {
			content = Localization.Instance.GetText("warn008");
			isGoldNotEnough = true;
		}
		if (type == PriceType.Diamond) {
			content = Localization.Instance.GetText("warn011");
			isGoldNotEnough = false;
		}
		SimplePopPage.Options pag = new SimplePopPage.Options();
		pag.style = SimplePopPage.Style.TwoBtn;
		pag.title = Localization.Instance.GetText("warn001");
		pag.content = content;
		pag.tipLBtn = Localization.Instance.GetText("shop013"); 
		pag.needX = true;
		pag.tipRBtn = (isGoldNotEnough == true ? Localization.Instance.GetText("button006") : Localization.Instance.GetText("button003"));
		// The right button opens GoldBugPopPage for gold and ChargePage for diamonds; the left
		// button shows an advert.
		pag.actionRBtn = new Action(() => { 
			if (isGoldNotEnough == true) {
				PageManager.Instance.PopPage("GoldBugPopPage");
			} else {
				PageManager.Instance.AddPage("ChargePage");
			}
		});
		pag.actionLBtn = delegate {
			advertManager.Instance.showAdvert();
		};
		HudManager.Instance.PopSimplePopView(pag);
	}
}
