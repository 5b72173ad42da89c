/// <summary>
/// Indexes player database tables from zero in declaration order; the last member, table_count,
/// takes the value 27, which equals the number of table entries listed before it.
/// </summary>
public enum PlayerDBTableNameIndex
{
	user,
	player,
	player_lansq_force,
	player_friend,
	player_pvp_rank,
	player_daily_task,
	player_main_task,
	player_daily_stats,
	player_decoration,
	player_stage_level,
	player_settings,
	player_money,
	player_force,
	player_team,
	player_consumable,
	player_material,
	player_fragment,
	player_weapon,
	player_lansq,
	player_module_status,
	player_avatar,
	player_signed,
	player_event_item,
	player_gve_stage,
	player_skill,
	player_achivement,
	player_challenge,
	table_count
}
