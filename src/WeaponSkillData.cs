using Ixvovik;

/// <summary>
/// A skill weapon the player holds (a player_skill row), shown and upgraded like a weapon, with the
/// SkillBase row of the same id that the battle casts.
/// </summary>
public class WeaponSkillData : WeaponData
{
	public SkillBase skillbase;

	public new void Init(WeaponSrvData props)
	{
		base.Init(props);
		skillbase = DAO<SkillBase>.GetById(props.weapon_id);
	}

	/// <summary>
	/// The skill weapon at its top star and level, as the shop previews it.
	/// </summary>
	public static new WeaponSkillData GetMaxLvWeaponDataWithId(int weaponId, int revId, int appraise)
	{
		WeaponSkillData data = new WeaponSkillData();
		data.Init(WeaponData.GetMaxLvWeaponDataWithId(weaponId, revId, appraise).props);
		return data;
	}
}
