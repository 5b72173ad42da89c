using System.Collections.Generic;

/// <summary>
/// A squad member's target preference: among the enemies in range, those of the first unit type
/// (ActorData.iUnitype) in priorityUnitTypes that has any; with no such enemy, all of them.
/// </summary>
[System.Serializable]
public class SearchUnitFilter
{
	public int[] priorityUnitTypes = new int[0];

	public List<Pawn> FilterUnits(List<Pawn> units)
	{
		for (int i = 0; i < priorityUnitTypes.Length; i++)
		{
			List<Pawn> picked = units.FindAll(p => p.ConfigData != null && p.ConfigData.iUnitype == priorityUnitTypes[i]);
			if (picked.Count > 0)
			{
				return picked;
			}
		}
		return units;
	}
}
