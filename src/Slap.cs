using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class Slap : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
