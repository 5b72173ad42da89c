/// <summary>
/// The skill weapons by their slot in PVEWeaponManager's skill weapon map (the order of
/// PVEWeaponManager.ItemWeaponType).
/// </summary>
public enum SKILLWEAPONS
{
	FLAMEBAZOOKA = 0,
	ICEBAZOOKA = 1,
	ELECTRICITYBAZOOKA = 2,
	FLAMELASER = 3,
	ICELASER = 4,
	ELECTRICITYLASER = 5
}
