/*
 * Fills the player preview for the weapon slot passed as the first Init option. It looks that slot
 * up in StorageManager's weapon dictionary, loads the matching preview prefab when one exists, and
 * clears the hat and mask decorations.
 */
using UnityEngine;


public class PlayerWidgets : WidgetBase
{
    public Player3DShow player3DShow;
    public PlayerWidgets()
    { 
    
    }
    public override void Init(params object[] options)
    {
        base.Init(options);
        int weaponPos = (int)options[0];
        WeaponData mainWeaponData;
        StorageManager.Instance.weaponDict.TryGetValue(weaponPos, out mainWeaponData);
        player3DShow._isWeapon = false;
        // TryGetValue leaves the weapon null for an empty slot, so an empty slot skips the weapon
        // load entirely.
        if (mainWeaponData != null)
            player3DShow.RefreshWeapon
                (string.Format("PVE/GunsPreview/weapon_{0}", mainWeaponData.weaponInfo.prefab_name, mainWeaponData.weaponInfo.type), 1);

        player3DShow.RefreshDecorationHat(null, 1);
        player3DShow.RefreshDecorationMask(null, 1);
    }


    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }
    public void AchievementBtnClicked()
    {
        PageManager.Instance.GoPage("DetailInfoPage",3);
    }
}
