/// <summary>
/// Paths of the game server's HTTP API, relative to the server address that HttpManager sends to;
/// each has an offline twin among the *Service classes.
/// </summary>
public static class UIURLDefs
{
	/// <summary>
	/// Every path begins with "/" and has no trailing slash. These are const strings, so C#
	/// compiles each one into its callers as a literal, and a changed path reaches other assemblies
	/// only after they are rebuilt.
	/// </summary>
	public const string PlayerList = "/player/list";
	public const string PlayerDetail = "/player/detail";
	public const string PlayerSkin = "/player/skin";
	public const string PlayerVip = "/player/vip";
	public const string StageStart = "/stage/start";
	public const string StageEnd = "/stage/end";
	public const string StageRaid = "/stage/raid";
	public const string StageReset = "/stage/reset";
	public const string ChallengeStart = "/challenge/start";
	public const string ChallengeEnd = "/challenge/end";
	public const string ShopList = "/shop/list";
	public const string ShopPurchase = "/shop/purchase";
	/// <summary>
	/// Some paths extend others: /shop/daily/refresh extends /shop, /equip/upgrade/lansq extends
	/// /equip/upgrade, and /friend/request/list and /friend/request/handle extend /friend/request.
	/// Matching a request by prefix would therefore not tell these apart, so they have to be
	/// compared whole.
	/// </summary>
	public const string DailyRefresh = "/shop/daily/refresh";
	public const string GoldBuy = "/gold/buy";
	public const string BuyEp = "/ep/buy";
	public const string SellItem = "/item/sell";
	public const string UseItem = "/item/use";
	public const string FragmentCompose = "/fragment/compose";
	public const string EquipUpgrade = "/equip/upgrade";
	public const string EquipUpgradeLansq = "/equip/upgrade/lansq";
	public const string Weapon_WidgetUpgrade = "/weapon/widget/upgrade";
	public const string WeaponChange = "/weapon/change";
	public const string WeaponLock = "/weapon/lock";
	public const string WeaponSwitch = "/weapon/switch";
	public const string LansChange = "/lansq/change";
	public const string ChangeDecoration = "/decoration/change";
	public const string AchiveAward = "/achieve/award";
	public const string TaskNewbieAward = "/task/newbie/award";
	public const string FriendRequest = "/friend/request";
	public const string FriendRequestList = "/friend/request/list";
	public const string FriendRequestHandle = "/friend/request/handle";
	public const string FriendOnline = "/friend/online";
	public const string FriendEp = "/friend/ep";
	public const string FriendEpSet = "/friend/ep/set";
	public const string RankFriend = "/rank/friend";
	public const string RankZone = "/rank/zone";
	public const string PvpInvite = "/pvp/invite";
	public const string GvEInvite = "/gve/invite";
	public const string BroadcastList = "/broadcast/list";
}
