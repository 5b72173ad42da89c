///完成任务后并领取奖励以后的界面
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

public class MissionCompletePage : MonoBehaviour
{
    public Text missionName;

    public GameObject awardList;
    public GameObject awardPrefab;

    public Button okButton;
    public Text okButtonText;

	/// <summary>
	/// These two fields hold a pending level-up popup. SetUserLvChanged sets them, and Hide shows
	/// the popup and then resets them, so the popup appears once per call.
	/// </summary>
	private bool _isNeedUserLvUpAni = false;
	private int _userOldLv = 0;

	/// <summary>
	/// show
	/// </summary>
	/// <param name="missionName">已完成的任务</param>
	public void Show(string missionName, List<int[]> awards)
    {
        gameObject.SetActive(true);
        // Old award icons are removed first, because this page object is shown again for each
        // completed task and Show only ever adds children.
        ClearTemp();
        this.missionName.text = missionName;
        for (int i = 0; i < awards.Count; ++i)
        {
            // Each award array is read as [0] = item id and [2] = count. Entries with id 0 get no
            // icon.
            if(awards[i][0]==0)continue;
            var obj = Instantiate(awardPrefab) as GameObject;
            obj.GetComponent<ItemIconController>().Init(awards[i][0], awards[i][2]);
            obj.transform.SetParent(awardList.transform, false);
        }
        okButtonText.text = Localization.Instance.GetText("button017");
        EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_Task_Complete.ToString());
		UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Task_Receive);
    }

	public void SetUserLvChanged(int oldUserLv)
	{
		_isNeedUserLvUpAni = true;
		_userOldLv = oldUserLv;
	}

	public void Hide()
	{
		if (_isNeedUserLvUpAni)
		{
			// The popup spans the saved old level to the server's current level. SetUserLvChanged
			// must therefore run before Hide, which MissionPage does right after Show.
			HudManager.Instance.PopUserLevelUpView(_userOldLv, UserRoleManager.Instance.userRoleInfo.srvData.lv, null);
			_isNeedUserLvUpAni = false;
			_userOldLv = 0;
		}

        EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_Close_Task_Complete.ToString());
        gameObject.SetActive(false);
	}

    private void ClearTemp()
    {
        int count = awardList.gameObject.transform.childCount;
        if (count > 0)
        {
            // The count is read once before the loop. Unity's Destroy only takes effect after the
            // frame's update, so GetChild(i) still finds every original child while the loop runs.
            for(int i=0;i<count;i++)
            {
                Destroy(awardList.gameObject.transform.GetChild(i).gameObject);
            }
        }
    }


}
