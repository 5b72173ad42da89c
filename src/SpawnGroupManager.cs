/*
 * Declares the serializable spawn data edited in the Inspector. A SpawnItem describes one spawn
 * point with its type, interval, database id and respawn settings; SpawnWaveGroup groups items
 * under an integer key; RandomGroupItem pairs a key with a weight.
 */
using System;
using Ixvovik;
using UnityEngine;
using Object = UnityEngine.Object;


//刷怪配置文件
//每一个刷怪波刷怪点若于
//每个刷怪点刷怪类型，出生间隔
//掉落物刷新点
[System.Serializable]
public class SpawnItem
{
    /// <summary>
    /// 出生点
    /// </summary>
    [Tooltip("出生点")]
    public GameObject _spawnPoint;
    public SPawnType _spawnType;
    /// <summary>
    /// 出生间隔
    /// </summary>
    [Tooltip("出生间隔")]
    public float _intervalTime;
    /// <summary>
    /// 数据库ID
    /// </summary>
    [Tooltip("数据库ID")]
    public Int32 _dbId;
    
    /// <summary>
    /// 攻击佣兵几率
    /// </summary>
    [Tooltip("攻击佣兵几率")]
    [Range(0, 1.0f)]
    public float _atkLansChance;
    public bool _autoRespawn;
    public Int32 _maxRespawnTime;

    /// <summary>
    /// 怪物等级修正值
    /// </summary>
    [HideInInspector]
    public Int32 _incLevel;

    [HideInInspector]
    public bool _isRandomSpawn;

		private Int32 _respawnTime;
		
		/// <summary>
		/// 方便拿到自己的Wave配置
		/// </summary>
		[NonSerialized]
		public SpawnWaveConfig _myWave;
		/// <summary>
		/// _myWave is NonSerialized, so this back-reference to the owning wave has to be set at
		/// runtime.
		/// </summary>
		public void Init(SpawnWaveConfig wave)
		{
			_myWave = wave;
		}

    /// <summary>
    /// Compares against game time: with an interval of 2 and a last spawn at 10, this becomes true
    /// at 12.
    /// </summary>
    public bool CanSpawn(float lastSpawnTime)
    {
        return Time.time - lastSpawnTime >= _intervalTime;
    }

    /// <summary>
    /// Copies the point, type, interval and respawn settings only. _dbId, _atkLansChance,
    /// _incLevel, _isRandomSpawn and _myWave keep their defaults on the copy.
    /// </summary>
    public SpawnItem Clone()
    {
        return new SpawnItem() { _spawnPoint = this._spawnPoint, _spawnType = this._spawnType, _intervalTime = this._intervalTime, _autoRespawn = this._autoRespawn,_maxRespawnTime = this._maxRespawnTime};
    }
}

[System.Serializable]
public class SpawnWaveGroup
{
    public int key;
    public SpawnItem[] spawnItems;
}

[System.Serializable]
public class RandomGroupItem
{
    public int key;
    public int weight;
}
