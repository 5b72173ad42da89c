/// <summary>
/// The cached player_module_status row of one module type: the same row as T_PlayerMouduleStatus,
/// whose type and int1..int6 the pages read and set.
/// </summary>
public class PlayerModuleStatus : T_PlayerMouduleStatus
{
}
