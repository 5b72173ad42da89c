using UnityEngine;

public class AnimatorTest : MonoBehaviour {
	private Animator ani;
	public int layer;
	public string name= "Idle";
	// Use this for initialization
	void Start () {
		ani= GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, forcing the animator back into the named state.
		ani.Play (name,layer);
	}
}
