/*
 * Manages one pawn's guns, item weapons, weapon-skill objects and skill routines in a PVE scene.
 * Up to two HWeapon instances sit in a Master/Second slot array. Item and weapon-skill GameObjects
 * sit in arrays indexed by ItemWeaponType. Skills are HSkillRoutine components spawned from pool
 * prefabs and kept in lists. Switching between the gun and the weapon skill is a timed state
 * machine: SwitchWeapon arms it, Update steps through the phases reparenting objects between hand
 * and back points, and WeaponChangeState (toggled by changeWeapon) chooses the direction. Init
 * must run first, since spawning, switching and skill creation read _owner, _handPoint and
 * _backPoint.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

public class PVEWeaponManager : MonoBehaviour
{
    /// <summary>
    /// Values double as indices into _weaponMap: Master is slot 0 and Second is slot 1.
    /// </summary>
    public enum HandType
    {
        Master = 0,
        Second
    }

    /// <summary>
    /// Phases of the gun/skill switch that Update advances frame by frame; None means no switch is
    /// running, which is what IsSwitchingWeapon tests.
    /// </summary>
    public enum SwitchPhase
    {
        None = 0,
        ReadyPutDown,
        PutDown,
        Equip,
        Act
    }

    /// <summary>
    /// Set by Init; read when creating weapons and skills, by AI callbacks in Update, and by the
    /// ActionController checks in AddItem and AddWeaponSkills.
    /// </summary>
    [HideInInspector]
    public Pawn _owner;

    /// <summary>
    /// Filled in order by AddWeapon, Master first and then Second; a third add reaches the assert.
    /// </summary>
    private HWeapon[] _weaponMap = new HWeapon[2];
    public List<HSkillRoutine> _skills = new List<HSkillRoutine>();

    Transform _handPoint;
    Transform _backPoint;

    /// <summary>
    /// Members index _itemMap and _weaponSkillsMap; None is 7 and is also used as their length, so
    /// both arrays have slots 0 to 6.
    /// </summary>
    public enum ItemWeaponType
    {
        FireBazooka = 0,
        IceBazooka,
        LightBazooka,
        FireLightning,
        IceLightning,
        LightLightning,
        None = 7
    }

    /// <summary>
    /// One item GameObject per type, created by AddItem, shown by UseItemWeapon and hidden by
    /// EnableMaster or HideItemWeapon.
    /// </summary>
    private GameObject[] _itemMap = new GameObject[(int)ItemWeaponType.None];

    /// <summary>
    /// Filled by InitWeaponSkill; entry 0 is the skill that UseWeaponSkills and LansUseWeaponSkills
    /// fire.
    /// </summary>
    public List<HSkillRoutine> weaponSkills = new List<HSkillRoutine>();
    /// <summary>
    /// Filled by AddWeaponSkills; the switch logic always works on the lowest filled slot, found by
    /// getCurrentWeaponSkillIndex.
    /// </summary>
    public GameObject[] _weaponSkillsMap = new GameObject[(int)ItemWeaponType.None];
    /// <summary>
    /// Filled by AddTutorialSkill and cast only through UseTutorialSkillById; kept apart from
    /// _skills so index lookups there are unaffected.
    /// </summary>
    public List<HSkillRoutine> tutorial_skills = new List<HSkillRoutine>();

    /// <summary>
    /// Chooses which object EnableMaster, HideWeaponSkill and ShowWeaponSkill act on; it stays
    /// FireBazooka (0) until something sets it, and must stay below None to be a valid index.
    /// </summary>
    ItemWeaponType _lastItemType;
    public ItemWeaponType LastItemType { get { return _lastItemType; } set { _lastItemType = value; } }

    public HWeapon MasterWeapon { get { return _weaponMap[(int)HandType.Master]; } }
    public HWeapon SecondWeapon { get { return _weaponMap[(int)HandType.Second]; } }

    public List<HSkillRoutine> SkillList { get { return _skills; } }

    /// <summary>
    /// Holds a WeaponChangeType value as an int and is only compared against ToWeapon and ToSkill
    /// cast to int; the switch state machine reads it to pick the direction.
    /// </summary>
    private int weaponChangeState = 1;

    public int WeaponChangeState {
        get{ return weaponChangeState;}
        set{ weaponChangeState = value;}
    }
    public List<HSkillRoutine> WeaponSkills {
        get{ return weaponSkills;}
        set{ weaponSkills = value;}
    }

    /// <summary>
    /// Shows the item of this type when one was added and records the type for EnableMaster to hide
    /// later; only FireBazooka is then loaded, with 1, through its Bazooka component, and other
    /// types are just shown.
    /// </summary>
    public void UseItemWeapon(ItemWeaponType type)
    {
        if(_itemMap[(int)type] != null)
        {
            _itemMap[(int)type].SetActive(true);
        }
        _lastItemType = type;
        switch(type)
        {
            case ItemWeaponType.FireBazooka:
                Bazooka bazooka = _itemMap[(int)type].GetComponent<Bazooka>();
                bazooka.Loading(1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The direction is flipped first so the switch that follows reads the new value: ToWeapon
    /// becomes ToSkill, and any other value becomes ToWeapon. For a lightning skill, attribute 1, 2
    /// or 3 stops the Fire, Ice or Light lightning beam respectively; other attributes stop
    /// nothing.
    /// </summary>
    public void changeWeapon( SkillType sType , int skillAtrribute)
    {
        if (WeaponChangeState == (int)WeaponChangeType.ToWeapon)
        {
            WeaponChangeState = (int)WeaponChangeType.ToSkill;
        }
        else
        {
            WeaponChangeState = (int)WeaponChangeType.ToWeapon;
        }

        if(sType == SkillType.Lightning)
        {
            if(skillAtrribute == 1)
            {
                StopWeaponSkill((int)ItemWeaponType.FireLightning);
            }
            else if( skillAtrribute ==2)
            {
                StopWeaponSkill((int)ItemWeaponType.IceLightning);
            }
            else if( skillAtrribute == 3)
            {
                StopWeaponSkill((int)ItemWeaponType.LightLightning);
            }
        }

        // The event name is the enum member's string form.
        EventDispatcher.SendEvent(TutorialSniper.EventType.Tutorial_Click_SwitchWeapon.ToString());

        // The switch request goes to the local player's agent, not to _owner.
        AIPlayerBase ai = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        ai.SwichWeapon();
    }

    /// <summary>
    /// Parents the weapon under this manager at zero local position and rotation and hides it, so
    /// it only appears once EnableMaster or ShowMasterWeapon activates it.
    /// </summary>
    private void AddWeapon(HWeapon newWeapon)
    {
        newWeapon.transform.SetParent(this.transform, false);
        newWeapon.transform.localPosition = Vector3.zero;
        newWeapon.transform.localEulerAngles = Vector3.zero;

        newWeapon.gameObject.SetActive(false);

        if(_weaponMap[(int)HandType.Master] == null)
        {
            _weaponMap[(int)HandType.Master] = newWeapon;
            return;
        }

        if(_weaponMap[(int)HandType.Second] == null)
        {
            _weaponMap[(int)HandType.Second] = newWeapon;
            return;
        }

        Assert.Be(false, "weaponManager's gun is full, can't add more gun");
    }

    /// <summary>
    /// Written by SwitchWeapon (ReadyPutDown) and by Update as each phase ends.
    /// </summary>
    private SwitchPhase _phase;
    public SwitchPhase Phase
    {
        get { return _phase; }
        set { _phase = value; }
    }

    /// <summary>
    /// Countdown timers in seconds, reduced by Time.deltaTime in Update; SwitchWeapon sets the
    /// ready timer and the ReadyPutDown phase sets the other three.
    /// </summary>
    float _equipWeaponTimer;
    float _putDownWeaponTimer;
    float _afterEquipTimer;
    float _readyPutDownTimer;

    /// <summary>
    /// Set when a switch toward the skill finishes PutDown and consumed once at the end of Equip,
    /// so the open clip plays only after the skill object reaches the hand.
    /// </summary>
    private bool playOpenAnimation = false;

    /// <summary>
    /// Worked timing toward the skill: ready timer 0 turns negative on the first frame, PutDown
    /// lasts 0.2 s then swaps objects, Equip lasts 0.2 s then plays open, Act lasts 0.5 s then
    /// plays act, about 0.9 s in all. Toward the gun: 0.2 s ready, 0.2 s PutDown plus any wait for
    /// the reversed open clip, 0.2 s Equip, then None.
    /// </summary>
    protected void Update()
    {
        switch (Phase)
        {
            case SwitchPhase.ReadyPutDown:
                {
                    _readyPutDownTimer -= Time.deltaTime;
                    // Strictly below zero, so a ready timer of 0 still leaves this phase on the
                    // first frame, since deltaTime is subtracted before the test.
                    if (_readyPutDownTimer < 0)
                    {
                        _putDownWeaponTimer = 0.2f;
                        _equipWeaponTimer  = 0.2f;
                        _afterEquipTimer = 0.5f;
                        Phase = SwitchPhase.PutDown;
                        _owner.AIAgent.OnSwitchWeaponStart();
                    }
                }
                break;
            case SwitchPhase.PutDown:
                {
                    _putDownWeaponTimer -= Time.deltaTime;
                    if (_putDownWeaponTimer < 0)
                    {
                        // Returning to the gun waits until the reversed open clip from
                        // playerCloseAnimation finishes; the early return leaves the phase at
                        // PutDown, so the check repeats each frame.
                        if(WeaponChangeState == (int)WeaponChangeType.ToWeapon){
                            if(checkIsPlayingClosingAnimation()){
                                return;
                            }
                        }
                        DoSwitchWeaponLogic();
                        Phase = SwitchPhase.Equip;
                        if(WeaponChangeState == (int)WeaponChangeType.ToSkill){
                            playOpenAnimation = true;
                        }
                    }
                }
                break;
            case SwitchPhase.Equip:
                {
                    _equipWeaponTimer -= Time.deltaTime;
                    // Uses <= where the earlier phases use <, so a timer that lands exactly on
                    // zero ends Equip.
                    if (_equipWeaponTimer <= 0)
                    {
                        if (playOpenAnimation)
                        {
                            playerWeaponSkillPreAnimation();
                            playOpenAnimation = false;
                        }
                        // Only the skill direction goes on to Act; the gun direction ends here.
                        if (WeaponChangeState == (int)WeaponChangeType.ToWeapon)
                        {
                            Phase = SwitchPhase.None;
                        }
                        else
                        {
                            Phase = SwitchPhase.Act;
                        }

                        // Reports whether the Master slot's gun has ammo left, so that slot is
                        // read even after a switch to the skill.
                        _owner.AIAgent.OnSwitchWeaponEnd(_weaponMap[(int)HandType.Master].CurrAmmo > 0 ? true : false);
                    }
                }
                break;
            case SwitchPhase.Act:
                {
                    // The Act countdown runs only while the state is ToSkill; while it reads
                    // ToWeapon, the phase stays Act and nothing else happens.
                    if (WeaponChangeState == (int)WeaponChangeType.ToWeapon)
                    {
                        return;
                    }
                    _afterEquipTimer -=Time.deltaTime;
                    if(_afterEquipTimer <=0){
                        // After 0.5 s in Act, the act clip plays on the current weapon-skill
                        // object and the switch is finished.
                        int index = getCurrentWeaponSkillIndex();
                        Animation anim = _weaponSkillsMap[index].GetComponent<Animation> ();
                        anim.Play("act");
                        Phase = SwitchPhase.None;
                    }                                        
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the first non-null slot, e.g. 4 when only IceLightning was added; with no slot
    /// filled it returns 0, which callers then index directly.
    /// </summary>
    public int getCurrentWeaponSkillIndex(){
        for (int i = 0; i < _weaponSkillsMap.Length; i++)
        {
            if (_weaponSkillsMap[i] != null)
            {
                return i;
            }            
        }
        return 0;
    }


    /// <summary>
    /// Performs the actual swap in the middle of a switch. Toward the gun, the skill object goes to
    /// the back point with its off clip, and the master weapon is re-enabled and put in the hand
    /// through EnableMaster. Toward the skill, the master weapon is parked under this manager and
    /// hidden, and the skill object moves to the hand point.
    /// </summary>
    public void DoSwitchWeaponLogic()
    {
        int index = getCurrentWeaponSkillIndex();
        if (WeaponChangeState == (int)WeaponChangeType.ToWeapon)
        {
            _weaponSkillsMap [index].SetActive (true);
            _weaponSkillsMap [index].transform.SetParent (_backPoint, false);
            Animation anim = _weaponSkillsMap[index].GetComponent<Animation> ();
            anim.Play("off");
            // isActiveAndEnabled is also false when the GameObject is inactive; this line only
            // sets the component flag, and EnableMaster then activates the object.
            if (!_weaponMap [(int)HandType.Master].isActiveAndEnabled) {
                _weaponMap [(int)HandType.Master].enabled = true;
            }

            EnableMaster();
        }
        else
        {
            _weaponMap [(int)HandType.Master].transform.SetParent (this.gameObject.transform, false);
            _weaponMap [(int)HandType.Master].gameObject.SetActive (false);
            _weaponSkillsMap [index].SetActive (true);
            _weaponSkillsMap [index].transform.SetParent (_handPoint, false);
        }
    }
    /// <summary>
    /// True while the open clip plays in either direction; playerCloseAnimation plays that clip
    /// backwards, which is why it counts as closing.
    /// </summary>
    public bool checkIsPlayingClosingAnimation(){
        int index = getCurrentWeaponSkillIndex();
        Animation anim = _weaponSkillsMap[index].GetComponent<Animation> ();
        if(anim.IsPlaying("open")){
            return true;
        }
        return false;
    }

    public void playerWeaponSkillPreAnimation(){
        int index = getCurrentWeaponSkillIndex();
        if(WeaponChangeState == (int)WeaponChangeType.ToSkill){
            Animation anim = _weaponSkillsMap[index].GetComponent<Animation> ();
            // Speed is reset to 1 because playerCloseAnimation leaves the clip at -1.
            anim["open"].speed = 1;
            anim.Play("open");                    
        }
    }

    /// <summary>
    /// Destroys the current master weapon and clears its slot so that AddWeapon places the chase
    /// weapon in Master under the vehicle, using a fixed weapon id. The master slot must be filled
    /// on entry. Unlike CreateWeapon, the weapon is added before Init and is not hidden.
    /// </summary>
    public void ChangeToChaseWeapon(Transform vehicle)
    {
        int weaponId = 701003;
        _weaponMap[(int)HandType.Master].gameObject.SetActive(false);
        GameObject.Destroy(_weaponMap[(int)HandType.Master].gameObject);
        _weaponMap[(int)HandType.Master] = null;
        Ixvovik.WeaponInfo wi = Ixvovik.DAO<Ixvovik.WeaponInfo>.GetById(weaponId);
        Assert.Be(wi != null, "can't find weaponinfo data with id {0}", weaponId);
        string path = string.Format("PVE/Guns/weapon_{0}", wi.prefab_name);
        GameObject go = PoolUtils.Spawn(path, EPoolType.Default);
        Assert.Be(go != null, "can't create prefab with path {0}", path);
        HWeapon_Chase wc = go.GetComponent<HWeapon_Chase>();
        AddWeapon(wc, vehicle);
        wc.Init(_owner, this);
        wc.InitWeaponData(wi, 0);
    }
    /// <summary>
    /// Same slot rule as the one-argument AddWeapon, but it parents to the given transform and
    /// leaves the object's active state unchanged.
    /// </summary>
    void AddWeapon(HWeapon newWeapon, Transform parent)
    {
        newWeapon.transform.SetParent(parent, false);
        newWeapon.transform.localPosition = Vector3.zero;
        newWeapon.transform.localEulerAngles = Vector3.zero;
        if(_weaponMap[(int)HandType.Master] == null)
        {
            _weaponMap[(int)HandType.Master] = newWeapon;
            return;
        }

        if(_weaponMap[(int)HandType.Second] == null)
        {
            _weaponMap[(int)HandType.Second] = newWeapon;
            return;
        }

        Assert.Be(false, "weaponManager's gun is full, can't add more gun");
    }
    
    /// <summary>
    /// Looks up the weapon info, spawns the pooled prefab at "PVE/Guns/weapon_" plus prefab_name
    /// (e.g. prefab_name "rifle" gives "PVE/Guns/weapon_rifle"), initialises it with the owner and
    /// this manager, then stores it hidden in the first free slot.
    /// </summary>
    public void CreateWeapon(int weaponInfoId)
    {
        Ixvovik.WeaponInfo wi = Ixvovik.DAO<Ixvovik.WeaponInfo>.GetById(weaponInfoId);
        Assert.Be(wi != null, "can't find weaponinfo data with id {0}", weaponInfoId);
        string path = string.Format("PVE/Guns/weapon_{0}", wi.prefab_name);
        GameObject go = PoolUtils.Spawn(path, EPoolType.Default);
        Assert.Be(go != null, "can't create prefab with path {0}", path);
        HWeapon weapon = go.GetComponent<HWeapon>();
        weapon.Init(_owner, this);
        weapon.InitWeaponData(wi, 0);
        AddWeapon(weapon);
    }

	/// <summary>
	/// Same flow as CreateWeapon, but the id comes from data.props.weapon_id, the WeaponData is
	/// passed on to InitWeaponData, and the created weapon is returned.
	/// </summary>
	public HWeapon CreateWeaponByDetail (WeaponData data)
	{
		Ixvovik.WeaponInfo wi = Ixvovik.DAO<Ixvovik.WeaponInfo>.GetById(data.props.weapon_id);
		Assert.Be(wi != null, "can't find weaponinfo data with id {0}", data.props.weapon_id);
		string path = string.Format("PVE/Guns/weapon_{0}", wi.prefab_name);
		GameObject go = PoolUtils.Spawn(path, EPoolType.Default);
		Assert.Be(go != null, "can't create prefab with path {0} ", path);
		HWeapon weapon = go.GetComponent<HWeapon>();
		weapon.Init(_owner, this);
		weapon.InitWeaponData(wi, 0, data);
		AddWeapon(weapon);
		return weapon;
	}
    
    /// <summary>
    /// Applies the reload speed factor to each filled slot; empty slots are skipped.
    /// </summary>
    public void SetPlayerAndLansWeaponParam(float reloadSpeedFactor){
        for (int i = 0; i < _weaponMap.Length; i++)
        {
            if(_weaponMap[i] != null){
                _weaponMap[i].SetReloadSpeedFactor(reloadSpeedFactor);
            }       
        }
    }
   
    public void OnWeaponEnabled()
    {
        _owner.AIAgent.OnWeaponEnabled();
    }
    
    /// <summary>
    /// Leaves _backPoint as it was; the three-argument overload also sets it, and the switch logic
    /// and AddWeaponSkills parent objects to it.
    /// </summary>
    public void Init(Pawn owner, Transform defaultHandPoint)
    {
        _owner = owner;
        _handPoint = defaultHandPoint;
    }

    public void Init(Pawn owner, Transform defaultHandPoint,Transform defaultBackPoint)
    {
        _owner = owner;
        _handPoint = defaultHandPoint;
        _backPoint = defaultBackPoint;   
    }
    
    /// <summary>
    /// Does nothing when the Master slot is empty; otherwise shows the gun in the hand and hides
    /// the item of LastItemType, so that value must stay below None.
    /// </summary>
    public void EnableMaster()
    {
        if(_weaponMap[(int)HandType.Master] != null)
        {
            _weaponMap[(int)HandType.Master].gameObject.SetActive(true);
            _weaponMap[(int)HandType.Master].transform.SetParent(_handPoint, false);
            if(_itemMap[(int)LastItemType] != null)
            {
                _itemMap[(int)LastItemType].SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// The hit rate fraction becomes a truncated percent, e.g. 0.755 gives 75; both slots get the
    /// new owner when filled.
    /// </summary>
    public void ResetWeaponOwner(Pawn owner, float hitRate)
    {
        if(_weaponMap[(int) HandType.Master] != null)
        {
            _weaponMap[(int)HandType.Master].SetOwner(owner);
            _weaponMap[(int)HandType.Master].SetBotHitPercent((int)(hitRate * 100));
        }

        if(_weaponMap[(int)HandType.Second] != null)
        {
            _weaponMap[(int)HandType.Second].SetOwner(owner);
            _weaponMap[(int)HandType.Second].SetBotHitPercent((int)(hitRate * 100));
        }
    }

    /// <summary>
    /// Jumps to the end of the open clip and plays it at speed -1, so it runs backwards as a
    /// closing animation that the PutDown phase waits on.
    /// </summary>
    private void playerCloseAnimation(){
        int index = getCurrentWeaponSkillIndex();
        Animation anim = _weaponSkillsMap[index].GetComponent<Animation> ();
        anim["open"].time = anim["open"].clip.length;
        anim["open"].speed = -1;
        anim.Play("open");                    
    }

    /// <summary>
    /// Owners driven by AIClient or LansquenetAgent skip CanSwitchWeapon; others ask it, and it
    /// always returns true. The direction comes from WeaponChangeState at call time and is not
    /// changed here. Toward the skill the ready delay is 0; toward the gun it is 0.2 s and the
    /// closing clip starts now.
    /// </summary>
    public bool SwitchWeapon()
    {
        bool canPass = false;
        if(_owner.AIAgent is Ixvovik.AIClient || _owner.AIAgent is LansquenetAgent){
            canPass = true;
        }

        if(!canPass){
            if (!CanSwitchWeapon())
                return false;
        }

        if(WeaponChangeState == (int)WeaponChangeType.ToSkill){
            _readyPutDownTimer = 0;
        }else{
            _readyPutDownTimer = 0.2f;
            playerCloseAnimation();
        }

        Phase = SwitchPhase.ReadyPutDown;

        return true;
    }

    /// <summary>
    /// Only ActionController owners get items; others only log an error. The loaded prefab is
    /// instantiated at the origin, its BaseItem is initialised with the owner, and it is stored by
    /// type, replacing any earlier entry, then hidden under the hand point.
    /// </summary>
    public void AddItem(string prefabPath, ItemWeaponType type)
    {
        if(_owner is ActionController)
        {
            UnityEngine.Object baseItem = Resources.Load(prefabPath);
            GameObject itemGo = Instantiate(baseItem, Vector3.zero, Quaternion.identity) as GameObject;
            BaseItem item = itemGo.GetComponent<BaseItem>();
            item.Init(_owner);
            _itemMap[(int)type] = itemGo;
            itemGo.SetActive(false);
            itemGo.transform.SetParent(_handPoint, false);
        }
        else
        {
            Log.E("try to add Item to object not a ActionController");
        }
    }

    /// <summary>
    /// Counts filled slots, so the result is 0, 1 or 2.
    /// </summary>
    public int WeaponCount()
    {
        int count = _weaponMap[0] != null ? 1 : 0;
        count += _weaponMap[1] != null ? 1 : 0;
        return count;
    }

    public bool CanSwitchWeapon()
    {
        return true;
    }
    /// <summary>
    /// -----------------add weapon skills relevant-------------------
    /// </summary>
    public void UseWeaponSkill(ItemWeaponType type,int attribute)
    {
        // Shows the weapon-skill object for the type when present and records it as LastItemType;
        // the three bazooka types then load their Bazooka component and the three lightning types
        // their Beam component with the given attribute.
        if(_weaponSkillsMap[(int)type] != null)
        {
            _weaponSkillsMap[(int)type].SetActive(true);
        }
        LastItemType = type;
        switch(type)
        {
            case ItemWeaponType.FireBazooka:
                Bazooka bazooka = _weaponSkillsMap[(int)type].GetComponent<Bazooka>();
				bazooka.Loading(attribute);
                break;
            case ItemWeaponType.IceBazooka:
                Bazooka bazookaIce = _weaponSkillsMap[(int)type].GetComponent<Bazooka>();
				bazookaIce.Loading(attribute);
                break;
            case ItemWeaponType.LightBazooka:
                Bazooka bazookaLight = _weaponSkillsMap[(int)type].GetComponent<Bazooka>();
				bazookaLight.Loading(attribute);
                break;
            case ItemWeaponType.FireLightning:

                Beam fireLightning = _weaponSkillsMap[(int)type].GetComponent<Beam>();
				fireLightning.Loading(attribute);
                break;
            case ItemWeaponType.IceLightning:
                Beam iceLightning = _weaponSkillsMap[(int)type].GetComponent<Beam>();
				iceLightning.Loading(attribute);
                break;
            case ItemWeaponType.LightLightning:
                Beam lightLightning = _weaponSkillsMap[(int)type].GetComponent<Beam>();
				lightLightning.Loading(attribute);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both outputs come from the weapon-skill object of that type; GetComponent gives null for a
    /// component it lacks.
    /// </summary>
    public void getDrawLightning( ItemWeaponType type , out DrawLightning dl , out LineRenderer lr)
    {
        dl = _weaponSkillsMap[(int)type].GetComponent<DrawLightning>();
        lr = _weaponSkillsMap[(int)type].GetComponent<LineRenderer>();
    }

    public void getDrawLightning( ItemWeaponType type , out DrawLightning dl)
    {
        dl = _weaponSkillsMap[(int)type].GetComponent<DrawLightning>();
    }

    public void HideItemWeapon(ItemWeaponType type)
    {
        if(_itemMap[(int)type] != null)
        {
            _itemMap[(int)type].SetActive(false);
        }
    }

    /// <summary>
    /// Acts on LastItemType, so it hides the object most recently chosen by UseWeaponSkill or
    /// UseWeaponSkills.
    /// </summary>
    public void HideWeaponSkill(){
        if(_weaponSkillsMap[(int)LastItemType] != null)
        {
            _weaponSkillsMap[(int)LastItemType].SetActive(false);
        }
    }

    /// <summary>
    /// Hides whichever side is current: the master gun while the state is ToWeapon, otherwise the
    /// last weapon-skill object.
    /// </summary>
    public void HideWeaponSystem()
    {
        if (weaponChangeState == (int)WeaponChangeType.ToWeapon)
        {
            HideMasterWeapon();
        }
        else
        {
            HideWeaponSkill();
        }
    }

    /// <summary>
    /// Passes straight through to the BaseItem on the item of that type.
    /// </summary>
    public void FireItem(Vector3 position,ItemWeaponType type, int skillId, int damage, float range)
    {
        _itemMap[(int)type].GetComponent<BaseItem>().Fire(position, skillId, damage, range);
    }

    /// <summary>
    /// Reads the Master slot without checking it, so a master weapon must exist.
    /// </summary>
    public void HideMasterWeapon()
    {
        _weaponMap[(int)HandType.Master].gameObject.SetActive(false);
    }

    public void ShowMasterWeapon()
    {
        _weaponMap[(int)HandType.Master].gameObject.SetActive(true);
    }

    public void ShowWeaponSkill()
    {
        if(_weaponSkillsMap[(int)LastItemType] != null)
        {
            _weaponSkillsMap[(int)LastItemType].SetActive(true);
        }
    }

    /// <summary>
    /// Mirror of HideWeaponSystem, showing the current side instead.
    /// </summary>
    public void ShowWeaponSystem()
    {
        if (weaponChangeState == (int)WeaponChangeType.ToWeapon)
        {
            ShowMasterWeapon();
        }
        else
        {
            ShowWeaponSkill();
        }
    }

    /// <summary>
    /// Picks the owner's right or left hold point and moves the master gun only when that point
    /// exists and differs from the current one, so repeated calls do nothing. The new point is kept
    /// in _handPoint, so later EnableMaster and AddItem calls use it too.
    /// </summary>
    public void SwitchHand(bool isRightHand)
    {
        if(MasterWeapon == null)
        {
            return;
        }

        Transform handPoint = null;

        if(isRightHand)
        {
            handPoint = _owner.HoldPoints(WeaponHoldType.Right_Hand);
        }
        else
        {
            handPoint = _owner.HoldPoints(WeaponHoldType.Left_Hand);
        }

        if(handPoint != null && handPoint != _handPoint)
        {
            _handPoint = handPoint;
            _weaponMap[(int)HandType.Master].transform.SetParent(_handPoint, false);
        }
    }

    /// <summary>
    /// True in every phase but None, including while Act waits on the state.
    /// </summary>
    public bool IsSwitchingWeapon()
    {
        return !(Phase == SwitchPhase.None);
    }

    /// <summary>
    /// Sets ammo to _ammoPerCharge scaled and truncated, e.g. 25 with factor 0.5 gives 12.
    /// </summary>
    public void SetWeaponAmmoFactor(float factor)
    {
        for(int i = 0; i < _weaponMap.Length; i++)
        {
            if(_weaponMap[i] != null )
            {
                _weaponMap[i].SetAmmo((int)(_weaponMap[i]._ammoPerCharge * factor));
            }
        }
    }

    /// <summary>
    /// Replaces _skills; entries with skillId 0 are skipped, but _skillIndex is the position in
    /// botSkills, not in _skills. For ids 0, 12, 34 the two skills sit at list positions 0 and 1
    /// with _skillIndex 1 and 2.
    /// </summary>
    public void InitBotSkill(List<EquipSkill> botSkills, float skillPower)
    {
        _skills = new List<HSkillRoutine>();
        for(int i = 0; i < botSkills.Count; i++ )
        {
            if(botSkills[i].skillId != 0)
            {
                Ixvovik.SkillBase sb =  Ixvovik.DAO<Ixvovik.SkillBase>.GetById( botSkills[i].skillId);
                Assert.Be(sb != null, "can't find id {0} in SkillBase table", botSkills[i].skillId);
                HSkillRoutine sbHSkill = CreateSkillById(sb, skillPower,0,botSkills[i].skillType);
                _skills.Add(sbHSkill);
                sbHSkill._skillIndex = i;
            }
        }
    }

    /// <summary>
    /// Resets _skills to empty and appends the new routines to WeaponSkills without clearing it
    /// first. The first weapon skill's _type follows its SType. A weapon-skill object must already
    /// be added, since its HWeapon gets Type 1. With wd given, wd.props.weapon_id is looked up as a
    /// SkillBase id, whose weaponId gives the WeaponInfo, and the HWeapon goes straight into the
    /// Second slot, not through AddWeapon.
    /// </summary>
    public void InitWeaponSkill(List<Ixvovik.SkillBase> weaponSkills, WeaponData wd, int skillPower, float minusSkillCDFactor = 0f)
    {
        _skills = new List<HSkillRoutine>();
        for(int i = 0 ; i < weaponSkills.Count ; i ++){
            HSkillRoutine sbHSkill = CreateSkillById(weaponSkills[i],skillPower,minusSkillCDFactor);
            WeaponSkills.Add(sbHSkill);
            sbHSkill._skillIndex = i;
        }
        if(WeaponSkills.Count == 0){
            return;
        }
        if(WeaponSkills[0].SType == SkillType.RPG){
            WeaponSkills[0]._type = WeaponType.Rocket;
        }else if(WeaponSkills[0].SType == SkillType.Lightning){
            WeaponSkills[0]._type = WeaponType.LightingGun;
        }
        int index = getCurrentWeaponSkillIndex();
        HWeapon w = _weaponSkillsMap[index].GetComponent<HWeapon>();
        w.Type = 1;
        if( wd != null){
            Ixvovik.SkillBase skillb = Ixvovik.DAO<Ixvovik.SkillBase>.GetById( wd.props.weapon_id);
            Ixvovik.WeaponInfo wi = Ixvovik.DAO<Ixvovik.WeaponInfo>.GetById(skillb.weaponId);
            w.Init(_owner, this);
            w.InitWeaponData(wi, 0 , wd);
            _weaponMap[(int)HandType.Second] = w;
        }
    }


    /// <summary>
    /// Like AddItem, but the instance keeps the prefab's own rotation, the BaseItem is optional,
    /// and the object stays active, parented to the back point until a switch moves it to the hand.
    /// </summary>
    public void AddWeaponSkills(string prefabPath, ItemWeaponType type,AIAgent agent)
    {
        if(_owner is ActionController)
        {
            UnityEngine.Object baseItem = Resources.Load(prefabPath);
            GameObject tempItem = baseItem as GameObject;
            GameObject itemGo = Instantiate(baseItem, Vector3.zero, tempItem.transform.rotation) as GameObject;

            BaseItem item = itemGo.GetComponent<BaseItem>();
            if(item != null){
                item.Init(_owner);     
            }

            _weaponSkillsMap[(int)type] = itemGo;
            itemGo.SetActive(true);

            itemGo.transform.SetParent(_backPoint,false);

        }
        else
        {
            Ixvovik.Log.E("try to add Item to object not a ActionController");
        }
    }

    public void FireWeaponSkill(Vector3 position,ItemWeaponType type, int skillId, int damage, float range)
    {
        _weaponSkillsMap[(int)type].GetComponent<BaseItem>().Fire(position, skillId, damage, range);
    }

    /// <summary>
    /// Both outputs are set to defaults first, then the item's BaseItem fills them, using the agent
    /// argument and the optional target.
    /// </summary>
    public void FireWeaponSkill(out RaycastHit hit, out bool ishit, ItemWeaponType type ,AIAgent _owner, Vector3 target = default(Vector3))
    {
        hit = new RaycastHit();
        ishit = false;
        _weaponSkillsMap[(int)type].GetComponent<BaseItem>().Fire(out hit,out ishit, _owner , target , type);
    }

    /// <summary>
    /// Takes an ItemWeaponType cast to int and passes the same int on to stopFire.
    /// </summary>
    public void StopWeaponSkill(int type)
    {        
        _weaponSkillsMap[type].GetComponent<BaseItem>().stopFire(type);
    }

    /// <summary>
    /// Replaces _skills, so each _skillIndex equals its list position.
    /// </summary>
    public void InitPlayerSkill(List<Ixvovik.SkillBase> playerSkills, int skillPower,float minusSkillCDFactor = 0f)
    {
        _skills = new List<HSkillRoutine>();
        for(int i = 0 ; i < playerSkills.Count ; i ++){
            HSkillRoutine sbHSkill = CreateSkillById(playerSkills[i],skillPower,minusSkillCDFactor);
            _skills.Add(sbHSkill);
            sbHSkill._skillIndex = i;
        }
    }

    /// <summary>
    /// Appends, and sets _skillIndex to the new last position.
    /// </summary>
    public void AddPlayerSkill(Ixvovik.SkillBase sb, int skillPower,float minusSkillCDFactor = 0f)
    {
        HSkillRoutine sbHSkill = CreateSkillById(sb,skillPower,minusSkillCDFactor);
        _skills.Add(sbHSkill);
        sbHSkill._skillIndex = _skills.Count-1;
    }

    public void AddTutorialSkill(Ixvovik.SkillBase sb, int skillPower,float minusSkillCDFactor = 0f)
    {
        HSkillRoutine sbHSkill = CreateSkillById(sb,skillPower,minusSkillCDFactor);
        tutorial_skills.Add(sbHSkill);
    }



    /// <summary>
    /// Spawns "Prefabs/Skill/" plus szPrefab from the Unit pool under this manager, initialises it
    /// with the owner's AI agent, then scales the cooldown by 1 minus the factor: 10 s with 0.2
    /// gives 8 s. Returns null when the spawn gives nothing.
    /// </summary>
    public HSkillRoutine CreateSkillById(Ixvovik.SkillBase sb, float skillPower,float minusSkillCDFactor = 0f, int type = 0)
    {
        GameObject skill = PoolUtils.Spawn(string.Format("Prefabs/Skill/{0}", sb.szPrefab), EPoolType.Unit);
        if (skill != null)
        {
            skill.transform.SetParent(this.transform, false);
            HSkillRoutine skillRoutine = skill.GetComponent<HSkillRoutine>();
            skillRoutine.InitWithData(_owner.AIAgent, sb, skillPower,type);
            skillRoutine._cdTime = skillRoutine._cdTime*(1 - minusSkillCDFactor);
            return skillRoutine;
        }

        return null;
    }

    /// <summary>
    /// Bounds-checked on both sides, giving 0 outside; it reads SkillRange, whereas GetSkillRange
    /// reads the _range field and checks no bounds.
    /// </summary>
    public float GetSkillRangeByIndex(int skillIndex)
    {
        if(skillIndex <0 || skillIndex > _skills.Count-1)
        {
            return 0;
        }
        return _skills[skillIndex].SkillRange;
    }

    public float GetSkillRange(int skillIndex)
    {
        if(null == _skills[skillIndex])
        {
            return 0;
        }
        return _skills[skillIndex]._range;
    }

    /// <summary>
    /// Returns 0 for a null entry, but the index itself is not range-checked.
    /// </summary>
    public int GetSkillId(int skillIndex)
    {
        if(null == _skills[skillIndex])
        {
            return 0;
        }
        return _skills[skillIndex]._id;
    }

    /// <summary>
    /// Skips null entries.
    /// </summary>
    public bool HasSkill(int skillId)
    {
        for(int i = 0; i < _skills.Count; i++)
        {
            if(_skills[i] != null && _skills[i]._id == skillId)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsInSkillState()
    {
        for(int i = 0; i < _skills.Count; i++)
        {
            if(_skills[i].IsRunning())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Cancels only running skills and skips null entries.
    /// </summary>
    public void StopAllSkill()
    {
        for (int i = 0; i < _skills.Count; i++)
        {
            if (null != _skills[i] && _skills[i].IsRunning())
            {
                _skills[i].Cancel();
            }
        }
    }

    /// <summary>
    /// Only the upper bound is checked.
    /// </summary>
    public void StopSkillByIndex(int skillIndex)
    {
        if(skillIndex >= _skills.Count)
        {
            return;
        }

        _skills[skillIndex].Cancel();
    }

    /// <summary>
    /// Cancels every skill with that id, not just the first.
    /// </summary>
    public void StopSkillById(int skillId)
    {
        for(int i = 0; i < _skills.Count; i++)
        {
            if(_skills[i]._id == skillId)
            {
                _skills[i].Cancel();
            }
        }
    }

    /// <summary>
    /// Only skills with the fixed id 1106 are handled, each cast to Medkit.
    /// </summary>
    public void ShowMedkitEffect(ActionController target)
    {
        for(int i = 0; i < _skills.Count; i++)
        {
            if(_skills[i]._id == 1106)
            {
                (_skills[i] as Medkit).OnMedicKit(target,true);
            }
        }
    }

    /// <summary>
    /// Casts the first skill with that id with a null target and returns its TotalDuration, or 0
    /// when none matches; UseSkillByIdAndSetTarget passes its target instead.
    /// </summary>
    public float UseSkillById(int skillId, GameObject target)
    {
        for(int i = 0; i < _skills.Count; i++)
        {
            if(_skills[i]._id == skillId)
            {
                _skills[i].Cast((GameObject)null);
                return _skills[i].TotalDuration;
            }
        }

        return 0;
    }

    public float UseSkillByIdAndSetTarget(int skillId, GameObject target)
    {
        for(int i = 0; i < _skills.Count; i++)
        {
            if(_skills[i]._id == skillId)
            {
                _skills[i].Cast(target);
                return _skills[i].TotalDuration;
            }
        }

        return 0;
    }


    public float UseTutorialSkillById(int skillId)
    {
        for(int i = 0; i < tutorial_skills.Count; i++)
        {
            if(tutorial_skills[i]._id == skillId)
            {
                tutorial_skills[i].Cast((GameObject)null);
                return tutorial_skills[i].TotalDuration;
            }
        }

        return 0;
    }

    /// <summary>
    /// Casts toward a position with a step count and returns TotalDuration, or 0 when no id
    /// matches.
    /// </summary>
    public float UseSkillById(int skillId, Vector3 destPos, int step)
    {
        for (int i = 0; i < _skills.Count; i++)
        {
            if (_skills[i]._id == skillId)
            {
                _skills[i].Cast(destPos, step);
                return _skills[i].TotalDuration;
            }
        }

        return 0;
    }

    /// <summary>
    /// Matches on the int _skillType; the first match is cast.
    /// </summary>
    public float UseSkillByType(int skillType, GameObject target)
    {
        for (int i = 0; i < _skills.Count; i++)
        {
            if (_skills[i]._skillType == skillType)
            {
                _skills[i].Cast(target);
                return _skills[i].TotalDuration;
            }
        }

        return 0;
    }

    public void ResetSkill(AIAgent owner)
    {
        for (int i = 0; i < _skills.Count; i++)
        {
            _skills[i]._owner = owner;
        }
    }

    public void ResetSkillParam(int skillIndex,float preDuration,float duration)
    {

        _skills[skillIndex]._prepareDuration = preDuration;
        _skills[skillIndex]._duration = duration;

    }

    /// <summary>
    /// Only the first skill of that type is changed.
    /// </summary>
    public void ResetSkillParam(int skillType,float preDuration)
    {
        for(int i = 0 ; i < _skills.Count ; i++)
        {
            if(_skills[i]._skillType == skillType)
            {
                _skills[i]._prepareDuration = preDuration;
                break;
            }
        }
    }

    /// <summary>
    /// Casts at the target's position rather than at the object; only the upper bound of the index
    /// is checked.
    /// </summary>
    public float UseSkillByIndex(int skillIndex, GameObject target)
    {
        if (skillIndex < _skills.Count)
        {
            _skills[skillIndex].Cast(target.transform.position);
            return _skills[skillIndex].TotalDuration;
        }

        return 0;
    }

    public void ClearAllSkillCD()
    {
        for (int i = 0; i < _skills.Count; i++)
        {
            _skills[i].ClearCD();
        }
    }

    /// <summary>
    /// Returns false as soon as any skill reports IsCanToggleCrouch as true, and true when none
    /// does or the list is empty.
    /// </summary>
    public bool isSkillCanToggleCrounch(){
        for (int i = 0; i < _skills.Count; i++)
        {
            if (_skills[i].IsCanToggleCrouch())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The first skill of that type decides; with none, the answer is false.
    /// </summary>
    public bool CanUseSkillByType(SkillType skillType)
    {
        for(int i = 0; i < _skills.Count; i++)
        {
            if(_skills[i].SType == skillType)
            {
                return _skills[i].CanUse();
            }
        }

        return false;
    }

    /// <summary>
    /// A dead owner always gets false.
    /// </summary>
    public bool CanUseSkillById(int skillId)
    {
        if (_owner.IsAlived)
        {
            for (int i = 0; i < _skills.Count; i++)
            {
                if (_skills[i]._id == skillId)
                {
                    return _skills[i].CanUse();
                }
            }
        }

        return false;
    }

    public bool CanUseSkillByIndex(int skillIndex)
    {
        if(skillIndex >= _skills.Count)
        {
            return false;
        }

        return _skills[skillIndex].CanUse();
    }

    /// <summary>
    /// Re-sends the first running skill through UseSkillById, which casts the first skill with that
    /// id.
    /// </summary>
    public void UseOnReadySkill()
    {
        for (int i = 0; i < _skills.Count; i++)
        {
            if (_skills[i].IsRunning())
            {
                UseSkillById(_skills[i]._id, null);
                break;
            }
               
        }
    }

    public void UseOnReadyWeaponSkill()
    {
        for (int i = 0; i < weaponSkills.Count; i++)
        {
            if (weaponSkills[i].IsRunning())
            {
                UseWeaponSkillById(weaponSkills[i]._id, null);
                break;
            }
               
        }
    }

    /// <summary>
    /// The loop keeps the last skill with a matching id. With a target, the aim point is the
    /// target's position raised to a random height between spine and head, e.g. spine 1.1 and head
    /// 1.6 give a y in that range; a target that is not an ActionController or has no head returns
    /// 0 without casting.
    /// </summary>
    public float UseWeaponSkillById(int skillId, Pawn target)
    {
        HSkillRoutine skill = null;
        for(int i = 0; i < weaponSkills.Count; ++i)
        {
            if(weaponSkills[i]._id == skillId)
            {
                skill = weaponSkills[i];
            }
        }
        if(target != null){
            Vector3 centerPos = target.gameObject.transform.position;
            ActionController actionController = target as ActionController;
            if (actionController == null || actionController._head == null)
            {
                return 0;
            }

            float headHeight = actionController._head.position.y;
			float maxDamagePartHeight = 0.2f;     
            maxDamagePartHeight = actionController._spine.position.y;    
            float testHeight = UnityEngine.Random.Range (maxDamagePartHeight, headHeight);
            centerPos.y = testHeight;
            skill.DestPosition = centerPos;        
        }

        // Lightning skills show and load the beam, play the launch sound for the attribute, and
        // move the routine straight to CAST; other skills go through Cast.
        if (isLightningGun( skill.skillWeaponType)) {
			UseWeaponSkill(skill.skillWeaponType,skill._skillAtrribute);
			_owner._aiAgent._sndEffect.PlayLaunchElectric(skill._skillAtrribute);
			skill.SetNextState(HSkillRoutine.State.CAST);
			return skill.TotalDuration;
		} else {
			skill.Cast((GameObject)null);
			return skill.TotalDuration;
		} 
    }

    public bool isLightningGun(ItemWeaponType type){
        if(type == ItemWeaponType.FireLightning || type == ItemWeaponType.IceLightning || type == ItemWeaponType.LightLightning)
        {
            return true;
        }
        return false;
    }

    public bool CanUseWeaponSkillById(int skillId)
    {
        if (_owner.IsAlived)
        {
            for (int i = 0; i < weaponSkills.Count; i++)
            {
                if (weaponSkills[i]._id == skillId)
                {
                    return weaponSkills[i].CanUse();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Works on the first weapon skill for the local player. Grenade, RPG and lightning skills are
    /// refused while the player moves. For lightning, attribute 1, 2 or 3 sets LastItemType so show
    /// and hide calls reach the right beam. A skill already in progress is fired through
    /// UseOnReadyWeaponSkill; otherwise it fires only when the local player's manager says it can
    /// be used.
    /// </summary>
    public void UseWeaponSkills()
    {
        AIPlayerBase ai = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        int skillId = weaponSkills[0]._id;
        SkillType type = weaponSkills[0].SType;
        int skillAttribute = weaponSkills[0]._skillAtrribute;
        if(type == SkillType.Grenade || type == SkillType.RPG || type == SkillType.Lightning){
            if ( ai.IsMoving() ) {//投掷物，闪电，火箭炮技能不能移动时使用
                return; 
            }
        }
        if(type == SkillType.Lightning)
        {
            if(skillAttribute == 1)
            {
                _lastItemType = ItemWeaponType.FireLightning;
            }
            else if(skillAttribute == 2)
            {
                _lastItemType = ItemWeaponType.IceLightning;
            }
            else if(skillAttribute == 3)
            {
                _lastItemType = ItemWeaponType.LightLightning;
            }
        }
        if (ai._onSkill)
        {
            UseOnReadyWeaponSkill();
            
        }
        else if(ai._weaponManager.CanUseWeaponSkillById(skillId))
        {
            UseWeaponSkillById(skillId, null);
        }
    }

    /// <summary>
    /// Same LastItemType mapping as UseWeaponSkills, but with no movement or CanUse check, aiming
    /// at the agent's current target.
    /// </summary>
    public void LansUseWeaponSkills(AIAgent agent)
    {
        int skillId = weaponSkills[0]._id;
        SkillType type = weaponSkills[0].SType;
        int skillAttribute = weaponSkills[0]._skillAtrribute;
        if (type == SkillType.Lightning)
        {
            if (skillAttribute == 1)
            {
                _lastItemType = ItemWeaponType.FireLightning;
            }
            else if (skillAttribute == 2)
            {
                _lastItemType = ItemWeaponType.IceLightning;
            }
            else if (skillAttribute == 3)
            {
                _lastItemType = ItemWeaponType.LightLightning;
            }
        }

        UseWeaponSkillById(skillId, agent._target);
    }

    /// <summary>
    /// Uses the agent's own manager rather than this one; agents that are neither the local player
    /// nor a lansquenet are ignored.
    /// </summary>
    public void useAllSkill(AIAgent agent)
    {
        if (agent.IsLocalPlayer)
        {
            AIPlayerBase ai = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
            ai._weaponManager.UseOnReadySkill();
            ai._weaponManager.UseOnReadyWeaponSkill();
        }
        else if (agent.IsLansquenet)
        {
            LansquenetAgent lagent = agent as LansquenetAgent;
            lagent._weaponManager.UseOnReadySkill();
            lagent._weaponManager.UseOnReadyWeaponSkill();
        }
    }
}
