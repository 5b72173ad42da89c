/*
 * Shows one avatar entry. Init takes the avatar id from options[0], reads that avatar's prop
 * config and ownership state from StorageManager, then sets the large icon, the name key, the
 * colour background and a state label. Clicking opens the avatar page for the same id.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class AvatarItem : WidgetBase
{
    public Image icon;
    public Label name;
    public Label equipTip;
    public PropColorBgWidget propColorBg;

    private int _avatarId;
    private Ixvovik.Props _props;
    private AvatarState _avatarState;

    public override void Init(params object[] options)
    {
        _avatarId = (int)options[0];
        RefreshData();
        RefreshUI();
    }

    public void ItemClicked()
    {
        PageManager.Instance.GoPage("MainRoleAvatarPage", false, _avatarId);
    }

    private void RefreshData()
    {
        _props = StorageManager.Instance.GetProps(_avatarId);
        _avatarState = StorageManager.Instance.GetStateByAvatarId(_avatarId);
    }

    private void RefreshUI()
    {
        icon.overrideSprite = ResUtil.GetAvatarLargeById(_avatarId);
        name.Key = _props.name;
        propColorBg.SetColor((PropColor)_props.color);

        // Each ownership state picks its own localisation key; any other state leaves the tip
        // label's key unchanged.
        switch (_avatarState)
        {
            case AvatarState.NotOwn:
                equipTip.Key = "p019";
                break;
            case AvatarState.Own:
                equipTip.Key = "p018";
                break;
            case AvatarState.InUse:
                equipTip.Key = "p017";
                break;
            default:
                break;
        }
    }
}
