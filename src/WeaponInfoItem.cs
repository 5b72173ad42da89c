/*
 * Displays one weapon attribute, chosen in the Inspector by _type, as a number label and a
 * progress bar. Awake finds the child label and bar, Init stores the WeaponData and draws it, and
 * Refresh can be called again to redraw from the same WeaponData.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;


public class WeaponInfoItem : MonoBehaviour {

    /// <summary>
    /// Set per instance; selects which WeaponData attribute Refresh draws.
    /// </summary>
    public WeaponAttrType _type;
    private Text _txt;
    private ProgressBar _prog;
    
    private WeaponData _weaponData;

	// Use this for initialization
	void Awake () {
        // Expects children named lb_num and lb_pbar; Init and Refresh depend on these lookups
        // having run.
        _txt = transform.Find("lb_num").gameObject.GetComponent<Text>();
        _prog = transform.Find("lb_pbar").gameObject.GetComponent<ProgressBar>();
	}

    public void Init(WeaponData weaponData)
    {
        _weaponData = weaponData;
        Refresh();
    }

    public void Refresh()
    {
        // Each case writes the attribute's Desc(false) text and feeds its Percent to the bar,
        // rereading the stored WeaponData each time.
        switch(_type)
        {
            case WeaponAttrType.Damage :
                    _txt.text = _weaponData.damage.Desc(false);
                    _prog.SetProgress(_weaponData.damage.Percent);
                break;
            case WeaponAttrType.Reload:
                    _txt.text = _weaponData.reload.Desc(false);
                    _prog.SetProgress(_weaponData.reload.Percent);
                break;
            case WeaponAttrType.Crit:
                    _txt.text = _weaponData.crit.Desc(false);
                    _prog.SetProgress(_weaponData.crit.Percent);
                break;
            case WeaponAttrType.Rate:
                    _txt.text = _weaponData.shotsPerSec.Desc(false);
                    _prog.SetProgress(_weaponData.shotsPerSec.Percent);
                break;
            case WeaponAttrType.Clip:
                    _txt.text = _weaponData.ammo.Desc(false);
                    _prog.SetProgress(_weaponData.ammo.Percent);
                break;
            case WeaponAttrType.Precision:
                    _txt.text = _weaponData.accuracy.Desc(false);
                    _prog.SetProgress(_weaponData.accuracy.Percent);
                break;
            case WeaponAttrType.Pierce:
                    _txt.text = _weaponData.penetrate.Desc(false);
                    _prog.SetProgress(_weaponData.penetrate.Percent);
                break;
            case WeaponAttrType.Recoil:
                    _txt.text = _weaponData.recoil.Desc(false);
                    _prog.SetProgress(_weaponData.recoil.Percent);
                break;
            // A type with no case leaves the label and bar unchanged.
            default:

                break;
        }
    }
}
