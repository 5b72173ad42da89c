/*
 * Writes two fixed messages to the error log on start; Update is empty.
 */
using UnityEngine;

public class TestDefine : MonoBehaviour {

	void Start () {
		Debug.LogError("Debug version and V7 is false");
		Debug.LogError("we are here");
	}
	
	void Update () {
	
	}
}
