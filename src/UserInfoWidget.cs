/*
 * Player summary panel showing level, name, battle power, fire, level progress, icon and an
 * optional VIP badge, all read from UserRoleManager's current role info. It draws once on Start,
 * and again on the first LateUpdate after being disabled and re-enabled, because OnDisable marks
 * it dirty.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class UserInfoWidget : MonoBehaviour
{
    [SerializeField]
    Button _HeadBtn;

    [SerializeField]
    Text _lvLabel;

    [SerializeField]
    Text _nameLabel;

    [SerializeField]
    Text _battlePowerLabel;

    [SerializeField]
    Text _fireLabel;

    [SerializeField]
    ProgressBar _lvProgress;

    [SerializeField]
    PlayerIconWidget _playerIcon;

    public Image _vipBg;

    public Label _lbVip;

    bool _isDirty = false;

    void Start()
    {
        this.ShowUI();
    }

    public void OnClicked()
    {
        PageManager.Instance.GoPage("DetailInfoPage", 0);
    }

    void OnDisable()
    {
        // Data may change while the widget is hidden; LateUpdate runs only when enabled, so the
        // redraw happens once the widget is back.
        _isDirty = true;
    }

    void LateUpdate()
    {
        if (_isDirty)
        {
            _isDirty = false;
            this.ShowUI();
        }
    }

    void ShowUI()
    {
        var info = UserRoleManager.Instance.userRoleInfo;
        _lvLabel.text = Ixvovik.Localization.Instance.GetText("info004") + " " + info.srvData.lv;
        _nameLabel.text = info.srvData.name;
        _battlePowerLabel.text = string.Empty + info.roleAttr.battlePower;
        _fireLabel.text = string.Empty + info.GetRoleFire();
        _lvProgress.SetProgress(info.GetLvProgress());
        _playerIcon.Refresh(info.srvData.icon, -1);

        // The VIP parts are optional; both must be assigned before the badge is shown or hidden.
        if(_vipBg != null && _lbVip != null)
        {
            if(UserRoleManager.Instance.userRoleInfo.srvData.vip > 0)
            {
                _vipBg.gameObject.SetActive(true);
                // The VIP level is inserted as an integer into the localized format text.
                _lbVip.Text = string.Format(Ixvovik.Localization.Instance.GetText("charge008"), (int)UserRoleManager.Instance.userRoleInfo.srvData.vip);
            }
            else
            {
                _vipBg.gameObject.SetActive(false);
            }
        }
    }

}
