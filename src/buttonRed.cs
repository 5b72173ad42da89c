/*
 * Sends UI_WeaponBg with its weapon data and row on every WeaponBg click, and sends
 * UI_ChangeWeaponBg only on the first click, because IsSele never resets.
 */
using UnityEngine;
using System.Collections.Generic;

public class buttonRed : WidgetBase
{

    private WeaponData _ImgRed;
    private bool IsSele;
    Dictionary<string, object> wea = new Dictionary<string, object>();



    public void WeaponBg()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WeaponBg, _ImgRed, wea);
        if (!IsSele)
        {
            IsSele = true;
            EventDispatcher.SendEvent(UIEventKeyDef.UI_ChangeWeaponBg, wea);
        }
    }

}
