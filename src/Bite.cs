/*
 * An empty MonoBehaviour whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class Bite : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
