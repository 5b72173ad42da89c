/*
 * Base MonoBehaviour for actor skills, driven by a state machine that Update advances once per
 * frame. InitWithData copies tuning values from a SkillBase record and computes damage from the
 * owner's group. Awake starts an initial cooldown, which Update ends after _initCDTime. Casting in
 * NONE runs PrepareCast, which checks cooldown and, for RPG, energy before entering PREPARE. After
 * _prepareDuration, Update moves to CAST and calls DoCast, which starts the cooldown, reports the
 * use to the UI, tasks and network senders, and moves to POST or DONE; OnFinish and OnCancel then
 * return the state to NONE.
 */
using UnityEngine;
using Ixvovik;

//玩家技能的基类
public abstract class HSkillRoutine : MonoBehaviour
{
	[Header("*数值配置部分(走配置表)")]
	public int _id;
	public int _itemResId;
	public int _multiAttack;
	public int _skillType;
	public int _skillAtrribute;
	public int _skillIndex;
	[Header("*数值配置部分( 在此配置)")]
	public PreActionType _preAction;
	public bool _checkSkillRange;


    public int _damage = 60;
    public float _range = 40.0f;
    public float _damageRange = 1.0f;

    public enum PreActionType
    {
        NONE,
        CROUCH,
        STAND_UP,
    }

	/// <summary>
	/// These durations are in seconds and are compared against Time.time differences in Update.
	/// </summary>
	public float _prepareDuration = 1.0f;
	public float _initCDTime = 1.0f;
    public float _cdTime = 1.0f;
	public float _duration = 1.0f;

	//for cast
    protected float _lastCastTime;
    /// <summary>
    /// True from Awake until _initCDTime has elapsed; while it is set, the regular cooldown check
    /// is skipped.
    /// </summary>
    protected bool _inFirstCD;
    protected float _firstInitTime;
    
    

    //for Behavior Tree
    protected State _state;
    protected float _startPrepareTime;

    /// <summary>
    /// Set by Awake, DoCast and SetInPreCooldown, and cleared only by Update's NONE state or
    /// ClearCD; CanUse returns its inverse.
    /// </summary>
    public bool _inCD;
    protected GameObject _skillTarget;
    public SkillBase _skillBaseData;
	
	[Header("*根据武器类型切换准星")]
	public WeaponType _type = WeaponType.Rocket; //与武器类型配合
	[Header("*判断具体是哪种副武器,程序中指定")]
	public PVEWeaponManager.ItemWeaponType skillWeaponType = PVEWeaponManager.ItemWeaponType.None; //与武器类型配合


    Vector3 destPosition = Vector3.zero;

    /// <summary>
    /// 技能持续时间，包括技能预读和生效
    /// </summary>
    public float TotalDuration
    {
        // For example, a 1 s prepare plus a 1 s duration gives 2 s.
        get { return _prepareDuration + _duration; }
    }
    public float SkillRange {
        get { return _range;}
    }
    public virtual SkillType SType
    {
        get { return SkillType.NONE; }
    }

    /// <summary>
    /// Assigned in InitWithData and cleared in OnDestroy. Most methods dereference it, so
    /// InitWithData must run before any cast or state update.
    /// </summary>
    public AIAgent _owner{ get; set; }

    public bool InCD
    {
        get { return _inCD; }
    }

	public enum State
    {
        NONE,
        PREPARE,
        CAST,
        POST,
        CANCEL,
        DONE
    }

    protected HSkillRoutine()
    {
    }
	
	//发射射线，检测准星的点击目标并返回点击的点。有可能检测到敌人，场景，或者飞天空气墙
	public static Vector3 GetPlayerAimPostion()
	{
		Camera camera = PVECameraController.Instance.Core;
		Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
		Vector3 rayOrigin = ray.origin;
		Vector3 rayDir = ray.direction;

		RaycastHit hit;
		// The ray starts 0.1 units along its direction and tests up to 200 units against every
		// layer (mask -1).
		if (Physics.Raycast(rayOrigin + rayDir * 0.1f, rayDir, out hit, 200, -1))
		{
			return hit.point;
		}
		else  //未点中任何物体，发射距离为50
		{
			// With no hit, the point 50 units along the ray is used.
			return rayOrigin + rayDir * 50.0f;
		}
	}

    public virtual void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        _owner = owner;
        _skillBaseData = skillBase;
        _state = State.NONE;
        // CalcSkillDamage reads _owner, so _owner must be assigned before this line.
        _damage = CalcSkillDamage(skillBase, skillPower);
        _id = skillBase.id;
		_initCDTime = skillBase.fInitCoolDown;
        _cdTime = skillBase.fCoolDown;
        _itemResId = skillBase.iItemResId;
		_duration = skillBase.fDuration;
        _range = skillBase.fSkillRange;
        _damageRange = skillBase.fSkillDamageRange;
        _skillType = sType;
        _skillAtrribute = skillBase.skill_attribute;
        _multiAttack = skillBase.multiAttack;
    }

    private int CalcSkillDamage(SkillBase skillBase, float skillPower)
    {
        // skillPower only counts for enemies. For example, a player with base 50 and factor 20
        // always gets 70, whatever power is passed in.
        if (_owner._groupId != GROUP_ID.Enemy)
        {
            skillPower = 1.0f;
        }

        if (_owner._groupId == GROUP_ID.LocalPlayer)
        {
            return (int)(skillBase.iPlayerBaseDamage + skillBase.fPlayerSkillFactor * skillPower);
        }
        else if (_owner._groupId == GROUP_ID.Enemy)
        {
            return (int)(skillBase.iEnemyBaseDamage + skillBase.fEnemySkillFactor * skillPower);
        }
        else if (_owner._groupId == GROUP_ID.Lansquenet)
        {
            return (int)(skillBase.iLansquenetBaseDamage + skillBase.fLansquenetSkillFactor * skillPower);
        }
        else if (_owner._groupId == GROUP_ID.OfflinePlayer)
        {
            return (int)(skillBase.iPlayerBaseDamage + skillBase.fPlayerSkillFactor * skillPower);
        }
        else if (_owner._groupId == GROUP_ID.OfflineTeamPlayer)
        {
            return (int)(skillBase.iPlayerBaseDamage + skillBase.fPlayerSkillFactor * skillPower);
        }

        // Groups not matched above get a flat 100 damage.
        return 100;
    }

	public virtual void OnDestroy()
	{
		_owner = null;
	}

	public virtual void Awake()
    {
        _firstInitTime = Time.time;
        _inFirstCD = true;
        // Every skill starts in cooldown. Update clears it once _initCDTime has passed since this
        // Awake time.
        _inCD = true;
        
    }

    protected virtual void OnEnterPrepare()
    {
        // In PVP, local and offline players send step 0 with the aim point on entering prepare,
        // and DoCast sends step 1, matching the step values that Cast(Vector3, int) handles.
        if (GlobalMiscData.Instance.isPVPGame()) {
            if (_owner.IsLocalPlayer || _owner.IsOfflinePlayer) {
                RaycastHit hit;
                bool isHit;
                _owner.AcOwner.ActionSender.SendUseSkill(_id, 0,  GetSkillPoint(out hit, out isHit),-1);
            }
        }
    }
    protected virtual void OnPrepare()
    {
        
    }
    protected virtual void OnPost()
    {
        
    }
    protected virtual void OnFinish()
    {
        _owner._onSkill = false;
        SetNextState(State.NONE);

        // After a bazooka item use, OnFinish sets WeaponChangeState to 1 and switches weapons
        // back. Player owners also restore the master weapon crosshair, and mercenaries only
        // switch.
        if (_owner._weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.FireBazooka ||
            _owner._weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.IceBazooka ||
            _owner._weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.LightBazooka)
        {
            _owner._weaponManager.WeaponChangeState = 1;

            if (_owner is AIPlayerBase)
            {
                AIPlayerBase player = _owner as AIPlayerBase;

                PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(player._weaponManager.MasterWeapon, true);
                PVEUIManager.Instance.crosshairMng.ShowUseItemCrosshair(CrosshairType.OtherAim);
                PVEUIManager.Instance.crosshairMng.defaultCrosshair.gameObject.SetActive(false);
                player.SwichWeapon();
            }
            else if (_owner is LansquenetAgent)
            {
                LansquenetAgent lansqenet = (_owner as LansquenetAgent);
                lansqenet.SwichWeapon();
            }
        }
    }

    protected virtual void OnCancel()
    {
        _owner._onSkill = false;
        SetNextState(State.NONE);
    }

	public void SetNextState(State state)
    {
        // OnEnterPrepare runs before _state changes, so inside that hook the state still holds its
        // previous value.
        if (state == State.PREPARE)
        {
            OnEnterPrepare();
        }
        _state = state;
    }

    protected virtual void DoCast()
    {
        //event
        EventDispatcher.SendEvent("SkillDoCast",new object[] {_id});
        // Recording the cast time here is what Update's cooldown check, POST timing and
        // GetCoolDownRestTime measure from.
        _lastCastTime = Time.time;
        _inCD = true;

        if (_owner.IsLocalPlayer)
        {
            (_owner as AIPlayerBase).ShowCoolDown(_id, _cdTime);
            (_owner as AIPlayerBase).HideUseLimit();
            (_owner as AIPlayerBase).OnSkillUsed(_id);
            PVEGameManager.Instance.DataManager.OnUseSkill();

            if (_owner.IsLocalPlayer)
            {
                TaskEventSkillData eventData = new TaskEventSkillData(); 

                eventData.skillType = SType;
                eventData.victim = ActorManager.Instance.LocalPlayer; 
                TaskManager.Instance.OnUseSkill(eventData);

                if (GlobalMiscData.Instance.isPVPGame()) {
                    RaycastHit hit;
                    bool isHit;
    
                    _owner.AcOwner.ActionSender.SendUseSkill(_id,1, GetSkillPoint(out hit ,out isHit), -1);
                    // Different daily task events are raised for PVP and for other modes.
                    EventDispatcher.SendEvent("refreshTask", new object[] { new SystemTaskEvent(TaskMode.Daily, 31, null, null, null) });
                } else {
                    EventDispatcher.SendEvent("refreshTask", new object[] { new SystemTaskEvent(TaskMode.Daily, 35, null, null, null) });
                }
            }
        }
        else if (_owner.IsOfflinePlayer)
        {
            TaskEventSkillData eventData = new TaskEventSkillData();

            eventData.skillType = SType;
            eventData.victim = ActorManager.Instance.LocalPlayer;
            TaskManager.Instance.OnUseSkill(eventData);

            RaycastHit hit;
            bool isHit;
            _owner.AcOwner.ActionSender.SendUseSkill(_id, 1, GetSkillPoint(out hit, out isHit), -1);
        }

        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
        {
            // -1 is sent when there is no target or the target has no Pawn component.
            int unitId = -1;
            if (_skillTarget!=null)
            {
                Pawn pawn = _skillTarget.GetComponent<Pawn>();
                if (pawn != null)
                {
                    unitId = pawn.ConfigData.unitId;
                }
            }
            RaycastHit hit;
            bool isHit;
            _owner.AcOwner.gveActionSender.SendPlayerUseSkill(_id, unitId, GetSkillPoint(out hit ,out isHit));
        }

        if (_owner is AIPlayerBase || _owner is LansquenetAgent)
        {
            // For Lightning skills owned by players or mercenaries, _state is left unchanged here,
            // so the POST or DONE transition below does not happen.
            if (SType == SkillType.Lightning)
            {
                //闪电或者火神技能发后不定时状态
                return;
            }
        }

		// A zero duration skips POST and goes straight to DONE.
		if(_duration == 0)
		{
			SetNextState(State.DONE);
		}
		else
		{
			SetNextState(State.POST);
		}
    }

    protected virtual void PrepareCast()
	{
        // Client-player owners pass this gate even when in cooldown.
        if (_inCD && !_owner.IsClientPlayer)
        {
            SetNextState(State.NONE);
            return;
        }

        if (SType == SkillType.RPG) {
            if (checkEnergy(SType, _skillAtrribute)) {
                // An RPG cast costs 10000 sp and adds the same amount to ConsumeSp; for example,
                // 12000 sp drops to 2000, and any negative result is clamped to 0.
                _owner.AcOwner.ConfigData.sp -= 10000;
                _owner.AcOwner.ConfigData.ConsumeSp += 10000;
                if (_owner.AcOwner.ConfigData.sp < 0) {
                    _owner.AcOwner.ConfigData.sp = 0;
                }
                if (_owner.IsLocalPlayer)
                {
                    PVEUIManager.Instance.OnPlayerSpChange((int)_owner.AcOwner.ConfigData.sp);
                }
            } else {
                // If energy is short, the method returns without changing state, so the skill
                // stays in NONE.
                return;
            }
        }

        _owner._onSkill = true;
        _startPrepareTime = Time.time;
        SetNextState(State.PREPARE);
    }

    /// <summary>
    /// Lightning needs at least 200 sp and RPG at least 10000; other types always pass. On failure
    /// it shows a warning for player owners, switches to the weapon for sType and skillAttribute,
    /// and updates the crosshair.
    /// </summary>
    public bool checkEnergy(SkillType sType, int skillAttribute) {
        bool result = true;
        if (sType == SkillType.Lightning && _owner.AcOwner.ConfigData.sp < 200) {
            result = false;
        }

        if (sType == SkillType.RPG && _owner.AcOwner.ConfigData.sp < 10000) {
            result = false;
        }
        
        if (result == false) {
            //lacking energy
            if (_owner is AIPlayerBase) {
                PVEUIManager.Instance.indicator.EnableEnergyWarning();
            }

			_owner._weaponManager.changeWeapon(sType, skillAttribute);
			_owner._weaponManager.WeaponChangeState = 1;

			PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_owner._weaponManager.MasterWeapon, true);
			PVEUIManager.Instance.crosshairMng.ShowUseItemCrosshair(CrosshairType.OtherAim);
            PVEUIManager.Instance.crosshairMng.defaultCrosshair.gameObject.SetActive(false);
        }
        return result;
    }


    public virtual bool IsInSkillRange()
	{
		if(_checkSkillRange && _skillTarget != null)
		{
			// Squared distances avoid a square root; for example, a range of 40 allows squared
			// distances up to 1600.
			return Vector3.SqrMagnitude(_owner.transform.position - _skillTarget.transform.position) <= _range*_range;
		}
        // The method returns true when range checking is off or there is no target.
        return true;
    }

    public Vector3 DestPosition
    {
        get { return destPosition; }
        set { destPosition = value; }
    }

    protected virtual void Update()
    {
        switch (_state)
        {
            case State.NONE:
                if (_inFirstCD && Time.time - _firstInitTime >= _initCDTime)
                {
                    _inFirstCD = false;
                    _inCD = false;
                }
				
				// The break leaves the switch at once when the local player's mercenary manager
				// asks for instant skill switching; otherwise the cooldown ends _cdTime after the
				// last cast.
				if(!_inFirstCD && _inCD)
				{
					ActionController player = ActorManager.Instance.LocalPlayer;
					if (player != null)
					{
						AIPlayerBase user = player._aiAgent as AIPlayerBase;
						if (user != null && user._lansquenetMng.SwitchSkillWeaponTriggerAtOnce)
						{
							_inCD = false;
							break;
						}
					}
					if (Time.time - _lastCastTime >= _cdTime)
					{
						_inCD = false;
					}
				}
				
                break;

            case State.PREPARE:
                if (Time.time - _startPrepareTime >= _prepareDuration)
                {
					
					// Client-player owners advance automatically only in TeamPVE. Elsewhere they
					// stay in PREPARE until a Cast call invokes DoCast.
					if(!_owner.IsClientPlayer)
					{
                        SetNextState(State.CAST);
					}
                    else if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                    {
                        SetNextState(State.CAST);
                    }
					
                }

                // OnPrepare runs on every PREPARE frame, including the frame that moves to CAST.
                OnPrepare();
                break;

            case State.CAST:
                //show effect
                DoCast();
                break;

            case State.POST:
                // POST is timed from _lastCastTime, which DoCast sets, so it lasts _duration
                // seconds after the cast.
                if (Time.time - _lastCastTime >= _duration)
                {
                    SetNextState(State.DONE);
                }
                OnPost();
                break;

            case State.DONE:
                OnFinish();
                break;

            case State.CANCEL:
                OnCancel();
                break;
        }
    }

    /// <summary>
    /// use prepare cast
    /// </summary>
    /// <returns></returns>
    public virtual void Cast(GameObject target = null)
    {
        _skillTarget = target;
        // A second Cast during PREPARE casts immediately and skips the rest of the prepare time.
        // In other states the call only stores the target.
        switch (_state)
        {
            case State.NONE:
                PrepareCast();
                break;

            case State.PREPARE:
                DoCast();
                break;
        }
    }

    public virtual void Cast(Vector3 destPos, int step)
    {
        DestPosition = destPos;
        // Step 0 prepares and step 1 casts directly, without checking the current state.
        if (step == 0)
        {
            PrepareCast();
        }
        else if (step == 1)
        {
            DoCast();
        }
    }

    public virtual void Cast(Vector3 destPos)
    {
        DestPosition = destPos;
        // The cast to GameObject selects the target overload with no target.
        Cast((GameObject)null);
    }

    public virtual void Cast(Transform transform)
    {
        DestPosition = transform.position;
        Cast(transform.gameObject);
    }

    /// <summary>
    /// clear cooldown
    /// </summary>
    public virtual void ClearCD()
    {
        // Besides ending the current cooldown, setting _cdTime to 0 removes cooldown from later
        // casts until InitWithData sets it again.
        _lastCastTime = -99;
		_inCD = false;
		_cdTime=0.0f;
    }
    /// <summary>
    /// cancel 
    /// </summary>
    public virtual void Cancel()
    {
        // Update calls OnCancel on the next frame, and OnCancel returns the state to NONE.
        SetNextState(State.CANCEL);
        if (_owner is AIPlayer)
        {
            (_owner as AIPlayer).HideUseLimit();
        }
    }

    /// <summary>
    /// can use now
    /// </summary>
    /// <returns></returns>
    public virtual bool CanUse()
    {
        return !_inCD;
    }

    /// <summary>
    /// get cd time
    /// </summary>
    /// <returns></returns>
    public float GetCoolDownTime()
    {
        return _cdTime;
    }

    /// <summary>
    /// get cd rest time
    /// </summary>
    /// <returns></returns>
    public virtual float GetCoolDownRestTime()
    {
        if (Time.time < _lastCastTime + _cdTime)
        {
            // For example, with _cdTime 10, a cast at 100 and Time.time 104, the result is 6.
            return _cdTime - (Time.time - _lastCastTime); 
        }

        return 0.0f;
    }

    /// <summary>
    /// skill is in progress
    /// </summary>
    /// <returns></returns>
    public virtual bool IsRunning()
    {
        return _state != State.NONE;
    }

    /// <summary>
    /// force to be in cooldown
    /// </summary>
    public virtual void SetInCooldown()
    {
        // Only the cast time is moved; _inCD is not set here.
        _lastCastTime = Time.time;
    }

    /// <summary>
    /// 技能加辅助技能，预读时间为prtCDtime，无法在UI上显示
    /// </summary>
    public virtual void SetInPreCooldown(float preCDTime)
    {
        _lastCastTime = Time.time;
        // Moving the cast time back leaves preCDTime of cooldown. For example, with _cdTime 10,
        // preCDTime 3 and Time.time 50, _lastCastTime becomes 43, and 3 s remain.
        _lastCastTime = _lastCastTime - _cdTime + preCDTime; //非常抱歉的修改 让火神技能进入预读状态的客户端提前单位预读时间
        _inCD = true;
    }

	public virtual bool IsCanToggleCrouch()
	{
		return true;
	}

    public virtual Vector3 GetSkillPoint(out RaycastHit hit, out bool isHit)
    {
        Vector3 point;
        LayerMask lm = 0;
        // The raycast layer mask differs between PVP and other modes.
        if (PvpManager.IsPvPMode)
        {
            lm = 1792;
        }
        else
        {
            lm = 17920;
        }
        Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Ray ray = PVECameraController.Instance.Core.ScreenPointToRay(pos);
        if (Physics.Raycast(ray, out hit, 100f, lm.value))
        {
            isHit = true;
            point = hit.point;
        }
        else
        {
            isHit = false;
            Vector3 tempPos = PVECameraController.Instance.Core.ScreenToWorldPoint(pos);
            // With no hit within 100 units, the point is 50 units along the ray from the
            // screen-center world point.
            point = tempPos + ray.direction.normalized * 50;
        }
        return point;
    }

    /// <summary>
    /// 通过技能类型和技能属性查询子武器类型
    /// </summary>
    /// <returns></returns>
    public PVEWeaponManager.ItemWeaponType getWeaponTypeBySkillTypeAndAttribute(SkillType sType, int skillAttribute)
    {
        // 1 火
        // 2 冰
        // 3 光

        if (sType == SkillType.RPG)
        {
            if (skillAttribute == 1)
            {
                return PVEWeaponManager.ItemWeaponType.FireBazooka;
            }
            else if (skillAttribute == 2)
            {
                return PVEWeaponManager.ItemWeaponType.IceBazooka;
            }
            else if (skillAttribute == 3)
            {
                return PVEWeaponManager.ItemWeaponType.LightBazooka;
            }
        }
        else if (sType == SkillType.Lightning)
        {
            if (skillAttribute == 1)
            {
                return PVEWeaponManager.ItemWeaponType.FireLightning;
            }
            else if (skillAttribute == 2)
            {
                return PVEWeaponManager.ItemWeaponType.IceLightning;
            }
            else if (skillAttribute == 3)
            {
                return PVEWeaponManager.ItemWeaponType.LightLightning;
            }
        }

        // Any other type, or any attribute other than 1 to 3, maps to None.
        return PVEWeaponManager.ItemWeaponType.None;
    }
}
