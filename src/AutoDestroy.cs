/*
 * Destroys this GameObject time seconds after Awake; changing time later does nothing.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	
	public float time =1f;
	void Awake () {
		Invoke ("DeleteSelf",time);
	}
	
	
	void DeleteSelf(){
		Destroy (gameObject);
	}
}
