/*
 * Rules pop-up that forwards Init to its base and closes on button click.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class PKRulePopPage : PopPageBase
{
    public override void Init(params object[] options)
    {
        base.Init(options);
    }

    public void CloseBtnClicked()
    {
        Close();
    }
}
