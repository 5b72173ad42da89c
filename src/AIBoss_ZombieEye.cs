/// <summary>
/// The zombie eye boss: an eye boss that holds its grenades in its head (see FireInTheHole).
/// </summary>
public class AIBoss_ZombieEye : AIBoss_Eye
{
}
