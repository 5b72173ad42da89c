/*
 * Switches every Image in cross on or off together: HidePanel deactivates their GameObjects and
 * ShowPanel activates them again.
 */
using UnityEngine;
using UnityEngine.UI;


public class BossUIPanel : MonoBehaviour {

	public Image[] cross;
	void Start () {
	
	}

	public void HidePanel(){

		for (int i = 0; i < cross.Length; i++) {
			cross[i].gameObject.SetActive(false);
		}

	}

	public void ShowPanel(){
		for (int i = 0; i < cross.Length; i++) {
			cross[i].gameObject.SetActive(true);
		}
	}
}
