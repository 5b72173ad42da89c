/// <summary>
/// An attack position beside a bunker from which a melee bot attacks whoever sits in that bunker;
/// it registers itself with the bunker it belongs to.
/// </summary>
public class MeleeAttackPoint : AIAttackPosition
{
	void Start()
	{
		if (bunker == null)
		{
			bunker = GetComponentInParent<Bunker>();
		}
		if (bunker != null)
		{
			bunker.AddMeleeAttackPoint(this);
		}
	}
}
