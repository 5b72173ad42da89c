using UnityEngine;
/// <summary>
/// 所有角色Buff父类
/// </summary>
public class Buff
{
    public GameObject effect;
    protected float startTime = 0.0f;
    protected float duration = 0.0f;
    protected float value = 0.0f;
    protected bool isStarted = false;

    protected BuffType type;
    protected BuffTargetType targetType;
    protected BuffValueType valueType;

    protected Pawn pawn;
    public bool IsInfinite
    {
        get;
        set;
    }

    public bool IsFinish
    {
        get;
        set;
    }

    /// <summary>
    /// 初始化buff
    /// </summary>
    /// <param name="t">具体的buff类型，血，护甲，暴击等</param>
    /// <param name="btt">buff针对目标 怪，玩家等</param>
    /// <param name="d">持续时间</param>
    /// <param name="v">buff作用值</param>
    public virtual void Init(BuffType t, BuffValueType bvt, BuffTargetType btt, float d, float v)
    {
        IsFinish = false;
        // IsInfinite is true whenever the duration is not positive, so a zero duration gives true.
        IsInfinite = d <= 0;
        type = t;
        targetType = btt;
        valueType = bvt;
        duration = d;
        value = v;
    }

    public virtual void Apply(Pawn p)
    {
        // Subclass overrides should call this so that startTime and pawn are recorded.
        startTime = Time.time;
        pawn = p;
    }

    public BuffTargetType GetTargetType()
    {
        return targetType;
    }
}
