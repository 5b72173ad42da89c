/*
 * Handles a click on the PvP invite notice. Without a main weapon equipped it shows a one-button
 * warning; otherwise it opens the friend invite pop-up in Notify mode. The notice is hidden in
 * both cases.
 */
using UnityEngine;

public class PvpInviteNotifyPopPage : MonoBehaviour 
{
	public PvpInviteNotifyPopPage()
	{

	}

	public void OnClickInvite()
	{
		if(!UserRoleManager.Instance.IsMainWeaponEquiped())
		{
			PopMainWeaponNotEquiped();
		}
		else
		{
			PageManager.Instance.PopPage("PvpInviteFriendPopPage", PvpInviteFriendPopPage.PvpInviteFriendPopPageMode.Notify);
		}
		HudManager.Instance.HidePvpInviteNotify();
	}

    private void PopMainWeaponNotEquiped()
    {
        var options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.OneBtn;
        options.title = Ixvovik.Localization.Instance.GetText("warn001");
        options.content = Ixvovik.Localization.Instance.GetText("warn054");
        options.tipMBtn = Ixvovik.Localization.Instance.GetText("button002");
        HudManager.Instance.PopSimplePopView(options);
	}

}
