/*
 * Shows the player's nickname and a marker when the role is at full level. Awake subscribes to
 * UI_MRP_Refresh, which the equipment upgrade page raises after a player upgrade, so the marker
 * updates in place; OnDestroy unsubscribes.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class MainRolePage : PageBase
{
    public Label userNickName;
    public Image lvFullBg;
    public Button HelmetButton;
    public Button BackButton;
    public GridLayoutGroup buttonGroup;

    private void Awake()
    {
        base.OnAwake();
        EventDispatcher.RegEvent(UIEventKeyDef.UI_MRP_Refresh, OnRefresh);
    }

    private void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_MRP_Refresh, OnRefresh);
    }

    private object[] OnRefresh(bool hasCallback,object[] options)
    {
        Refresh();
        return null;
    }

    private void Start()
    {
        userNickName.Text = UserRoleManager.Instance.GetRoleName();
        Refresh();
    }

    private void Refresh()
    {
        lvFullBg.gameObject.SetActive(UserRoleManager.Instance.IsLevelFull());
    }
}
