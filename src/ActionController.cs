/*
 * A Unity pawn that finds the agent components on its GameObject, binds them to itself, and passes
 * hits, HP and break-gauge changes, network messages and skill pickups on to its AI agent and UI.
 * Awake runs InitAgent, then InitAttribute, then InitBodyPart. InitAgent fills a type-keyed agent
 * cache, and GetAgent extends that cache on demand. RegisterNetID subscribes OnMessage under the
 * net id and OnDestroy removes that subscription. Skill items sit in skillItemMap keyed by skill
 * id; LoadData refills it from ConfigData.skills and PickedUpSkill adds to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ixvovik;

public class ActionController : Pawn
{
    public GameObject beHit;
    public MoveAgent _moveAgent { get; set; }
    public float _moveSpeed = 5f;
    public AniAgent _aniAgent { get; set; }
    public MMEffectAgent EffectAgent
    {
        get { return _effectAgent; }
    }
    protected AbstractActionSender _gveActionSender;
    protected GVEActionReceiver _gveActionReceiver;
    public RagdollAgent _ragdollAgent { get; set; }
    public HAttribute _speed;

    public Transform _spine;
    private float _spineAngle;
    public float _spineAngleMin = -20;
    public float _spineAngleMax = 20;

    public float LastKillTime = 0f;

    public Transform _hand;
    public Transform _leftHand;

    public Transform _head;
    public Transform _back;
    public Transform skillPoint;

    protected MMEffectAgent _effectAgent;

    /// <summary>
    /// InitAgent stores each agent under its concrete type. GetAgent later adds entries under
    /// requested base types, so one agent can sit under several keys.
    /// </summary>
    private Dictionary<Type, HLAgent> _agentDic = new Dictionary<Type, HLAgent>();

    private bool _isSpawned = false;
    public bool IsSpawned
    {
        get { return _isSpawned; }
    }

    public Transform Chest
    {
        get { return _spine; }
    }

    private ActionSender _actionSender = new ActionSender();
    public override ActionSender ActionSender
    {
        get { return _actionSender; }
    }

    public override AIAgent AIAgent
    {
        get
        {
            return _aiAgent;
        }
    }

    public bool UpdateSpine { get; set; }

    public ActionController TargetAC
    {
        get
        {
            if (_aiAgent.Target != null && _aiAgent.Target is ActionController)
            {
                return _aiAgent.Target as ActionController;
            }
            return null;
        }
    }

    public AbstractActionSender gveActionSender
    {
        get { return _gveActionSender; }
    }

    public GVEActionReceiver gveActionReceiver
    {
        get { return _gveActionReceiver; }
    }

    public Dictionary<int, EquipSkill> SkillMap
    {
        get { return skillItemMap; }
    }

    /// <summary>
    /// Lookup runs in three steps: the exact type key; then any cached agent assignable to T, which
    /// is also stored under T; then, for Component types, a search of this object and its children.
    /// For example, a subclass cached under its own type is found by scanning on the first GetAgent
    /// of its base type, and by the direct key on later calls. Returns null if nothing matches.
    /// </summary>
    private T GetAgent<T>() where T : class, HLAgent
    {
        if (_agentDic.ContainsKey(typeof(T)))
        {
            return (T)_agentDic[typeof(T)];
        }

        foreach (KeyValuePair<Type, HLAgent> kv in _agentDic)
        {
            if (kv.Value is T)
            {
                _agentDic.Add(typeof(T), kv.Value);
                return (T)kv.Value;
            }
        }

        if (typeof(T).IsSubclassOf(typeof(Component)))
        {
            UnityEngine.Object o = this.GetComponentInChildren(typeof(T));
            if (o != null)
            {
                _agentDic.Add(typeof(T), o as T);
                return (T)(o as T);
            }
        }

        return null;
    }

    /// <summary>
    /// InitBodyPart runs last and replaces the collider array that InitAgent filled from this
    /// object with the colliders of the child hit triggers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        InitAgent();
        InitAttribute();
        InitBodyPart();
    }

    /// <summary>
    /// Applies only to the local player with configured skills. During a challenge, the challenge
    /// item list replaces the configured skills before the map is rebuilt. In a challenge game the
    /// list is written back, so both places refer to the same list.
    /// </summary>
    protected override void LoadData()
    {
        base.LoadData();
        this.skillItemMap.Clear();
        if (ConfigData.skills != null && this._aiAgent.IsLocalPlayer)
        {
            if (ChallengeManager.Instance.IsOnChallenge)
            {
                ConfigData.skills = ChallengeManager.Instance.items;
            }
            this.ReEquipSkill(ConfigData.skills);

            if (GlobalMiscData.Instance.isChallengeGame())
            {
                ChallengeManager.Instance.items = ConfigData.skills;
            }
        }
    }

    /// <summary>
    /// Dictionary.Add throws if the list holds the same skillId twice.
    /// </summary>
    void ReEquipSkill(List<EquipSkill> ess)
    {
        this.skillItemMap.Clear();
        for (int i = 0; i < ess.Count; ++i)
        {
            this.skillItemMap.Add(ess[i].skillId, ess[i]);
        }
    }

    public override void InitWithData(ActorData data)
    {
        base.InitWithData(data);
        // Runs after the base initialisation so the AI agent gets the animation agent found in
        // InitAgent.
        this._aiAgent.AniAgent = this._aniAgent;
    }

    private void InitBodyPart()
    {
        // Each child hit trigger gets this pawn as its owner and contributes its own Collider to
        // the array; the assert reports a trigger that has no collider.
        HitTriggerAgent[] ht = GetComponentsInChildren<HitTriggerAgent>();
        _colliders = new Collider[ht.Length];
        for (int i = 0; i < _colliders.Length; i++)
        {
            ht[i].SetOwnerPawn(this);
            _colliders[i] = ht[i].GetComponent<Collider>();
            Assert.Be(_colliders[i] != null, "some bone declar HitTrggerAgent but not have Collider");
        }
    }

    private void InitAgent()
    {
        // Only HLAgent components on this object itself go into the cache; children are reached
        // later through GetAgent.
        HObject[] hs = GetComponents<HObject>();
        for (int i = 0; i < hs.Length; i++)
        {
            if (hs[i] is HLAgent)
            {
                _agentDic.Add(hs[i].GetType(), (HLAgent)hs[i]);
            }
        }

        _colliders = GetComponents<Collider>();

        _moveAgent = GetAgent<MoveAgent>();
        _aiAgent = GetAgent<AIAgent>();
        _aniAgent = GetAgent<AniAgent>();
        _effectAgent = GetAgent<MMEffectAgent>();

        // An AIAgent must be found here, because Init is called on it without a null check.
        _aiAgent.Init(this);
        if (_aniAgent != null)
        {
            _aniAgent.Init(this);
        }

        _uiAgent = GetComponent<UIAgent>();
        // The UI agent is set up only when a PVE UI manager exists, since its canvas comes from
        // that manager.
        if (null != _uiAgent && PVEUIManager.Instance != null)
        {
            _uiAgent.CanvasTransfrom = PVEUIManager.Instance.GetComponent<RectTransform>();
            _uiAgent.Init(this);
        }

        // The team-PVE sender and receiver are looked up and initialised only in that game mode,
        // and each one only if present.
        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
        {
            _gveActionSender = cachedTr.GetComponent<AbstractActionSender>();
            if (_gveActionSender != null)
            {
                _gveActionSender.Init(this);
            }

            _gveActionReceiver = cachedTr.GetComponent<GVEActionReceiver>();
            if (_gveActionReceiver != null)
            {
                _gveActionReceiver.Init(this);
            }
        }
    }

    private void InitAttribute()
    {
        _hitPoint = new HAttribute();
        _speed = new HAttribute();
        // Speed is bounded by -10000 and 10000, and both remaining arguments are set to
        // _moveSpeed, which is 5 by default.
        _speed.Init(-10000, 10000, _moveSpeed, _moveSpeed);
        _ragdollAgent = GetComponent<RagdollAgent>();
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegNetEvent(NetID, OnMessage);
    }

    public bool OnMessage(NTCommonData ntd)
    {
        // The message is locked while the AI agent handles it, and the method always reports it as
        // handled.
        lock (ntd)
        {
            _aiAgent.OnMessage(ntd);
        }
        return true;
    }

    public override float TakeStrike(Pawn targ, float damage, StrikeType strick = 0)
    {
        // Damage is zeroed unless the strike type matches the configured one, so any other strike
        // type passes 0 to the base.
        if (strick != (StrikeType)ConfigData.strick.sType)
        {
            damage = 0;
        }

        return base.TakeStrike(targ, damage, strick);
    }

    public override void OnHit(Pawn targ, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false)
    {
        StrikeType skillAttr = StrikeType.None;
        float fromStr = 0;

        // When the attacker is a player or a LansquenetAgent with at least one weapon skill, the
        // first skill sets the strike attribute and fromStr. For example, ConsumeSp 200 with
        // factor 3 gives 200/100*3 = 6. ConsumeSp is then reset to 0, so the bonus applies to one
        // hit only.
        AIAgent ai = targ._aiAgent;
        if (ai is AIPlayerBase || ai is LansquenetAgent)
        {
            if (targ._aiAgent._weaponManager.weaponSkills.Count > 0)
            {
                HSkillRoutine hsk = targ._aiAgent._weaponManager.weaponSkills[0];
                skillAttr = (StrikeType)hsk._skillBaseData.skill_attribute;

                fromStr = targ.ConfigData.ConsumeSp / 100 * hsk._skillBaseData.skill_attribute_factor;
                targ.ConfigData.ConsumeSp = 0;
            }
        }

        // Damage is truncated to an int before the AI agent receives it.
        _aiAgent.OnHit(targ, (int)damage, hitPoint, hitDir, type, hitPart, isCrit, skillAttr, fromStr);
    }

    public void OnAniOver()
    {
        _aiAgent.OnAniOver();
    }

    public void OnAmmoOver()
    {
        _aiAgent.ReloadAmmo();
    }

    private Dictionary<int, EquipSkill> skillItemMap = new Dictionary<int, EquipSkill>();
    /// <summary>
    /// A known id only increments the existing item and, for the local player, updates its UI slot.
    /// An unknown id creates a new item, adds it to the map and to ConfigData.skills, syncs the
    /// challenge list, rebuilds the UI item list without checking for the local player, and gives
    /// the weapon manager the skill built from its SkillBase record.
    /// </summary>
    public void PickedUpSkill(int skillId, int count = 1)
    {
        EquipSkill skillItem = null;
        if (skillItemMap.TryGetValue(skillId, out skillItem))
        {
            skillItem.Pick();
            if (_aiAgent.IsLocalPlayer)
            {
                PVEUIManager.Instance.UpdateItems(skillItem, ItemOpType.Pickup);
            }
        }
        else
        {
            skillItem = new EquipSkill(-1, skillId, 0, 1);
            skillItemMap.Add(skillId, skillItem);
            ConfigData.skills.Add(skillItem);

            if (ChallengeManager.Instance.IsOnChallenge)
            {
                ChallengeManager.Instance.items = ConfigData.skills;
            }

            PVEUIManager.Instance.InitItems(ConfigData.skills);

            // 新建一个Skill
            SkillBase entity = DAO<SkillBase>.GetById(skillId);

            this._aiAgent._weaponManager.AddPlayerSkill(entity, ConfigData.propStrength, ConfigData.propCdFactor);
        }
    }

    public void ConsumeSkill(int skillId, int count = 1)
    {
        EquipSkill skillItem = null;
        // Unknown skill ids are ignored.
        if (skillItemMap.TryGetValue(skillId, out skillItem))
        {
            skillItem.Consume();
            if (_aiAgent.IsLocalPlayer)
            {
                PVEUIManager.Instance.UpdateItems(skillItem, ItemOpType.Consume);
            }
        }
    }

    public void AddPvpItems(PvpItemType pit, int itemCount)
    {
        // Only the local player gains items, and each item type maps to a fixed skill id picked up
        // once.
        if (_aiAgent.IsLocalPlayer)
        {
            if (pit == PvpItemType.grenade)
            {
                this.PickedUpSkill(1104, 1);
            }

            if (pit == PvpItemType.rocket)
            {
                this.PickedUpSkill(1105, 1);
            }

            if (pit == PvpItemType.medkit)
            {
                this.PickedUpSkill(1106, 1);
            }
        }
    }

    public override void RegisterNetID(int netID)
    {
        // SelfID is set before the base registration. The dispatcher subscription then uses NetID
        // after the base call.
        _actionSender.SelfID = netID;
        base.RegisterNetID(netID);
        EventDispatcher.RegNetEvent(NetID, OnMessage);
    }

    public int GetPvpItem(PvpItemType pit)
    {
        return 0;
    }

    public override void killSelf()
    {
        base.killSelf();

        // A dead LansquenetAgent is reported to the UI by its instance id, and every renderer
        // under it is hidden instead of the object being removed.
        if (this._aiAgent is LansquenetAgent)
        {
            PVEUIManager.Instance.OnTeamMemBeKill((this._aiAgent as LansquenetAgent).GetInstanceID());
            Renderer[] rens = this.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rens.Length; i++)
            {
                rens[i].enabled = false;
            }
        }
    }

    public override void Spawn()
    {
        // Returns at once if already spawned. Otherwise every HLAgent on this object is
        // initialised again before the AI is activated.
        if (_isSpawned) return;
        base.Spawn();

        HObject[] hs = GetComponents<HObject>();
        for (int i = 0; i < hs.Length; i++)
        {
            if (hs[i] is HLAgent)
            {
                (hs[i] as HLAgent).Init(this);
            }
        }

        _isSpawned = true;
        _aiAgent.ActiveAI(true);
    }

    public void ReBorn()
    {
        _aiAgent.Reborn();
    }

    public void UpAndDown(float direction)
    {
        // Stores the angle only; LateUpdate applies it.
        _spineAngle = direction;
    }

    /// <summary>
    /// In LateUpdate the tilt is layered on top of the pose the animation set this frame. The sign
    /// depends on PvpManager.SelfPos: with angle 10, SelfPos 1000 rotates by +10 around local
    /// forward and SelfPos 999 by -10.
    /// </summary>
    public void LateUpdate()
    {
        if (_spine != null && UpdateSpine)
        {
            if (PvpManager.SelfPos >= 1000)
            {
                _spine.localRotation = _spine.localRotation * Quaternion.AngleAxis(_spineAngle, Vector3.forward);
            }
            else
            {
                _spine.localRotation = _spine.localRotation * Quaternion.AngleAxis(-_spineAngle, Vector3.forward);
            }
        }

        if (PvpManager.IsPvPMode)
        {
            _actionSender.Update(Time.deltaTime);
        }
    }

    public Vector3 GetHeadPostion()
    {
        // Without a head bone the point falls back to one unit above the root.
        if (_head == null)
        {
            return cachedTr.position + Vector3.up;
        }
        return _head.position;
    }

    /// <summary>
    /// Returns null for chest or head when those bones are unassigned; every other part maps to the
    /// root.
    /// </summary>
    public override Transform GetPosByBodyPart(BodyPart part)
    {
        if (part == BodyPart.CHEST)
        {
            return _spine;
        }
        else if (part == BodyPart.HEAD)
        {
            return _head;
        }

        return cachedTr;
    }

    public object[] Send(string msgName, params object[] attach)
    {
        return null;
    }

    public void SetActive(bool ret)
    {
        this.gameObject.SetActive(ret);
    }

    public override Transform HoldPoints(WeaponHoldType type)
    {
        // Every hold type other than Right_Hand resolves to the left hand.
        if (type == WeaponHoldType.Right_Hand)
            return _hand;
        else
            return _leftHand;
    }

    public override float HPChangePercent(float percent)
    {
        // A positive percent removes that share of max HP. For example, max 200 with 0.25 calls
        // HPChange(-50), and the player UI is told of a change of -50.
        float update = _hitPoint.Max * percent;
        float res = this.HPChange(-update);

        if (_aiAgent != null && _aiAgent is AIPlayer)
        {
            PVEUIManager.Instance.OnPlayerHpChange(_hitPoint.Value, ConfigData.hp, -(int)update);
        }

        return res;
    }

    public override float HPChange(float offset)
    {
        float currentHp = base.HPChange(offset);
        if (_aiAgent != null && _uiAgent != null)
        {
            // The bar ratio uses _defaultHitPoint, so 30 HP out of a default of 120 shows as 0.25.
            _uiAgent.UpdateHPProgress(currentHp / _defaultHitPoint);
        }

        if (_aiAgent != null && _aiAgent.IsLocalPlayer)
        {
            EventDispatcher.SendEvent("ShowHP", _hitPoint);
        }

        // Outside PvP, reaching zero HP turns off NavMesh movement.
        if (currentHp <= 0 && _moveAgent && !PvpManager.IsPvPMode)
            _moveAgent.EnableNavMesh(false);

        return currentHp;
    }

    public override float StrickChange(float offset)
    {
        // A zero offset goes straight to the base and skips the UI update.
        if (offset == 0)
            return base.StrickChange(offset);

        float currentStrick = base.StrickChange(offset);

        if (_aiAgent != null && _uiAgent != null)
        {
            float percent = currentStrick / _strickPoint.Max;
            _uiAgent.UpdateBreakProgress(percent);
        }

        return currentStrick;
    }

    public override int GetImmunedDamage(float damage)
    {
        // A stricked pawn takes full damage, truncated; otherwise damage is scaled, so 80 with
        // damagePercent 0.5 becomes 40.
        if (IsStricked)
            return (int)damage;
        else
        {
            return (int)(damage * ConfigData.damagePercent);
        }
    }
}
