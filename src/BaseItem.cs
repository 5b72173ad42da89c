/*
 * Base for items held by a pawn. Init records the owner. The Fire overloads and stopFire are empty
 * hooks for subclasses, and the raycast Fire reports no hit.
 */
using UnityEngine;
using Ixvovik;

public class BaseItem : MonoBehaviour
{
    public Pawn _acOwner;

    public void Init(Pawn owner)
    {
        _acOwner = owner;
    }

    public virtual void Fire(Vector3 position, int skillId, int damage, float range)
    { 
        
    }

    public virtual void Fire(out RaycastHit hitPoint, out bool ishit, AIAgent owner, Vector3 target, PVEWeaponManager.ItemWeaponType type)
    {
        hitPoint = new RaycastHit();
        ishit = false;
    }

    public virtual void stopFire(int type)
    {

    }
}
