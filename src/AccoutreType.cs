/// <summary>
/// What an equipment slot widget stands for: a piece of armour or a weapon part.
/// </summary>
public enum AccoutreType
{
	armor,
	weapon
}
