/*
 * Holds one spawn wave's Inspector settings together with its run state, and drives that wave for
 * TaskLevel. TaskLevel calls CheckIsActive on the wave at the head of its queue until it
 * activates, then calls UpdateSpawn every frame, which spawns at most one foot unit or one vehicle
 * per call. Each spawned object is tracked by instance ID, so OnUnitDead can tell whether a death
 * belongs to this wave. When every foot item and vehicle has been spawned, Finish resets the
 * cursors, counts a repeat and marks the wave finished, and TaskLevel's end-of-wave callbacks run.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Ixvovik;

/// <summary>
///  出兵PVE配置
/// </summary>
[System.Serializable]
public class SpawnWaveConfig
{
    [Tooltip("是否随机出兵")]
    public bool isRandomSpawn = false;
    [Tooltip("随机出兵配置信息")]
    public RandomGroupItem[] randomGroup;
    public SpawnItem[] spawnItems;
    public VehicleItem[] vehicleSpawns;
    [Tooltip("是否参与检查出兵完成")]
    public bool isCheckFinish = true;
    [Tooltip("场上活的bot数量限制")]
    public int checkMaxAliveBotInScene = 5;
    [Tooltip("生效延迟时间，到达时激活")]
    public float waveDelay = 2;
    [Tooltip("备注名称")]
    public string waveName;
    [Tooltip("波数成长等级")]
    public int incLevel;
    [Tooltip("生效类型")]
    public SpawnWaveActiveType activeType;
    [Tooltip("本波最大重复次数")]
    public int maxRepeatCount;
    [Tooltip("当收到此事件ID时，本波激活")]
    public int eventID;

    [Tooltip("本波激活时触发的事件ID")]
    public int eventIDOnWaveStart;
    [Tooltip("本波激活时通知玩家推进")]
    public bool notifyPlayerMoveOnWaveStart = false;
    [Tooltip("本波激活时通知玩家推进的时间延迟")]
    public float notifyPlayerMoveOnWaveStartDeleyTime;

    [Tooltip("本波完成时触发的事件ID")]
    public int eventIDOnWaveFinish;
    [Tooltip("本波完成时通知玩家推进")]
    public bool notifyPlayerMoveOnWaveFinish = false;
    [Tooltip("本波完成时通知玩家推进的时间延迟")]
    public float notifyPlayerMoveOnWaveFinishDeleyTime;

    [Tooltip("本波全部死亡时触发的事件ID")]
    public int eventIDOnWaveAllDead;
    [Tooltip("本波全部死亡时显示关卡结算")]
    public bool notifyShowStageResultOnWaveAllDead = false;
    [Tooltip("本波全部死亡时开始奖励时间")]    
    public bool notifyShowAwardTimeOnWaveAllDead = false;
    [Tooltip("本波全部死亡时通知玩家推进")]
    public bool notifyPlayerMoveOnWaveAllDead = false;

    [Tooltip("场上所有兵死亡时触发的事件ID")]
    public int eventIDOnAllDead;
    [Tooltip("场上所有兵死亡时显示小关结算")]
    public bool notifyShowStageResultOnAllDead = false;
    [Tooltip("场上所有兵死亡时开始奖励时间")]
    public bool notifyShowAwardTimeOnAllDead = false;
    [Tooltip("场上所有兵死亡时通知玩家推进")]
    public bool notifyPlayerMoveOnAllDead = false;
    [Tooltip("场上所有兵死亡时通知玩家推进的时间延迟")]
    public float notifyPlayerMoveOnAllDeadDeleyTime;


    [Tooltip("出兵方式：团队出兵或单个出兵")]
    public SpawnQueueType spawnQueueType;

    [Tooltip("对话框ID")]
    public int talkFrameID;
    [Tooltip("对话框内容")]
    public string[] content;
    [Tooltip("对话时间")]
    public float talktime;


    /// <summary>
    /// Set when the wave passes CheckIsActive and cleared by Finish. While it is set, CheckIsActive
    /// skips the capacity check and leaves the spawn state alone.
    /// </summary>
    private bool _actived = false;
    /// <summary>
    /// TaskLevel sets this when CheckNeedActiveWave enqueues an AUTO or TIMER wave, which stops
    /// that wave from being enqueued a second time.
    /// </summary>
    private bool _isQueued = false;
    private bool _isFinished = false;
    /// <summary>
    /// Incremented once per Finish and compared against maxRepeatCount in CanRepeat.
    /// </summary>
    private int _repeatCount = 0;
    /// <summary>
    /// Cursors into spawnItems and vehicleSpawns. CheckWaveFinish treats the wave as done once both
    /// have passed the ends of their arrays.
    /// </summary>
    private int _currentSpawnIndex = 0;
    private int _curSpawnVehicleIndex = 0;
    private ushort _ownerUnitId = 0;
    /// <summary>
    /// Passed to SpawnItem.CanSpawn to gate the next foot spawn. It is also refreshed whenever a
    /// vehicle passenger spawns.
    /// </summary>
    private float _lastSpawnTime = 0;
    private float _lastSpawnVehicleTime = 0;  
    /// <summary>
    /// Keyed by GetInstanceID and holds foot units, vehicle passengers and CheckDead vehicles.
    /// Dictionary.Add throws if the same ID is added twice.
    /// </summary>
    private Dictionary<int, GameObject> dictAliveBots = new Dictionary<int,GameObject>();

    public bool HasVehicle
    {
        get { return vehicleSpawns != null && vehicleSpawns.Length > 0; }
    }

    public int RepeatCount
    {
        get { return _repeatCount; }
    }

    public bool IsQueued
    {
        get { return _isQueued; }
        set { _isQueued = value; }
    }

    /// <summary>
    /// Points every spawn item back at this wave. TaskLevel.Start calls it for each wave, and
    /// RandomSpawnGroupItem calls it again after swapping in a template's items.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < spawnItems.Length; ++i)
        {
            spawnItems[i]._myWave = this;
        }
    }

    public bool IsFinished
    {
        get { return _isFinished; }

    }


    /// <summary>
    /// Example: with maxRepeatCount 2 this is true after zero or one Finish and false after two.
    /// TaskLevel.OnEventFire treats zero or less as unlimited and does not consult this in that
    /// case.
    /// </summary>
    public bool CanRepeat
    {
        get
        {
            return _repeatCount < maxRepeatCount;
        }
    }

    /// <summary>
    /// True only when every vehicle entry has started. UpdateSpawn reads it only after HasVehicle
    /// is true.
    /// </summary>
    bool _vehicleStart
    {
        get
        {
            int startCount = 0;
            for (int i = 0; i < vehicleSpawns.Length; ++i)
            {
                if (vehicleSpawns[i].IsStart)
                    startCount++;
            }

            return startCount == vehicleSpawns.Length;
        }
    }

    public int GetAlivedBotsCount()
    {
        return dictAliveBots.Count;
    }

    /// <summary>
    /// Counts every passenger item, including ones beyond a vehicle's seat count that ActiveVehicle
    /// will not spawn. Example: 3 foot items plus one vehicle with 4 passenger items gives 7.
    /// </summary>
    int GetSpawnItemsCount()
    {
        return spawnItems.Length + VehicleSpawnItemsCount();
    }

    int VehicleSpawnItemsCount()
    {
        int num = 0;
        for (int i = 0; i < vehicleSpawns.Length; ++i)
        {
            num += vehicleSpawns[i].SpawnItems.Length;
        }
        return num;
    }

    /// <summary>
    /// SQUAD waves wait until the whole wave fits under the alive limit. With a limit of 5, 2 alive
    /// units and 3 items sum to 5 and the wave starts, but 3 alive units sum to 6 and it keeps
    /// waiting. A limit of 0 skips the check. ONE_BY_ONE waves start at once and rely on
    /// UpdateSpawn's per-unit limit.
    /// </summary>
    public bool CheckIsActive(TaskLevel manager)
    {
        if (!_actived)
        {
            switch (spawnQueueType)
            {
                case SpawnQueueType.SQUAD:
                    if (checkMaxAliveBotInScene == 0)
                    {
                        _actived = true;
                    }
                    else if (manager.AlivedBots + GetSpawnItemsCount() <= checkMaxAliveBotInScene)
                    {
                        _actived = true;
                    }
                    break;
                case SpawnQueueType.ONE_BY_ONE:
                    _actived = true;
                    break;
            }

            // Activation resets cursors and timers before OnWaveSpawnStart runs. That callback may
            // swap spawnItems for a random group, so the capacity check above counted the items
            // held before the swap.
            if (_actived)
            {
                _currentSpawnIndex = 0;
                _curSpawnVehicleIndex = 0;
                _lastSpawnTime = Time.time;
                _lastSpawnVehicleTime = Time.time;
                _isFinished = false;
                manager.OnWaveSpawnStart(this);
            }
        }

        return _actived;
    }

    /// <summary>
    /// Returns true only when this wave was tracking the unit, which lets TaskLevel.OnAIDead stop
    /// at the owning wave.
    /// </summary>
    public bool OnUnitDead(GameObject unit)
    {
        if (unit == null) return false;

        return dictAliveBots.Remove(unit.GetInstanceID());
    }

    /// <summary>
    /// Arms TaskLevel's global all-dead check when any all-dead reaction is configured. It then
    /// resets the wave so a later CheckIsActive can restart it from the first item.
    /// </summary>
    void Finish(TaskLevel manager)
    {
        if ( eventIDOnAllDead > 0 ||
             notifyPlayerMoveOnAllDead ||
             notifyShowStageResultOnAllDead ||
             notifyShowAwardTimeOnAllDead)
        {
            manager.StartAllDeadCheck(eventIDOnAllDead, 
                notifyShowStageResultOnAllDead, 
                notifyShowAwardTimeOnAllDead, 
                notifyPlayerMoveOnAllDead,
                notifyPlayerMoveOnAllDeadDeleyTime);
        }

        _actived = false;
        _currentSpawnIndex = 0;
        _curSpawnVehicleIndex = 0;
        _repeatCount++;
        _isFinished = true;

        // Clearing IsStart makes _vehicleStart false again, so vehicles are spawned anew if the
        // wave runs again.
        for (int i = 0; i < vehicleSpawns.Length; ++i)
        {
            vehicleSpawns[i].IsStart = false;
        }
    }

    /// <summary>
    /// A wave counts as finished once everything has been spawned, not when its units die.
    /// vehicleSpawns is read here without a null check, so it must be at least an empty array.
    /// </summary>
    public bool CheckWaveFinish(TaskLevel manager)
    {
        if (_currentSpawnIndex < spawnItems.Length || _curSpawnVehicleIndex < vehicleSpawns.Length)
        {
            return false;
        }

        Finish(manager);
        manager.OnWaveSpawnEnd(this);
        return true;
    }

    /// <summary>
    /// Spawns passengers up to the vehicle's seat capacity; for example, 6 passenger items and 4
    /// seats spawn only the first 4. Each passenger has its AI disabled and is loaded into the
    /// vehicle, then the vehicle starts along the route and is marked started.
    /// </summary>
    public void ActiveVehicle(VehicleItem vehicle, TaskLevel manager, Route route)
    {
        VehicleController vc = vehicle.VehicleObject.GetComponent<VehicleController>();
        int maxSpawn = Mathf.Min(vehicle.SpawnItems.Length, vc.vehicle.MaxPassengerCount);
        vc.vehicle.SeatSide = route.seatType;
        for (int i = 0; i < maxSpawn; ++i)
        {
            vehicle.SpawnItems[i]._incLevel = incLevel;

            GameObject ai = manager.Spawn(vehicle.SpawnItems[i]);
            if (null != ai)
            {
                this._lastSpawnTime = Time.time;
                dictAliveBots.Add(ai.GetInstanceID(), ai);

                ActionController ac = ai.GetComponent<ActionController>();
                (ac._aiAgent as AIBehaviorAgent).DisableAI();
                vc.vehicle.LoadPassenger(ac);
            }

        }

        VehicleMoveAgent vma = vehicle.VehicleObject.GetComponent<VehicleMoveAgent>();
        vma.MovePath = route;
        vma.StartMove();
        vehicle.IsStart = true;
    }

    /// <summary>
    /// Forwards the player event to every tracked object that still exists and has a BotAgent.
    /// </summary>
    public void OnPlayerEvent(AIPlayer player, PlayerEvent evtType) 
    {
        foreach (KeyValuePair<int, GameObject> pair in dictAliveBots)
        {
            if (pair.Value != null)
            {
                BotAgent botAi = pair.Value.GetComponent<BotAgent>();
                if (botAi != null)
                {
                    botAi.OnPlayerEvent(player, evtType);
                }
            }
        }
    }

    /// <summary>
    /// UpdateSpawn first runs the finish check and the alive limit, where 0 means no limit. It then
    /// starts one vehicle per call until all vehicles are running, and after that spawns foot items
    /// one per call.
    /// </summary>
    public void UpdateSpawn(TaskLevel manager)
    {
        if (CheckWaveFinish(manager))
        {
            return;
        }
        if (checkMaxAliveBotInScene > 0 && manager.AlivedBots >= checkMaxAliveBotInScene)
        {
            return;
        }

        if (HasVehicle && !_vehicleStart)
        {
            if (_curSpawnVehicleIndex >= vehicleSpawns.Length)
            {
                return;
            }

            VehicleItem item = vehicleSpawns[_curSpawnVehicleIndex];
            GameObject vehicle = TaskLevel.SpawnVehicle(item);
            Vehicle vc = vehicle.GetComponent<Vehicle>();
            vc.MyWave = this;
            vc.MyLevel = manager;
            vc.SpawnConfig = item;
            item.VehicleObject = vehicle;
            ActiveVehicle(item, manager, item.MovePath.GetComponent<Route>());

            // A CheckDead vehicle counts as a unit. It is tracked here and in Pawn.AlivedPawns, so
            // both the wave and the level's alive count wait for it to die.
            if (item.CheckDead)
            {
                this.dictAliveBots.Add(vehicle.GetInstanceID(), vehicle);
                Pawn.AlivedPawns.Add(vehicle.GetComponent<VehicleController>());
            }
            _curSpawnVehicleIndex++;
        }
        else 
        {
            if (_currentSpawnIndex >= spawnItems.Length)
            {
                return;
            }

            SpawnItem item = spawnItems[_currentSpawnIndex];

            if (null != item)
            {
                // CanSpawn receives the time of the last spawn, so the item decides its own delay.
                // Returning here retries the same index on the next frame.
                if (!item.CanSpawn(_lastSpawnTime)) return;
            }

            item._incLevel = incLevel;
            _lastSpawnTime = Time.time;

            // The cursor advances before Spawn, so an item whose spawn returns null is skipped
            // rather than retried.
            _currentSpawnIndex++;
            GameObject ai = manager.Spawn(item);
            if (null != ai)
            {
                dictAliveBots.Add(ai.GetInstanceID(), ai);
            }
        }

    }

    /// <summary>
    /// Picks a group by weight and replaces spawnItems with the template whose key matches.
    /// Example: weights 1 and 3 total 4, so a roll of 0 picks the first group and 1 to 3 pick the
    /// second. If the picked key has no template, later groups are tried in order. Returns false
    /// when random spawning is off, no groups are set, or no later key matches.
    /// </summary>
    public bool RandomSpawnGroupItem(TaskLevel level, SpawnWaveGroup[] template)
    {
        if (!isRandomSpawn || randomGroup.Length == 0)
            return false;

        int weight = 0;
        for (int i = 0; i < randomGroup.Length; ++i)
        {
            weight += randomGroup[i].weight;
        }
        int random = Random.Range(0, weight);
        // A new player always rolls 0, which selects the first group with a positive weight.
        if (IsNewPlayer) random = 0;
		int weightSum = 0;
		for (int i = 0; i < randomGroup.Length; ++i)
        {
            weightSum += randomGroup[i].weight;
			if (random < weightSum)
            {
				for (int j = 0; j < template.Length; ++j)
                {
					if (template[j].key == randomGroup[i].key)
                    {
						spawnItems = template[j].spawnItems;
                        Init();                        
						return true;
					}
				}
			}
		}
        return false;
    }

    /// <summary>
    /// On the first read this stores 0 under the key and returns true. Afterwards it returns true
    /// only while the stored value is 1.
    /// </summary>
    bool IsNewPlayer
    {
        get
        {
            var key = "IsFirstPlayBossIn";
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 0);
                return true;
            }
            else 
            {
                return PlayerPrefs.GetInt(key, 0) == 1;
            }

            return false;
        }
    }
}
