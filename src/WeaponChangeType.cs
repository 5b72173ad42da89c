/// <summary>
/// What a weapon switch goes to, the values of PVEWeaponManager.WeaponChangeState: the gun or the
/// weapon skill.
/// </summary>
public enum WeaponChangeType
{
	ToWeapon = 1,
	ToSkill = 2,
}
