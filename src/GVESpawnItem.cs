/*
 * Holds one wave spawn entry: spawn point, database id, and the minimum delay since the previous
 * spawn before it may fire.
 */
using System;
using UnityEngine;

[Serializable]
public class GVESpawnItem {
    [Tooltip("出生点")]
    public GameObject _spawnPoint;
    [Tooltip("出生间隔")]
    public float _intervalTime;
    [Tooltip("数据库ID")]
    public int _dbId;
    [HideInInspector]
    public int _incLevel;

    public void Init() {
    }

    public bool CanSpawn(float lastSpawnTime) {
        return Time.time - lastSpawnTime >= _intervalTime;
    }
}
