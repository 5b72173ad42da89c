/*
 * Shows an about page with the running game version and the latest version, each after a localized
 * prefix, and refreshes both every time the page is entered. Its two buttons open a fixed web page
 * and a mail draft to a fixed support address.
 */
using UnityEngine;
using Ixvovik;
using LitJson;

public class AboutPage : PageBase
{
    public Label _lbCurrentVersion;
    public Label _lbLatestVersion;

    protected override void OnEnter()
    {
        base.OnEnter();
        RefreshUI();
    }

    protected override void OnExit()
    {
        base.OnExit();
    }

    public void OnClickFanPage()
    {
        Application.OpenURL("https://www.facebook.com/ExampleGameFanPage");
    }

    public void OnClickMail()
    {
        Application.OpenURL(string.Format("mailto:{0}", "support@studio.example"));
    }

    void RefreshUI()
    {
        _lbCurrentVersion.Text = string.Format("{0} {1}", Localization.Instance.GetText("register014"), LocalDataManager.Instance.GetLocalGameVersion());

        _lbLatestVersion.Text = string.Format("{0} {1}", Localization.Instance.GetText("register015"), LoginManager.Instance.GetLatestVersion());

    }

}
