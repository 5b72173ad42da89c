/*
 * Starts the three assigned particle systems together when PlayParticle is called.
 */
using UnityEngine;

public class UpgradeStarSuccessEffect : MonoBehaviour {

	public ParticleSystem firstEffect;
	public ParticleSystem SecoundEffect;
	public ParticleSystem thirdEffect;

	public void PlayParticle()
	{
		firstEffect.Play ();
		SecoundEffect.Play ();
		thirdEffect.Play ();

	}
}
