/*
 * Holds game-wide numeric codes, enums and database table-name strings as members of one class, so
 * that other code reads shared values from one place instead of repeating literals. Item class
 * codes, achievement type and status codes, module ids and table names sit side by side and are
 * read directly by callers; nothing here runs logic.
 */
#region


#endregion

public class Constant
{
    /// <summary>
    /// Fields declared const are copied into calling code when it is compiled, while the static
    /// readonly fields further down are read at run time, so changing a const needs its callers
    /// rebuilt.
    /// </summary>
    public const int masterWeapon = 1;
    public const int skillWeapon = 12;
    public const int lansquenet = 2;
    public const int consumeType = 3;
    public const int propAwardType = 22;
    public const int propStarType = 23;
    public static readonly int achieve_unlock;
    /// <summary>
    /// With no explicit values, update is 0 and insert is 1, so reordering the members changes the
    /// numbers any stored or sent status carries.
    /// </summary>
    public enum moduleDbStatus
    {
        update,
        insert
    }
    public static readonly int playerMinLevelChallenge;
    /// <summary>
    /// Props type codes, as ServiceUtil.addItem reads them.
    /// </summary>
    public enum Prop_class_enum
    {
        weapon = 1,
        consume = 3,
        fragment = 4,
        material = 5,
        skill = 12
    }
    /// <summary>
    /// Material sub_type range of equipment parts (MaterialSubType Helmet..Boots).
    /// </summary>
    public enum Equipment_type_enum
    {
        weaponCup = 1,
        bullet = 5
    }
    /// <summary>
    /// First material sub_type of weapon parts (MaterialSubType.AssaultGunStock).
    /// </summary>
    public enum WidgetM_type_enum
    {
        triangle = 6
    }
    public static readonly int defultLansqWeapon;
    /// <summary>
    /// Table names are plain strings; tbl_stage_level differs from its value's prefix, so search by
    /// value, not by field name, when matching a table.
    /// </summary>
    public static readonly string tbl_player_weapon = "player_weapon";
    public static readonly string tbl_player = "player";
    public static readonly string tbl_player_money = "player_money";

    public static readonly string tbl_player_challenge = "player_challenge";

    public static readonly string tbl_player_consumable = "player_consumable";

    public static readonly string tbl_player_decoration = "player_decoration";

    public static readonly string tbl_player_main_task ="player_main_task";

    public static readonly string tbl_player_achivement = "player_achivement";

    public static readonly string tbl_player_force = "player_force";
    public static readonly string tbl_player_skill = "player_skill";


    public static readonly string tbl_player_friend = "player_friend";

    public static readonly string tbl_player_lansq = "player_lansq";

    public static readonly string tbl_player_lansq_force = "player_lansq_force";

    public static readonly string tbl_player_team = "player_team";

    public static readonly string tbl_player_module_status = "player_module_status";

    public static readonly string tbl_user = "user";

    public static readonly string tbl_player_fragment = "player_fragment";
    public static readonly string tbl_player_material = "player_material";
    public static readonly string tbl_stage_level = "player_stage_level";
    public static readonly string tbl_player_pvp_rank = "player_pvp_rank";

    public static readonly int goldFactor = 2;

    public static readonly int random_widget = 20;

    public static readonly int random_equipment = 21;

    public static readonly int random_weapon_from_lootItem = 22;

    public static readonly int levelMoudle = 2;

    public static readonly int decoration = 8;

    /// <summary>
    /// Achievement type codes, distinct from the achievement status codes below; 2 and 8 appear in
    /// both groups, so the field names, not the numbers, show which meaning applies.
    /// </summary>
    public static readonly int achieve_bless = 4;
    public static readonly int achieve_weapon_collect_num = 2;
    public static readonly int achieve_challenge_score = 6;
    public static readonly int achieve_actor_level = 7;
    public static readonly int achieve_lans_level = 8;
    public static readonly int achieve_weapon_level = 9;
    public static readonly int achieve_to_challenge_level = 10;
    public static readonly int achieve_to_pve_level = 11;
    public static readonly int achieve_headshot = 13;
    public static readonly int achieve_kill_enemy = 14;
    public static readonly int achieve_collect_decoration = 15;
    public static readonly int achieve_view_ads = 16;


    /// <summary>
    /// Status codes follow the order proceed (1), finish (2), award (3).
    /// </summary>
    public static readonly int achieve_proceed = 1;
    public static readonly int achieve_finish = 2;
    public static readonly int achieve_award = 3;
    /// <summary>
    /// String keys, kept apart from the numeric codes, so these are matched by text.
    /// </summary>
    public static readonly string addGold = "addGold";
    public static readonly string addDiamond = "addDiamond";
    public static readonly string addEp = "addEp";

    public static readonly int storeType = 1;
    public static readonly int awardTye = 7;



}
