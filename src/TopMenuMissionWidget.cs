/*
 * Opens MissionPage on the daily tab when any daily task is complete, or else on the main tab if a
 * main task is. Otherwise the click does nothing.
 */
using UnityEngine;
using Ixvovik;

public class TopMenuMissionWidget : MonoBehaviour 
{

    public void OnClickMission()
    {
        if (SystemTaskManager.Instance.CheckHasCompleteTask(TaskMode.Daily))
        {
            PageManager.Instance.GoPage("MissionPage", TaskMode.Daily);
        }
        else if (SystemTaskManager.Instance.CheckHasCompleteTask(TaskMode.Main))
        {
            PageManager.Instance.GoPage("MissionPage", TaskMode.Main);
        }
    }

}
