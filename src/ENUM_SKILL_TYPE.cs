/// <summary>
/// Skill types (SkillType values) the bots' rocket task casts and tunes by type.
/// </summary>
public static class ENUM_SKILL_TYPE
{
	public const int ROCKET = (int)SkillType.RPG;
}
