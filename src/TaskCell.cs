/*
 * Renders one task row. Init copies the title, description, progress text and icon from a
 * SysTaskBase and adds an AwardCell for each award whose prop exists. The server status then picks
 * the background: a Finished task gets the complete background, darker text colors and an active
 * claim button, while any other status gets the normal background. IsCompleted reads that
 * background's state. OnClickGoTo forwards to the task, and OnClickFinish claims the award once
 * per cell and sends the tutorial click event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Ixvovik;

public class TaskCell : MonoBehaviour {

    public Image image;
    public Text title;
    public Text desc;
    public Text rewardText;
    public Text progressText;
    public GameObject awardList;
    public GameObject normalBackground;
    public GameObject completeBackground;

    public GameObject awardPrefab;

    public Button clickButton;

    private SysTaskBase _task;

	/// <summary>
	/// Nothing in this class resets this flag, so a cell claims only once. The rebuilt cells from
	/// MissionPage's refresh start fresh.
	/// </summary>
	private bool _clickFinish = false;

	public bool IsCompleted
	{
		// This reflects the state Init set, so it is only meaningful after Init.
		get{return completeBackground.activeSelf;}
	}

    public void Init(SysTaskBase task)
    {
        _task = task;

        title.text = task.GetTitle();
        desc.text = task.GetExDesc();

        ShowAwards(task.GetAwards());
        progressText.text = task.GetProgressText();
        image.overrideSprite = Ixvovik.ResUtil.GetMissionIcon(task.GetIconName());
        if (task.serverData.status == (int)TaskState.Progress)
        {
            normalBackground.SetActive(true);
            completeBackground.SetActive(false);
        }
        else if (task.serverData.status == (int)TaskState.Finished)
        {
            normalBackground.SetActive(false);
            completeBackground.SetActive(true);
			// Finished rows switch the title, description and reward texts to darker colors. The
			// other branches never reset them.
			title.color = new Color(0.42745098f,0.13333334f,0.06666667f);
			desc.color = new Color(0.53333336f,0.1882353f,0.07058824f);
			rewardText.color = new Color(0.42745098f,0.13333334f,0.06666667f);
            // The claim button is only ever switched on here. For other statuses its state comes
            // from the prefab.
            clickButton.gameObject.SetActive(true);
        }
        else
        {
            normalBackground.SetActive(true);
            completeBackground.SetActive(false);
        }
    }

    public void OnClickGoTo()
    {
        _task.OnGoTo();
    }

    public void OnClickFinish()
    {
		if (_clickFinish)
		{
			return;
		}

		_clickFinish = true;
        _task.OnGetAward(null);

		EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_ClickTask.ToString());
    }

    private void ShowAwards(List<int[]> awards)
    {
        for (int i = 0; i < awards.Count;++i )
        {
            // Award arrays are read as [0] = prop id and [2] = count. Ids not found in the Props
            // table are skipped.
            var prop = Ixvovik.DAO<Ixvovik.Props>.GetById(awards[i][0]);
            if (prop == null)
            {
                continue;
            }
            var spr = ResUtil.GetSmallPropIconByProp(prop);
            GameObject icon = Instantiate(awardPrefab) as GameObject;
            icon.GetComponent<AwardCell>().OnCreate(spr,awards[i][2],prop.color);
            icon.transform.SetParent(awardList.transform, false);
            // Each icon is named after its prop id.
            icon.name = awards[i][0].ToString();
        }
    }


}
