/*
 * Indexes the bullet configurations in the serialized BulletSet by bullet name when the object
 * wakes, and clears the index on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹代理
/// </summary>
public class BulletAgent : HObject, HLAgent
{
    public BulletSet _bulletSet;
  
    private Dictionary<string, BulletConfig> _bulletDic;

    protected override void Awake(){
        _bulletDic = new Dictionary<string, BulletConfig>();

        InitConfigDic();

    }

    public void Init(HObject owner)
    {
    }

    private void InitConfigDic(){

        for (int i = 0; i < _bulletSet.configs.Length; i++)
        {
            // Dictionary.Add throws on a repeated name, so every bulletName in the set must be
            // unique.
            _bulletDic.Add(_bulletSet.configs[i].bulletName, _bulletSet.configs[i]);
        }
    }

    public GameObject Fire(string bulletName, Pawn target ,float damage)
    {
        return null;
    }

    void OnDestroy()
    {
        if(_bulletDic!=null)
        {
            _bulletDic.Clear();
            _bulletDic = null;
        }
    }
}
