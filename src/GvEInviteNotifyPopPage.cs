/*
 * Small notice shown for a GvE invite. Tapping it opens the invite message list if a main weapon
 * is equipped and a one-button warning otherwise; the notice is destroyed in both cases.
 */
using UnityEngine;
using Ixvovik;

public class GvEInviteNotifyPopPage : MonoBehaviour
{
    public void OnClickInvite()
    {
        if (!UserRoleManager.Instance.IsMainWeaponEquiped())
        {
            PopMainWeaponNotEquiped();
        }
        else
        {
            PageManager.Instance.PopPage("InviteMsgPopPage", new object[] { InviteMsgPopPage.UseType.GvE});
        }
        Destroy(gameObject);
    }

    private void PopMainWeaponNotEquiped()
    {
            SimplePopPage.Options options = new SimplePopPage.Options();
            options.style = SimplePopPage.Style.OneBtn;
            options.title = Localization.Instance.GetText("warn001");
            options.content = Localization.Instance.GetText("warn054");
            options.tipMBtn = Localization.Instance.GetText("button002");
            HudManager.Instance.PopSimplePopView(options);
    }
}
