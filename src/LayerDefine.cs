/// <summary>
/// The physics layers the skill weapons aim at: players' hit boxes, single bunkers, the enemy side
/// and bosses.
/// </summary>
public static class LayerDefine
{
	public const int Player = 8;
	public const int IndividualBunker = 9;
	public const int Lansquenet = 14;
	public const int Boss = 16;
}
