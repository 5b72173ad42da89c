/// <summary>
/// The platform leaderboards that PlatformUtilsManager.UpdateAchievement reports to: the player's
/// level and the best challenge score.
/// </summary>
public enum AchievementType
{
	ACHIEVEMENT_LEVEL,
	ACHIEVEMENT_SCORE
}
