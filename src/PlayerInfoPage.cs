/*
 * Awake finds the helmet button under UpdateBtnsBg and makes it load the CSTest2 scene; the two
 * public handlers either go back or load that same scene through PageManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoPage : PageBase {

	public Button _testBtn;

	// Use this for initialization
	void Awake () {
	    _testBtn = transform.Find("UpdateBtnsBg/Helmet/Button").GetComponent<Button>();
		_testBtn.onClick.AddListener(btnClicked);
	}

	private void btnClicked()
	{
		PageManager.Instance.GoScene("CSTest2",new object[]{});
		Debug.Log("BtnClicked");
	}

	public void BackBtnClicked()
	{
		PageManager.Instance.Back ();
	}

	public void EnterBtnClicked()
	{
		PageManager.Instance.GoScene ("CSTest2", new object[]{});
	}
}
