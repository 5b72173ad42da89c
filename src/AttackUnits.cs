/*
 * Static hit helpers: GetReadDamage returns attack minus defense truncated to int, and OnHit
 * forwards both sides to an empty hurt-particle hook.
 */
using UnityEngine;

/// <summary>
/// 攻击者计算类
/// </summary>
public class AttackUnits : MonoBehaviour
{
	public TextAsset _ta;
	
	void Awake()
	{
	}

	public static int  GetReadDamage(HAttakcer attacker, HDefender defender)
	{
        int damage = 0;
        // Truncates toward zero and is not clamped, so attack 5 against defense 8 yields -3.
        damage = (int)(attacker._attackPoint - defender._defensePoint);
        return damage;
	}

	//attack data callback
	static void playHurtParticle (HAttakcer attacker, HDefender defender)
	{
 
	}

	public static void OnHit(HAttakcer attacker, HDefender defender)
	{
		playHurtParticle (attacker,defender);
	}
}
