/// <summary>
/// An attack position kept for the squad; nextGroup is where the squad mate holding it is sent
/// when the level moves on to its next stage.
/// </summary>
public class LansquenetPoint : AIAttackPosition
{
	public LansquenetPoint nextGroup;
}
