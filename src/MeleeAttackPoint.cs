using UnityEngine;

/// <summary>
/// A spot beside a bunker from which a melee bot attacks whoever sits in that bunker; it registers
/// itself with the bunker it belongs to.
/// </summary>
public class MeleeAttackPoint : MonoBehaviour
{
	public Bunker bunker;
	public bool Used;
	public bool _willBeUsed;

	public bool WillBeUsed
	{
		get { return _willBeUsed; }
		set { _willBeUsed = value; }
	}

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
