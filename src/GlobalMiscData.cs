/*
 * Keeps per-player settings and tutorial progress in PlayerPrefs, along with the current game
 * mode. Most keys end with the server id of the logged-in role from UserRoleManager, so those
 * members need userRoleInfo to be set; only the TutorialPhase getter checks it for null. The
 * TutorialPhase setter writes the phase to PlayerPrefs and raises or clears Booter._isUnderMask.
 * RefreshTutorialPhaseAtLevelEnd moves the phase forward through that setter, based on the highest
 * normal-mode stage won. Instance is created on first access, and Init should run once a role is
 * loaded so the stored sensitivity replaces the 0.75 default.
 */
using UnityEngine;

public class GlobalMiscData
{
    /// <summary>
    /// Static cache of the phase last read or written; the setter compares against it to decide
    /// whether to raise the mask, and uses it as the fallback phase.
    /// </summary>
    static TutorialPhase _tutorialPahse;
    static GlobalMiscData _instance;

    /// <summary>
    /// Read by isChallengeGame, isTeamPVEGame and isPVPGame; it starts as NONE because that member
    /// is 0.
    /// </summary>
    public GameMode _gameMode;

    public static TutorialPhase TutorialPhase
    {
        get
        {
            // With no role loaded there is no id to build the key from, so the tutorial is
            // reported as finished.
            if (UserRoleManager.Instance.userRoleInfo == null)
            {
                return TutorialPhase.End;
            }

            // The phase is read from PlayerPrefs on every get, under "TutorialPhase" plus the role
            // id; a missing key reads as 0 and is cast to the enum.
            _tutorialPahse = (TutorialPhase)PlayerPrefs.GetInt("TutorialPhase" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());

            TutorialPhase tutorialPhase = _tutorialPahse;
            // Stored integers outside 0 to 60, such as -1 or 75, are treated as End instead of
            // being returned as undefined phases.
            if((int)tutorialPhase >= 0 && (int)tutorialPhase <= 60)
            {
                return tutorialPhase;
            }
            else
                return TutorialPhase.End;
        }
        set
        {
            // Any change of phase raises the mask first; only the four end phases handled below
            // lower it again in the same call.
            if(value != _tutorialPahse)
            {
                Booter._isUnderMask = true;
            }

            // phase starts as the cached value, so a value that hits the default branch writes the
            // previous phase back, and the request is ignored.
            TutorialPhase phase = _tutorialPahse;

            switch(value)
            {
                case TutorialPhase.Start:
                case TutorialPhase.Wait_Hire_Friends:
                case TutorialPhase.Wait_Get_Sniper:
                case TutorialPhase.Challenge_Wait:
                case TutorialPhase.Challenge:
                case TutorialPhase.PK_Wait:
                case TutorialPhase.PK:
                case TutorialPhase.Hard_Wait:
                case TutorialPhase.Hard:
                case TutorialPhase.PVE_Wait:
                case TutorialPhase.PVE:
                case TutorialPhase.PVE_Inner_Wait:
                case TutorialPhase.PVE_Inner:
                case TutorialPhase.End:
                    if(value == TutorialPhase.Challenge)
                    {
                    }
                    if (value == TutorialPhase.PK)
                    {
                    }

                    phase = value;

                    break;
                case TutorialPhase.UI_Enter_Usage:
                    phase = value;
                    break;
                case TutorialPhase.Gun_Usage:
                case TutorialPhase.Gun_Combat_Usage:
                case TutorialPhase.Gun_Combat_Usage_End:
                case TutorialPhase.Sniper_Usage:
                case TutorialPhase.Sniper_Usage_end:
                    // Sniper_Usage_end, UI_Diamond_Usage_end, Buy_Grenades_end and
                    // Grenades_Usage_end are the only values that clear the mask; setting one of
                    // them leaves _isUnderMask false even when it equals the current phase.
                    if(value == TutorialPhase.Sniper_Usage_end)
                    {
                        Booter._isUnderMask = false;
                    }
                    phase = value;
                    break;
                case TutorialPhase.UI_Diamond_Usage:
                case TutorialPhase.UI_Diamond_Usage_end:
                    if (value == TutorialPhase.UI_Diamond_Usage_end)
                    {
                        Booter._isUnderMask = false;
                    }
                    phase = value;
                    break;
                case TutorialPhase.UI_Hire_friends_Usage:
                    phase = value;
                    break;
                case TutorialPhase.Task_Sys_Wait:
                case TutorialPhase.Task_Sys:
                    phase = value;
                    break;
                case TutorialPhase.Weapon_Upgrade_Wait:
                case TutorialPhase.Weapon_Upgrade:
                    phase = value;
                    break;
                case TutorialPhase.Player_Upgrade_Wait:
                case TutorialPhase.Player_Upgrade:
                case TutorialPhase.Buy_Grenades_end:
                    if (value == TutorialPhase.Buy_Grenades_end)
                    {
                        Booter._isUnderMask = false;
                    }
                    phase = value;
                    break;
                case TutorialPhase.Buy_Grenades_Wait:
                case TutorialPhase.Wait_Grenades:
                    phase = value;
                    break;
                case TutorialPhase.Buy_Grenades:
                case TutorialPhase.Grenades_Usage:
                case TutorialPhase.Grenades_Usage_end:
                    if(value == TutorialPhase.Grenades_Usage_end)
                    {
                        Booter._isUnderMask = false;
                    }
                    phase = value;
                    break;
                case TutorialPhase.UI_Get_Sniper_Usage:
                case TutorialPhase.Weapon_Select:
                case TutorialPhase.Weapon_Select_End:
                case TutorialPhase.Sniper_Combat_Wait:
                    phase = value;
                    break;
                case TutorialPhase.Buy_Focus_Wait:
                case TutorialPhase.Focus_Attack_Wait:
                    phase = value;
                    break;
                case TutorialPhase.Buy_Focus:
                case TutorialPhase.Buy_Focus_end:
                case TutorialPhase.Focus_Attack:
                case TutorialPhase.Focus_Attack_end:
                    phase = value;
                    break;
                case TutorialPhase.Buy_Medkit_Wait:
                case TutorialPhase.Medkit_Wait:
                    phase = value;
                    break;
                case TutorialPhase.Buy_Medkit:
                case TutorialPhase.Buy_Medkit_end:
                case TutorialPhase.Medkit:
                case TutorialPhase.Medkit_end:
                    phase = value;
                    break;
                case TutorialPhase.Buy_RPG_Wait:
                case TutorialPhase.RPG_Wait:
                    phase = value;
                    break;
                case TutorialPhase.Buy_RPG:
                case TutorialPhase.Buy_RPG_end:
                case TutorialPhase.RPG:
                case TutorialPhase.RPG_end:
                    phase = value;
                    break;
                case TutorialPhase.GVE:
                    phase = value;
                    break;
                case TutorialPhase.Switch_SubWeapon:
                    phase = value;
                    break;
                default:
                    break;
            }
            // The id of the player who owns the stored tutorial progress is also recorded under a
            // global key.
            PlayerPrefs.SetString("PREFS_PLAYER_ID", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
            PlayerPrefs.SetInt("TutorialPhase" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), (int)phase);
            _tutorialPahse = phase;
            // PlayerPrefs.Save is forced only when the tutorial reaches End; earlier phases rely
            // on Unity writing prefs to disk later, for example on application quit.
            if(_tutorialPahse == TutorialPhase.End)
            {
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Used until Init loads the stored value; every later write passes through the clamp in the
    /// setter.
    /// </summary>
    private float _sensitivity = 0.75f;

    public float Sensitivity
    {
        get
        {
            return _sensitivity;
        }
        set
        {
            _sensitivity = value;
            // A value at or below 0.01 is logged as an error and then clamped into 0.01 to 1, so 0
            // becomes 0.01 and 1.5 becomes 1.0. The clamped value is saved under "Sensitivity"
            // plus the role id.
            if(_sensitivity <= 0.01)
            {
                Ixvovik.Log.E("the input's value is {0}", _sensitivity);
            }
            _sensitivity = Mathf.Clamp(_sensitivity, 0.01f, 1.0f);
            PlayerPrefs.SetFloat("Sensitivity" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), _sensitivity);
        }
    }

    public static GlobalMiscData Instance
    {
        get
        {
            // Created on first access with no locking, so every caller shares this single object
            // and its _gameMode.
            if (_instance == null)
                _instance = new GlobalMiscData();
            return _instance;
        }
    }

    /// <summary>
    /// Loads the stored sensitivity through the setter, so an old out-of-range value is clamped and
    /// written back. A missing key or a stored 0 both give 0.5.
    /// </summary>
    public void Init()
    {
        string sense = "Sensitivity" + UserRoleManager.Instance.userRoleInfo.srvData.id.ToString();
        if (PlayerPrefs.HasKey(sense))
        {
            if(PlayerPrefs.GetFloat(sense) == 0)
            {
                Sensitivity = 0.5f;
            }
            else
            {
                Sensitivity = PlayerPrefs.GetFloat(sense);
            }
        }
        else
        {
            Sensitivity = 0.5f;
        }
    }

    public static bool HasName
    {
        get
        {
            // This key and the next two carry no player id, so they are shared by every account on
            // the device; a missing key reads as false.
            return PlayerPrefs.GetInt("PREFS_HAS_NAME", 0) == 1;
        }
        set
        {
            int pref = value ? 1 : 0;
            PlayerPrefs.SetInt("PREFS_HAS_NAME", pref);
        }
    }

    public static bool FinishTutorial
    {
        get
        {
            return PlayerPrefs.GetInt("PREFS_FinishTutorial", 0) == 1;
        }
        set
        {
            int pref = value ? 1 : 0;
            PlayerPrefs.SetInt("PREFS_FinishTutorial", pref);
        }
    }

    public static bool NeedNetWork
    {
        get
        {
            return PlayerPrefs.GetInt("PREFS_NEED_NETWORK", 0) == 1;
        }
        set
        {
            int pref = value ? 1 : 0;
            PlayerPrefs.SetInt("PREFS_NEED_NETWORK", pref);
        }
    }

    /// <summary>
    /// The three mode checks compare only _gameMode, so they report whatever mode was last assigned
    /// to the shared Instance.
    /// </summary>
    public bool isChallengeGame()
    {
        return (_gameMode == GameMode.Challenge);
    }

    public bool isTeamPVEGame()
    {
        return (_gameMode == GameMode.TeamPVE);
    }

    public bool isPVPGame()
    {
        return (_gameMode == GameMode.PVP);
    }

    public static bool TutorialDisabled
    {
        get
        {
            // The key is the bare role id, unlike the prefixed TutorialPhase key; a missing key
            // reads 0, so the tutorial counts as enabled.
            return (PlayerPrefs.GetInt(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString()) == 1); 
        }
        set
        {
            PlayerPrefs.SetInt(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), value ? 1 : 0);
        }
    }

    /// <summary>
    /// Refreshs the tutorial phase at level end
    /// </summary>
    public void RefreshTutorialPhaseAtLevelEnd()
    {
        // Each read of TutorialPhase here goes back to PlayerPrefs, and each write goes through
        // the setter, which persists the phase and changes the mask.
        if (TutorialPhase == TutorialPhase.End)
            return;

        // Only the ids 0, 11010 and 11020 change anything; any other id leaves the phase as it is
        // and sends no analytics event.
        int id = StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode();

        switch (id)
        {
            case 0:
                // Example: from Gun_Usage the phase is stored as Start and then as
                // UI_Diamond_Usage, so the mask ends up raised. From UI_Diamond_Usage_end the
                // Start step is skipped and the phase goes straight to UI_Diamond_Usage.
                if(TutorialPhase != TutorialPhase.UI_Diamond_Usage && TutorialPhase != TutorialPhase.UI_Diamond_Usage_end)
                {
                    TutorialPhase = TutorialPhase.Start;
                }
                if (TutorialPhase != TutorialPhase.UI_Diamond_Usage)
                {
                    TutorialPhase = TutorialPhase.UI_Diamond_Usage;
                }
                // The completion event is sent every time this case runs, whether or not the phase
                // changed.
                kochavaManager.Instance.KochavaUseTutorialComplete(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), 120, "FirstTutorial");
                break;
            case 11010:
                // Example: Gun_Combat_Usage is stored as Gun_Combat_Usage_End and then as
                // Player_Upgrade, because the second check no longer sees the combat phase.
                if (TutorialPhase == TutorialPhase.Gun_Combat_Usage)
                {
                    TutorialPhase = TutorialPhase.Gun_Combat_Usage_End;
                }

                if (TutorialPhase != TutorialPhase.Player_Upgrade && TutorialPhase != TutorialPhase.Weapon_Upgrade_Wait && TutorialPhase != TutorialPhase.UI_Diamond_Usage)
                {
                    TutorialPhase = TutorialPhase.Player_Upgrade;
                }
                // This runs after the Player_Upgrade check, which skips Weapon_Upgrade_Wait, so
                // that phase reaches here unchanged. It then moves to UI_Diamond_Usage and the UI
                // tutorial is started again.
                if (TutorialPhase == TutorialPhase.Weapon_Upgrade_Wait)
                {
                    TutorialPhase = TutorialPhase.UI_Diamond_Usage;
                    TutorialManager.UIInstance.InitTutorial();
                }
                kochavaManager.Instance.KochavaUseTutorialComplete(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), 120, "SecondTutorial");
                break;
            case 11020:
                // Example: from Player_Upgrade the phase becomes Weapon_Select and the next check
                // does nothing; from Weapon_Select_End the first check is skipped and the second
                // moves it to Weapon_Upgrade.
                if (TutorialPhase != TutorialPhase.Weapon_Select && TutorialPhase != TutorialPhase.Weapon_Select_End && TutorialPhase != TutorialPhase.Weapon_Upgrade)
                {
                    TutorialPhase = TutorialPhase.Weapon_Select;
                }
                if (TutorialPhase != TutorialPhase.Weapon_Upgrade && (TutorialPhase == TutorialPhase.Weapon_Upgrade_Wait || TutorialPhase == TutorialPhase.Weapon_Select_End))
                {
                    TutorialPhase = TutorialPhase.Weapon_Upgrade;
                }
                kochavaManager.Instance.KochavaUseTutorialComplete(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString(), 120, "ThirdTutorial");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// NONE is 0, so a new instance starts in this mode until _gameMode is assigned.
    /// </summary>
    public enum GameMode
    {
        NONE = 0,
        PVP,
        Challenge,
        SinglePVE,
        TeamPVE,
        Tutorial,
        SingleTeamPVE
    }

    public enum WeaponAttribute
    {
        NONE = 0,
        FIRE,
        ICE,
        Lightning
    }
}
