/// <summary>
/// Module status types as flags: module 5 keeps in int1 whether friends may send the player
/// stamina (1 on, 0 off).
/// </summary>
public enum PlayerModuleStatus_Flag_Id
{
	Ep_Open = 5,
}
