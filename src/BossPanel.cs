using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss plate's break parts that BossBattleInforUIAgent drives: the break countdown, the shield
/// light and particles, and the armour shown while the shield is whole.
/// </summary>
public class BossPanel : MonoBehaviour
{
	public Text BreakTimeText;
	public GameObject BreakShieldLight;
	public ParticleSystem Particle;
	public GameObject Loricae;
}
