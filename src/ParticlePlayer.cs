/*
 * Starts every ParticleSystem on this object and its children, logging how many it found.
 */
using UnityEngine;

public class ParticlePlayer : MonoBehaviour {
	public ParticlePlayer() {
	}
	
	public void Play() {
		ParticleSystem[] parSysList;
		parSysList = gameObject.GetComponentsInChildren<ParticleSystem>();
		Debug.Log(parSysList.Length);
		foreach( ParticleSystem par in parSysList ) {
			par.Play();
		}
	}
}
