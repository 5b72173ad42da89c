/*
 * HAttribute holds a numeric stat as an unscaled value plus a scaled copy (RealValue), both kept
 * together by the Value setter, AddOffset and Reset. ActorData is a flat record of a unit's combat
 * numbers, weapons, skills and mercenaries, and its hp and st setters also record the matching
 * default. SkillData and StrickData are plain field containers with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
public class HAttribute
{
    float _value;
    float _realValue;
    float _maxValue;
    float _minValue;
    float _defaultValue;
    Color _cod;
    /// <summary>
    /// Multiplier between _value and RealValue; Reset(true) restores it to 1, and Init leaves it as
    /// it was.
    /// </summary>
    float _scale = 1;
    public HAttribute(float minValue,float maxValue,float defaultValue = 0,float currValue = 0)
    {
        Init(minValue, maxValue, defaultValue, currValue);
    }
    public HAttribute()
    { 
    }
	/// <summary>
	/// 外部使用
	/// </summary>
    public float Value
    {
        get { return RealValue; }
        // Writing Value never clamps to the min/max range; only AddOffset clamps.
        set
        {
            _value = value;
            RealValue = _value * _scale; 
        }
    }

    /// <summary>
    /// Ratio of the unscaled value to the maximum, e.g. _value 25 with _maxValue 100 gives 0.25.
    /// </summary>
    public float PercentsValue
    {
        get { return _value / _maxValue; }
    }


    public float Max
    {
        get { return _maxValue; }
    }
	/// <summary>
	/// 内部使用
	/// </summary>
    public float RealValue
    {
        get { return _realValue; }
        set { _realValue = value; }
    }
    /// <summary>
    /// Clamps the scaled value, then derives the unscaled value back from it. Example with scale 1,
    /// range 0..100 and RealValue 90: an offset of 20 gives 110, which is clamped to 100, so _value
    /// becomes 100 and 100 is returned.
    /// </summary>
    public float AddOffset(float offset)
    {
        RealValue = Mathf.Clamp(RealValue + offset, _minValue, _maxValue);
        _value = RealValue / _scale;
        return RealValue;
    }
    /// <summary>
    /// The current value becomes the value that Reset returns to, and RealValue is set unscaled
    /// here.
    /// </summary>
    public void Init(float minValue, float maxValue, float defaultValue = 0, float currValue = 0)
    {
        _minValue = minValue; _maxValue = maxValue; _value = currValue; _defaultValue = _value;
        RealValue = _value; // 外部不会使用， 使用自身的RealValue,因此设置为一样
    }

    /// <summary>
    /// The current value is not re-clamped here; the new bound applies from the next AddOffset.
    /// </summary>
    public void SetMinValue(float mv)
    {
        _minValue = mv;
    }
    public void SetMaxValue(float mv)
    {
        _maxValue = mv;
    }
    // 测试代码
    public void SetBUFF(string key, float scale)
    {
    }
	
	/// <summary>
	/// Restores the value captured by Init. The existing scale is kept unless realReset is true,
	/// and RealValue is recomputed either way.
	/// </summary>
	public void Reset(bool realReset= false)
	{
		_value = _defaultValue;
		if (realReset)
		{
			_scale = 1;
		}
		RealValue = _value * _scale;
	}
 
    /// <summary>
    /// Subtracts the unscaled values, so any scale is ignored.
    /// </summary>
    public static float operator -(HAttribute a, HAttribute b)
    {
        return a._value - b._value;
    }
}

/// <summary>
/// Stores a unit's stats and equipment; Clone yields a shallow copy.
/// </summary>
public class ActorData : System.ICloneable
{
    public int id = 0;               //英雄ID
    public int dbid = 0;             //英雄详细信息ID

    public string name;              //英雄的名字
    public int attack = 0;              //英雄的攻击力和防御力
    public float defense = 0;
    public int magicAttack = 0;         //英雄的魔法攻击力和魔法防御力
    public float magicDefense = 0;
    public float rewardScoreFactor = 0;
    public int iUnitype = 0;  //单位类型
    public List<EquipSkill> weaponSkill = new List<EquipSkill>();

    public List<EquipSkill> skills = new List<EquipSkill>();
    public StrickData strick = new StrickData();
    private int _hp = 0;         //英雄的生命值
    private int _sp = 0;         //英雄的SPG能
    private int _st = 0;         //英雄的体力值
     
    private int _totalSp = 0;
    private int _consumeSp = 0;
    public int defaultHP = 0;    //英雄默认的生命值
    public int defaultST = 0;   //英雄的默认体力值
    public float hit = 0;             //英雄的命中
    public float block = 0;           //英雄的格挡
    public float dodge = 0;           //英雄的闪避
    public float crit = 0;            //英雄的暴击
	
    public string prefab;           //英雄使用的预制体
	
    public int pos_type = 0;         //英雄位置类型
    public int level = 0;            //英雄的等级
    public string titleColor;        //英雄的头顶显示时的颜色信息

    public int dropId = 0;           //英雄掉落的信息
    public int tag = 0;              //BOSS随从标志位，怪物的分类相关的信息

    public float atkLansChance = 0;  //出现雇佣兵的概率	---符卡的相关属性
    public float speed = 0;          //英雄的移动速度	---符卡的相关属性
    public float armor = 0;   //护甲值	----这个也是符卡的属性
    public float skillPower = 0; //技能影响力   -------策略因子
    public float aiHitPercent = 0; //命中率影响因子
    public int weaponDamage = 0; //武器伤害
    public WeaponData[] playerWeapons;
	public int[] botWeaponIds ; //怪物拥有的武器
    public float criticalPercent = 0;//暴击概率影响因子

    public float reloadSpeedFactor = 0;//换弹速度影响因子
    public float propCdFactor = 0; //道具CD影响因子
    public float speedFactor = 0;//移动速度影响因子
    public int propStrength = 0; //道具攻击力
	public float damagePercent = 1;
    public string headIcon;//头像

    public float energyFactor = 0; //奥义影响因子
    public float addDamage = 0; //附加攻击力

    public float lockTargetTime = 0;//锁定目标的计数
    public float stopWhenTargetHpRate = 0;
    public float crouchWhenMaxHurt = 0;//受到伤害时，需要下蹲
    public float aiCrouchDuration = 0;//需要下蹲的时长

    public int lansType = 0; //雇佣兵类型
    public float skillAvoid = 0;//技能躲避
    public int lanIdInGame;//该雇佣兵在游戏中所在的位置
    public WeaponSkillData[] weaponSkillData;//武器对应的技能数据列表
	public int hat;
	public int mask;
    public Ixvovik.LansquenetSkill lansSkill;
    public ActorData[] lansDatas;//雇佣兵数据
	public int unitId = -1;//服务器上的单位id	
	public Transform spawnPoint;
	public int friendId = -1;
	
	public bool _needBornAnim;
	
	/// <summary>
	/// MemberwiseClone copies fields shallowly, so the clone shares the skill lists, arrays,
	/// StrickData and Transform with the original.
	/// </summary>
	public object Clone()
	{
		return this.MemberwiseClone();
	}
	
	public int hp
	{
		get
		{
			return _hp;
		}
		
		// Setting hp also overwrites defaultHP, so the default tracks the last value assigned.
		set
		{
			_hp = value;
			defaultHP = _hp;
		}
	}
	
	public int sp
	{
		get
		{
			return _sp;
		}
		
		set
		{
			_sp = value;
		}
	}
	
	public int st
	{
		get
		{
			return _st;
		}
		
		// Setting st also overwrites defaultST, in the same way as hp.
		set
		{
			_st = value;
			defaultST = _st;
		}
	}
	
	public int totalSp
	{
		get
		{
			return _totalSp;
		}
		
		set
		{
			_totalSp = value;
		}
	}

	public int ConsumeSp
	{
		get
		{
			return _consumeSp;
		}
		
		set
		{
			_consumeSp = value; 
		}
	}
}

public class SkillData
{
	public float attack;
	public float cdTime;
	public float damageScale;
}

public class StrickData
{
	public int sType;
	// 技能类型
	public int sValue;
	// 技能值
	public float sValueFactor;
	// 技能影响值，用来计算技能值
	public float sDamageFactor;
	// 应用于技能的攻击力系数
	public float sDuration;
	// 持续时间，如果这个值大于0， 则会将这个buff增加到 前面的buff列表中去
}
