/// <summary>
/// A skill item a unit carries into battle: how many it owns (OriginCount) and has picked up on the
/// way (PickedCount), and how many it used, of which RealUsedCount came from its owned stock.
/// </summary>
public class EquipSkill
{
	public int skillType;
	public int skillId;
	public int OriginCount;
	public int PickedCount;
	public int UsedCount;
	public int RealUsedCount;
	public int SkillWeight;
	public string icon;

	public EquipSkill(int skillType, int skillId, int count, int picked)
	{
		this.skillType = skillType;
		this.skillId = skillId;
		OriginCount = count;
		PickedCount = picked;
	}

	public int Count
	{
		get { return OriginCount + PickedCount; }
	}

	public void Pick()
	{
		PickedCount++;
	}

	/// <summary>
	/// Uses one, picked-up items first so that owned ones are kept.
	/// </summary>
	public void Consume()
	{
		if (PickedCount > 0)
		{
			PickedCount--;
		}
		else if (OriginCount > 0)
		{
			OriginCount--;
			RealUsedCount++;
		}
		else
		{
			return;
		}
		UsedCount++;
	}
}
