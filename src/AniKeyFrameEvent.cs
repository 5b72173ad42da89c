/// <summary>
/// Key frames of an animation that the agent is told about (AIAgent.OnAniKeyFrameEvent).
/// </summary>
public enum AniKeyFrameEvent
{
	FireBullet,
}
