/// <summary>
/// The skill types (SkillType values) the behaviour-tree attack tasks cast by type.
/// </summary>
public static class HAttackSkill
{
	public const int ThrowingGrenade = (int)SkillType.Grenade;
	public const int ThrowingCar = (int)SkillType.BaluThrow;
}
