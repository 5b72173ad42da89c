/*
 * Runs one wave of spawn items for GVETaskLevel. The wave first activates, then spawns its items
 * in order, and finishes once every item has been issued. Each item waits for its own interval
 * after the previous spawn. Spawns are reported to the manager as events rather than created here.
 * The manager's count of alive and pending bots holds back both activation and each spawn. Init
 * must set the manager before any other method runs.
 */
using System;
using UnityEngine;

[Serializable]
public class GVESpawnWave {
    public GVESpawnItem[] spawnItems;
    [Tooltip("备注名称")]
    public string waveName;
    [Tooltip("波数成长等级")]
    public int incLevel;
    [Tooltip("出兵方式：团队出兵或单个出兵")]
    public SpawnQueueType spawnQueueType; 
    [Tooltip("场上活的bot数量限制")]
    public int checkMaxAliveBot = 5;
    public bool isCheckFinish;
    
    private bool _actived; 
    [HideInInspector]
    private bool _isFinished;
    private int _spawnIndex;
    private float _lastSpawnTime;
    private GVETaskLevel _manager;

    public void Init(GVETaskLevel tl) {
        _manager = tl;
    }

    public bool IsFinished {
        get {
            return _isFinished;
        }
    }

    private int GetSpawnItemsCount() {
        return spawnItems.Length;
    }

    public void ActiveAndSetSpawnIndex(int index) {
        _spawnIndex = index;
        _actived = true;
        _isFinished = false;
        _manager.OnTaskLevelEvent(GVETaskLevelEvent.WaveStart);
    }

    public bool CheckIsActive() {
        if(!_actived) {
            switch(spawnQueueType) {
            case SpawnQueueType.SQUAD: // 团队出兵
                if(checkMaxAliveBot == 0) {
                    _actived = true;
                } else if(_manager.AliveAndPendingBotsCount() + GetSpawnItemsCount() <= checkMaxAliveBot) {
                    _actived = true;
                }
                break;
            case SpawnQueueType.ONE_BY_ONE: // 单个出兵
                _actived = true;
                break;
            }
            if(_actived) {
                _spawnIndex = 0;
                // The first item's interval counts from the moment of activation.
                _lastSpawnTime = Time.time;
                _isFinished = false;
                _manager.OnTaskLevelEvent(GVETaskLevelEvent.WaveStart);
            }
        }
        return _actived;
    }

    private void Finish() {
        if(isCheckFinish) {
            _manager.CheckFinish();
        }
        _actived = false;
        _spawnIndex = 0;
        _isFinished = true;
    }

    public bool CheckWaveFinish() {
        // Finishing is detected on the next update after the last item spawns, because the index
        // only reaches the length after that spawn.
        if(_spawnIndex < spawnItems.Length) {
            return false;
        }
        Finish();
        _manager.OnTaskLevelEvent(GVETaskLevelEvent.WaveEnd);
        return true;
    }

    public void UpdateSpawn() {
        if(CheckWaveFinish()) {
            return;
        }
        // Once alive plus pending bots reach the cap, spawning pauses for this frame without
        // advancing the index.
        if(checkMaxAliveBot > 0 && _manager.AliveAndPendingBotsCount() >= checkMaxAliveBot) {
            // 不用刷了
            return;
        }
        if(_spawnIndex >= spawnItems.Length) {
            return;
        }
        GVESpawnItem spawnItem = spawnItems[_spawnIndex];
        if(spawnItem != null && !spawnItem.CanSpawn(_lastSpawnTime)) {
            return;
        }
        // Copies the wave's growth level into the item so Spawn can add it to the bot's base
        // level.
        spawnItem._incLevel = incLevel;
        _lastSpawnTime = Time.time;
        _manager.OnTaskLevelEvent(GVETaskLevelEvent.UnitSpawn, _spawnIndex, spawnItem);
        _spawnIndex++;
    }
}
