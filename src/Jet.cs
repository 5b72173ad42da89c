/*
 * A MonoBehaviour with empty Start and Update hooks, so it does nothing.
 */
using UnityEngine;

public class Jet : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
