/*
 * Maps PlayerDBTableNameIndex values to player table names by position in a fixed array.
 */
using UnityEngine;

public class PlayerDBTableNames
{
    /// <summary>
    /// Position in this array is the enum value, so the enum members must keep the same order as
    /// this list.
    /// </summary>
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

    public static string GetTableName(PlayerDBTableNameIndex idx)
    {
        // Accepts 0 up to player_challenge, the last entry; anything else is logged and returns an
        // empty string instead of throwing.
        if (idx < 0 || idx >= PlayerDBTableNameIndex.player_challenge + 1)
        {
            Debug.LogError(string.Format("PlayerDBTableNameIndex={0} error", idx));
            return string.Empty;
        }

        return _tableNames[(int)idx];
    }
}
