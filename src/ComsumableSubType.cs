/// <summary>
/// Props sub_type of the consumables that feed weapon and mercenary level-ups.
/// </summary>
public enum ComsumableSubType
{
	WeaponUpgradeItem = 24,
	AidUpgrade = 25,
}
