/*
 * Keeps one tutorial manager object in the scene, which picks the tutorial phase object to run
 * from the saved GlobalMiscData.TutorialPhase. Unity's Update and OnDestroy calls are forwarded to
 * that phase. InitTutorial runs from Start, and phases that only wait, or that need no tutorial,
 * leave the phase null so Update does nothing. The static members expose the current instance,
 * whether a tutorial is showing, and a check for a weapon-switch warning on one stage.
 */
using UnityEngine;
using Ixvovik;
using System;
using Object = UnityEngine.Object;

public class TutorialManager : MonoBehaviour
{
    private static TutorialManager _instance;
    
    /// <summary>
    /// Creates the manager only when no object named TutorialManager exists, and returns true in
    /// that case. AddComponent runs Awake at once, so _instance is already set before the
    /// assignment. Returns false when such an object exists, without touching _instance.
    /// </summary>
    public static bool CreateUITutorial()
    {
        GameObject obj = GameObject.Find("TutorialManager");
        if (obj == null)
        {
            obj = new GameObject("TutorialManager");
            _instance = obj.AddComponent<TutorialManager>();
            _instance._audioSource = obj.AddComponent<AudioSource>();
            return true;
        }      
        return false;
    }
    
    public static TutorialManager UIInstance
    {
		get 
		{ 
			return _instance; 
		}
	}
	
	/// <summary>
	/// True only while an instance exists, it has a running phase, and Booter._isUnderMask is set.
	/// </summary>
	public static bool IsOnTutorial
	{
		get
		{
			return _instance!= null && _instance._phase != null && Booter._isUnderMask; 
		}
	}
        
    
    
    /// <summary>
    /// Each new manager overwrites the static instance, so the latest Awake wins.
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }
    
    private AudioSource _audioSource;
    /// <summary>
    /// Looks up the AudioSource on this object lazily when none has been assigned, for example for
    /// a manager not made through CreateUITutorial.
    /// </summary>
    public AudioSource tutorialAudioSource
    {
        get
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
        set { _audioSource = value; }
    }
    
	private TutorialPhaseBase _phase;
    public TutorialPhaseBase Phases
    {
    	get{ return _phase; }
    	set{ _phase = value; }
    }
    
    
    public TutorialPhase tutorialPhase = TutorialPhase.none;
    
    /// <summary>
    /// True only when the current level is 11050 and that level has no positive high score. The
    /// primary weapon's type must also differ from 2, and a secondary weapon must exist with type
    /// 2.
    /// </summary>
    public static bool SwitchWeaponWarning
    {
    	get
    	{
    		if (StageManager.Instance.GetHighestScore(11050) <=0 && SectionManager.Instance.CurLevelId == 11050)
    		{
    			WeaponData sub = UserRoleManager.Instance.userRoleInfo.GetSecondaryWeapon();
    			if (UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon().type != 2 && (sub != null && sub.type == 2) )
    			{
    				return true;
    			}
    		}
    		return false;
    	}
    }
    // Use this for initialization
    public void Start()
    {
    	InitTutorial();
    }
    
    /// <summary>
    /// Clears _phase first, so a saved phase needing no tutorial leaves Update idle.
    /// Booter._forceTT runs a phase even when NeedShowTT says none is needed. Several saved phases
    /// share one class, the wait, Hard and PVE phases create nothing, and the prefab passed to
    /// Start is always null.
    /// </summary>
    public void InitTutorial()
    {
		tutorialPhase = GlobalMiscData.TutorialPhase;
    	GameObject tutorialPrefab = null;
    	_phase = null;
    	if ( !Booter._forceTT && !TutorialPhaseBase.NeedShowTT(GlobalMiscData.TutorialPhase))
    	{
    		return;
    	}
    	switch (GlobalMiscData.TutorialPhase)
		{
			case TutorialPhase.UI_Enter_Usage:
			    _phase = new TutorialMainUI();
				break;
			case TutorialPhase.UI_Diamond_Usage:
			case TutorialPhase.Wait_Hire_Friends:
				_phase = new TutorialMainUI();
				break;
			case TutorialPhase.Gun_Usage:
				_phase = new TutorialGunFire();
				break;
			case TutorialPhase.Gun_Combat_Usage:
				_phase = new TutorialHide();
				break;
			case TutorialPhase.Task_Sys:
				_phase = new TutorialTask();
				break;
			case TutorialPhase.Weapon_Upgrade:
				_phase = new TutorialUpgradeWeapon();
				break;
			case TutorialPhase.Player_Upgrade:
				_phase = new TutorialUpgradePlayer();
				break;
			case TutorialPhase.Buy_Grenades_end:
				_phase = new TutorialBuyGrenadeEnd();
				break;
			case TutorialPhase.Buy_Grenades_Wait:
			case TutorialPhase.Buy_Grenades:
			case TutorialPhase.Buy_Focus_Wait:
				break;
			case TutorialPhase.Buy_Focus:
				_phase = new TutorialFocusFire();
				break;
			case TutorialPhase.Buy_Focus_end:
				_phase = new TutorialBuyFocusEnd();
				break;
			case TutorialPhase.Buy_RPG_Wait:
			case TutorialPhase.Buy_RPG:
				_phase = new TutorialRPG();
				break;
			case TutorialPhase.Buy_RPG_end:
				_phase = new TutorialBuyRPGEnd();
				break;
			case TutorialPhase.Buy_Medkit_Wait:
			case TutorialPhase.Buy_Medkit:
				_phase = new TutorialMedkit();
				break;
			case TutorialPhase.Grenades_Usage:
				_phase = new TutorialGrenadeUsage();
				break;
			
			
			case TutorialPhase.UI_Get_Sniper_Usage:
			case TutorialPhase.Weapon_Select:
			case TutorialPhase.Weapon_Select_End:
			case TutorialPhase.Sniper_Combat_Wait:
				_phase = new TutorialWeaponSelect();
				break;
			case TutorialPhase.Sniper_Usage:
				_phase = new TutorialSniper();
				break;
			case TutorialPhase.Focus_Attack:
				_phase = new TutorialFocusFireUsage();
				break;
			case TutorialPhase.RPG:
				_phase = new TutorialRPGUsage();
				break;
			case TutorialPhase.Medkit:
				_phase = new TutorialMedcalkitUsage();
				break;
			case TutorialPhase.Buy_Medkit_end:
				_phase = new TutorialBuyMedkitEnd();
				break;
				
			case TutorialPhase.Challenge_Wait:
				break;
			case TutorialPhase.Challenge:
				_phase = new TutorialChallenge();
				break;
			case TutorialPhase.PK_Wait:
				break;
			case TutorialPhase.PK:
				_phase = new TutorialPK();
				break;
			case TutorialPhase.GVE:
				_phase = new TutorialGVE();
				break;
			case TutorialPhase.Hard_Wait:
			case TutorialPhase.Hard:
			case TutorialPhase.PVE_Wait:
			case TutorialPhase.PVE:
			case TutorialPhase.PVE_Inner_Wait:
			case TutorialPhase.PVE_Inner:
				break;
			
			case TutorialPhase.Switch_SubWeapon:
				_phase = new TutorialSubWeapon();
				break;

		}
		
		Debug.Log ("current tutorial phase : " + GlobalMiscData.TutorialPhase.ToString());
		
		if ( _phase != null)
		{
			_phase.Start (tutorialPrefab,this);
		}
    }
    
    // Update is called once per frame
    private void Update()
    {
		if (_phase!=null)
		{
    		_phase.Update();
    	}
    }
    
    /// <summary>
    /// Tears down the running phase and clears the static instance, so IsOnTutorial reports false
    /// afterwards.
    /// </summary>
    private void OnDestroy()
    {
    	if (_phase != null)
    	{
    		_phase.OnDestroy();
    		_phase = null;
    	}
    	_instance = null;
    }
    
    public void Restart()
    {
    }
    
    public void StopTutorial()
    {
    }
}
