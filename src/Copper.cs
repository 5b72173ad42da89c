/*
 * Sends the commando tutorial click event, then opens TeamPage.
 */
using UnityEngine.UI;

public class Copper : WidgetBase {
    private Button _Btn;

    public void TeamEnter(Button btn)
    {
        EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString());
        PageManager.Instance.GoPage("TeamPage");
    }
}
