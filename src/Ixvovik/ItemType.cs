namespace Ixvovik
{
	/// <summary>
	/// Props type codes, as ServiceUtil.addItem reads them (3 consumable, 12 skill weapon).
	/// </summary>
	public enum ItemType
	{
		Consumable = 3,
		eSKILL_WEAPON = 12,
	}
}
