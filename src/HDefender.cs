using UnityEngine;

/// <summary>
/// The defending side of an AttackUnits damage sum.
/// </summary>
public class HDefender : MonoBehaviour
{
	public float _defensePoint;
}
