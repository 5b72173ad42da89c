using UnityEngine;
using Ixvovik;

/// <summary>
/// A breakable piece of a bunker's cover. It belongs to one side (group), stops that side's own
/// shots, and falls away once its hit points are shot off.
/// </summary>
public class ObstacleChunk : HObject
{
	public GROUP_ID group;
	public float hp = 100;

	private float _hp;

	public bool IsBroken
	{
		get { return _hp <= 0; }
	}

	protected override void Awake()
	{
		base.Awake();
		_hp = hp;
	}

	public void Init(float hitPoint)
	{
		hp = hitPoint;
		_hp = hitPoint;
	}

	/// <summary>
	/// Takes damage off the chunk whatever its sign (callers pass it either way).
	/// </summary>
	public void TakeDamage(Pawn attacker, float damage, Vector3 hitPoint)
	{
		if (IsBroken)
		{
			return;
		}
		_hp -= Mathf.Abs(damage);
		if (IsBroken)
		{
			gameObject.SetActive(false);
		}
	}
}
