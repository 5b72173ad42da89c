// ----- event id
public class TalkingDataEvent
{
	/// <summary>
	/// Event id strings. Code refers to the fields, so editing a literal changes the recorded id
	/// while every caller stays unchanged.
	/// </summary>
	public static readonly string Tutorial_register = "tutorial_register";
	public static readonly string Tutorial_sp = "tutorial_sp";

	/// <summary>
	/// Tutorial step ids 01 to 22. The literals begin with toturial_, so data already recorded
	/// under that spelling matches only if the literals are kept.
	/// </summary>
	public static readonly string Tutorial_01 = "toturial_01";
	public static readonly string Tutorial_02 = "toturial_02";
	public static readonly string Tutorial_03 = "toturial_03";
	public static readonly string Tutorial_04 = "toturial_04";
	public static readonly string Tutorial_05 = "toturial_05";
	public static readonly string Tutorial_06 = "toturial_06";
	public static readonly string Tutorial_07 = "toturial_07";
	public static readonly string Tutorial_08 = "toturial_08";
	public static readonly string Tutorial_09 = "toturial_09";
	public static readonly string Tutorial_10 = "toturial_10";
	public static readonly string Tutorial_11 = "toturial_11";
	public static readonly string Tutorial_12 = "toturial_12";
	public static readonly string Tutorial_13 = "toturial_13";
	public static readonly string Tutorial_14 = "toturial_14";
	public static readonly string Tutorial_15 = "toturial_15";
	public static readonly string Tutorial_16 = "toturial_16";
	public static readonly string Tutorial_17 = "toturial_17";
	public static readonly string Tutorial_18 = "toturial_18";
	public static readonly string Tutorial_19 = "toturial_19";
	public static readonly string Tutorial_20 = "toturial_20";
	public static readonly string Tutorial_21 = "toturial_21";
	public static readonly string Tutorial_22 = "toturial_22";

	/// <summary>
	/// Survival mode ids: the base id, then F_ and Q_ prefixes for the death and quit variants.
	/// </summary>
	public static readonly string Survive = "sur";		//生存挑战模式
	public static readonly string F_sur = "F_sur";		//生存挑战模式死亡
	public static readonly string Q_sur = "Q_sur";		//生存挑战退出
	public static readonly string Click_Raid = "Click_Raid";//挑战按钮
	/// <summary>
	/// The asterisk is part of the literal, and the 1 and 10 ids each have a _F death variant.
	/// </summary>
	public static readonly string Click_Raid_1 = "Click_Raid*1";//挑战1人数
	public static readonly string Click_Raid_1_F = "Click_Raid*1_F";//1人挑战死亡
	public static readonly string Click_Raid_10 = "Click_Raid*10";//10人数
	public static readonly string Click_Raid_10_F = "Click_Raid*10_F";//10人挑战死亡
	public static readonly string Click_Items = "Click_items";//背包按钮
	public static readonly string Click_store = "Click_store";//商店按钮

	/// <summary>
	/// Account ids follow a base, _F, _C, _CP suffix pattern for each login kind, with the meanings
	/// given on the Facebook lines.
	/// </summary>
	public static readonly string FB_Registered = "FB_Registered";
	public static readonly string FB_Registered_F = "FB_Registered_F";//Facebook登录
	public static readonly string FB_Registered_C= "FB_Registered_C";//Facebook替换账号
	public static readonly string FB_Registered_CP= "FB_Registered_CP";//Facebook裂解为游客账号
	/// <summary>
	/// The new-account group has no _CP id.
	/// </summary>
	public static readonly string NEW_Registered = "NEW_Registered";
	public static readonly string NEW_Registered_F = "NEW_Registered_F";
	public static readonly string NEW_Registered_C= "NEW_Registered_C";
	

	/// <summary>
	/// The Game Center and Google Play ids use the full words gamecenter_ and googleplay_ in the
	/// literal, not the GC and GP prefixes of the field names.
	/// </summary>
	public static readonly string GC_Registered = "gamecenter_Registered";
	public static readonly string GC_Registered_F = "gamecenter_Registered_F";
	public static readonly string GC_Registered_C = "gamecenter_Registered_C";
	public static readonly string GC_Registered_CP = "gamecenter_Registered_CP";

	public static readonly string GP_Registered = "googleplay_Registered";
	public static readonly string GP_Registered_F = "googleplay_Registered_F";
	public static readonly string GP_Registered_C = "googleplay_Registered_C";
	public static readonly string GP_Registered_CP = "googleplay_Registered_CP";
    
    /// <summary>
    /// Guest login has only a base id and an _F id.
    /// </summary>
    public static readonly string Tourist_Registered = "Tourist_Registered";
	public static readonly string Tourist_Registered_F = "Tourist_Registered_F";//游客登录

    /// <summary>
    /// Stand-alone ids with no variant group.
    /// </summary>
    public static readonly string DB_exit = "DB_exit";

	public static readonly string open_game = "open_game";//打开app
	public static readonly string enter_page = "enter_page";//进入首页
	public static readonly string enter_page_ready = "enter_page_ready";//进入准备界面

    public static readonly string Android6_Verification = "Android6_Verification";
    public static readonly string Network_Info = "Network_Info";
}
