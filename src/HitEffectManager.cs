/*
 * Maps hit-surface type names to an impact prefab and a bullet-hole prefab set in the inspector,
 * and spawns both at a hit point. Awake builds two lookups keyed by the enum name and publishes
 * itself through Instance(). PlayEffect falls back to the Other entry for unknown tags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> 击中效果管理器  </summary>
public class HitEffectManager : MonoBehaviour
{
    /// <summary> 击中效果类型枚举 </summary>
    public enum HitEffectType
    {
        /// <summary>
        /// The enum names become the lookup keys, so a tag must match a name exactly, such as
        /// "Metal".
        /// </summary>
        None =0,        // 无
        Stone,          // 石头
        Metal,          // 金属
        Other,          // 其他
    }


    [System.Serializable]
    /// <summary>  击中效果配置类 </summary>
    public class HitEffectConfig
    {
        public HitEffectType EffectType;                // 击中效果类型
        public GameObject EffectPrefab;                 // 击中特效
        public GameObject HolePrefab;                   // 击中效果弹痕
    }

    public HitEffectConfig[] EffectConfigs;

    private static HitEffectManager mgr = null;

    /// <summary>
    /// Both lookups use the same keys, added together in Awake.
    /// </summary>
    private Dictionary<string, GameObject> hitEffectDic;
    private Dictionary<string, GameObject> holeEffectDic;

    void Awake()
    {
        mgr = this;
        hitEffectDic = new Dictionary<string, GameObject>();
        holeEffectDic = new Dictionary<string, GameObject>();

        // Add throws if two configs share an EffectType.
        for(int i = 0; i < EffectConfigs.Length; i++)
        {
            hitEffectDic.Add(EffectConfigs[i].EffectType.ToString(), EffectConfigs[i].EffectPrefab);
            holeEffectDic.Add(EffectConfigs[i].EffectType.ToString(), EffectConfigs[i].HolePrefab);
        }
    }

    /// <summary>
    /// Returns the component that ran Awake last, or null before any Awake.
    /// </summary>
    public static HitEffectManager Instance()
    {
        return mgr;
    }

    public void PlayEffect(string tag, Vector3 pos, Quaternion quat, bool isLoop=false)
    {
        
        GameObject effect = null;
        GameObject hole = null;
        // For example, a "Wood" tag with no config uses the Other prefabs; if Other is not
        // configured either, nothing is spawned.
        if (hitEffectDic.ContainsKey(tag))
        {
            effect = hitEffectDic[tag];
            hole = holeEffectDic[tag];
        }
        else if (hitEffectDic.ContainsKey(HitEffectType.Other.ToString()))
        {
            effect = hitEffectDic[HitEffectType.Other.ToString()];
            hole = holeEffectDic[HitEffectType.Other.ToString()];
        }
        
        if (effect != null)
        {
            // Spawned objects are neither parented nor destroyed here.
            GameObject.Instantiate(effect, pos, quat);
        }
        if(hole != null)
        {
            GameObject.Instantiate(hole,pos,quat);
        }
    }
}
