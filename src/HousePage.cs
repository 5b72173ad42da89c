/*
 * Starts a team PvE session for the selected stage: it opens WeaponReplace, then asks
 * GVERoomManager to create a room, and its callback sets the game mode and moves to GVERoomPage
 * with the new room id.
 */
using UnityEngine;
using UnityEngine.UI;

public class HousePage : PageBase
{
    private StageSelect _stageSelected = StageSelect.Default;
    private Ixvovik.StageLevel _stageLevel;

    WeaponReplace weaponMode;

    public void OnPrepareBtn()
    {
        _stageLevel = StageManager.Instance.GetStageLevelWithStageSelect(_stageSelected);
        PageManager.Instance.GoPage("WeaponReplace", _stageSelected, GlobalMiscData.GameMode.TeamPVE);
        GVERoomManager.Instance.CreateRoom(_stageSelected.cIndex, () =>
        {
            GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.TeamPVE;
            PageManager.Instance.GoPage("GVERoomPage", GVERoomManager.Instance.RoomId);
        });

    }
}
