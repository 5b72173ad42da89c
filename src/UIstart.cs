/*
 * Defines a page whose Start and Update callbacks are both empty.
 */
using BehaviorDesigner.Runtime;

public class UIstart : PageBase {


	void Start () {
		
	}
	
	void Update () {
	
	}
}
