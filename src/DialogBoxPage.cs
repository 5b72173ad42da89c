/*
 * Handles a button press according to the button's object name. Tutorial_Btn starts the first
 * tutorial level in SinglePVE mode, UI_Btn opens the main page and signals that login has
 * finished, and any other name does nothing. Both handled paths delete the stored player team
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using Response;
using LitJson;
using Ixvovik;

public class DialogBoxPage : WidgetBase
{
    Button _targetBtn;

    #region 关卡分发
    public void LevelDistribute(Button btn)
    {
     
        if (btn.gameObject.name == "Tutorial_Btn")
        {
        GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
        StageSelect stageSelect = StageSelect.Default;
        // Level index 1 of the default selection is resolved to a stage id and stored as the
        // current sub level before the tutorial scene loads.
        stageSelect.lIndex = 1;
        StorageManagerSingle.Instance.DeletePlayerTeam();
        SectionManager.Instance.SetSubLevelId(StageManager.Instance.GetStageLevelIdWithStageSelect(stageSelect));
        UIAudioManager.Instance.StopBgMusic();
        PageManager.Instance.GoScene(GameRoot.TUTORIAL_01);
        
        }
        else
        if (btn.gameObject.name == "UI_Btn")
        {
            StorageManagerSingle.Instance.DeletePlayerTeam();
            PageManager.Instance.GoPage("GameMainPage");
            EventDispatcher.SendEvent(UIEventKeyDef.UI_Login_Finish);
        }
    }
    #endregion
}
