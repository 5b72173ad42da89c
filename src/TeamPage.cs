/*
 * Page whose btn_player child, found in Awake, goes back one page through PageManager when
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamPage : MonoBehaviour
{
    private Button _testBtn;

    void Awake()
    {
        _testBtn = transform.Find("btn_player").GetComponent<Button>();
        _testBtn.onClick.AddListener(btnClicked);
    }

   

	void Start()
	{
	
	}

	void Update()
	{
	
	}

    private void btnClicked()
    {
        PageManager.Instance.Back();
    }
}
