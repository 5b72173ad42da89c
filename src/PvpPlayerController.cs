using UnityEngine;

/// <summary>
/// An empty component with no behavior.
/// </summary>
public class PvpPlayerController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
