/*
 * Base class for mercenary skills. Init stores the owner and skill data, and by default CD is 0,
 * CanUse returns false and Cast does nothing, leaving subclasses to override them.
 */
using UnityEngine;
using Ixvovik;

public class LansSkill : MonoBehaviour
{
    protected LansquenetSkill skillData;
    protected LansquenetAgent owner;

    public virtual float CD
    {
        get
        {
            return 0f;
        }
    }

    public virtual void Init(LansquenetAgent owner, LansquenetSkill data)
    {
        skillData = data;
        this.owner = owner;
    }

    public virtual bool CanUse()
    {
        return false;
    }

    public virtual void Cast()
    {
    }
}
