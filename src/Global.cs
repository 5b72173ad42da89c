/// <summary>
/// Shared constants: the physics layers a thrown ball tests what it touched against.
/// </summary>
public static class Global
{
	public enum Layers
	{
		EnemyHitBox = 8,
		ShakeCameraBarrel = 9,
		Enemy = 10,
		Player = 14
	}
}
