/*
 * Base for spawned skill items. Subclasses fill their state in Init from an options array and
 * override TakeDamage and PlaySkillItemEffect. Fire marks the item as fired, applies damage first,
 * then plays the item effect only when the target is in the local player's group.
 */
using UnityEngine;
using Ixvovik;

public class SkillItemBase : MonoBehaviour
{
    protected bool _isFired = false;

    protected Pawn _skillCaster = null;

    protected Pawn _skillTarget =null;

    /// <summary>
    /// 不是自己被攻击时是否完整播放特效（全屏特效等）
    /// </summary>
    public bool _isPlayEffectNotLocalPlayer = true;

    public virtual void Init(params object[] options)
    {
    }

    public virtual void Fire()
    {
        _isFired = true;

        TakeDamage();

        if (IsSkillTargetLocalPlayer())
        {
            PlaySkillItemEffect();
        }
    }

    public virtual void Stop()
    { }

    protected virtual void Update()
    { }

    protected virtual void PlaySkillItemEffect()
    {
    }
    
    protected virtual void TakeDamage()
    {
    }

    /// <summary>
    /// 是否需要播放技能的特效动作（镜头抖动，摇晃等)
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsPlaySkillItemEffect()
    {
        //自己攻击自己的时候需要播放特效，或者是不是自己被攻击时是否完整播放特效（全屏特效等）
        if (IsSkillTargetLocalPlayer() || _isPlayEffectNotLocalPlayer)
        {
            return true;
        }
        return false; 
    }

    protected bool IsSkillTargetLocalPlayer()
    {
        bool isTargetLocalPlayer = false;
        // A null target counts as not the local player, so Fire then skips the effect.
        if (_skillTarget != null && _skillTarget.AIAgent._groupId == GROUP_ID.LocalPlayer)
        {
            isTargetLocalPlayer = true;
        }
        return isTargetLocalPlayer;
    }
}
