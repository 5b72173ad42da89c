using UnityEngine;

/// <summary>
/// The attacking side of an AttackUnits damage sum.
/// </summary>
public class HAttakcer : MonoBehaviour
{
	public float _attackPoint;
}
