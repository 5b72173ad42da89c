using UnityEngine;

/// <summary>
/// The order must stay the same as _tableNames, because the index is used to look up the name.
/// </summary>
public enum PlayerDBTableNameIndex
{
    TABLE_USER, //用户
    TABLE_PLAYER, //玩家
    TABLE_PLAYER_LANSQ_FORCE,
    TABLE_PLAYER_FRIEND,
    TABLE_PLAYER_PVP_RANK,
    TABLE_PLAYER_DAILY_TASK,
    TABLE_PLAYER_MAIN_TASK,
    TABLE_PLAYER_DAILY_STATS,
    TABLE_PLAYER_DECORATION,
    TABLE_PLAYER_STAGE_LEVEL,
    TABLE_PLAYER_SETTINGS,
    TABLE_PLAYER_MONEY,
    TABLE_PLAYER_FORCE,
    TABLE_PLAYER_TEAM,
    TABLE_PLAYER_CONSUMABLE,
    TABLE_PLAYER_MATERIAL,
    TABLE_PLAYER_FRAGMENT,
    TABLE_PLAYER_WEAPON,
    TABLE_PLAYER_LANSQ,
    TABLE_PLAYER_MODULE_STATUS,
    TABLE_PLAYER_AVATAR,
    TABLE_PLAYER_SIGNED,
    TABLE_PLAYER_EVENT_ITEM,
    TABLE_PLAYER_GVE_STAGE,
    TABLE_PLAYER_SKILL,
    TABLE_PLAYER_ACHIVEMENT,
    TABLE_PLAYER_CHALLENGE,
}
/// <summary>
/// Maps each PlayerDBTableNameIndex value to its table name, and expects _tableNames to have
/// exactly one entry per value.
/// </summary>
public class PlayerDBTableNames
{
    private static readonly string[] _tableNames = new string[]{
        "user",
        "player",
        "player_lansq_force",
        "player_friend",
        "player_pvp_rank",
        "player_daily_task",
        "player_main_task",
        "player_daily_stats",
        "player_decoration",
        "player_stage_level",
        "player_settings",
        "player_money",
        "player_force",
        "player_team",
        "player_consumable",
        "player_material",
        "player_fragment",
        "player_weapon",
        "player_lansq",
        "player_module_status",
        "player_avatar",
        "player_signed",
        "player_event_item",
        "player_gve_stage",
        "player_skill",
        "player_achivement",
        "player_challenge",
    };

    /// <summary>
    /// An out-of-range value is logged and returns an empty string.
    /// </summary>
    public static string GetTableName(PlayerDBTableNameIndex idx)
    {
        // The upper bound is the last enum value plus one, so a new table must be added after
        // TABLE_PLAYER_CHALLENGE or this bound must change.
        if (idx < 0 || idx >= PlayerDBTableNameIndex.TABLE_PLAYER_CHALLENGE + 1)
        {
            Debug.LogError(string.Format("PlayerDBTableNameIndex={0} error", idx));
            return string.Empty;
        }

        return _tableNames[(int)idx];
    }
}
