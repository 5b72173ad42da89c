/*
 * A destructible barrel. OnHit drains its hit points. On the hit that takes them to zero or below,
 * it reports a barrel kill to TaskManager and hands the attacker, a 5-unit radius and its stored
 * damage to the sibling BarrelController. It then calls Fire and plays the clip loaded in Awake.
 * Init must run after Awake, because Awake replaces _hitPoint with a fresh 120-point attribute.
 */
using UnityEngine;
using Ixvovik;

public class BarrelPawn : HItem
{
    protected BarrelController barrelController;
    protected bool _isFired = false;
    private int _damage = 0;
    private AudioSource source;
    private AudioClip clip;

    public void Init(int hp , int dmg)
    {
        _hitPoint.Init(0f, hp, hp, hp);
        _damage = dmg;
    }

    override public bool IsAlived
    {
        get
        {
            return _hitPoint.Value > 0;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        barrelController = GetComponent<BarrelController>();
        clip = Resources.Load("Audio/Boom_Barrel") as AudioClip;
        _hitPoint = new HAttribute();
        _hitPoint.Init(0, 120, 120, 120);
    }

    public override BodyType DefaultBodyType
    {
        get
        {
            return BodyType.Barrel;
        }
    }

    /// <summary>
    /// The damage text always uses BodyType.Chest, whatever part was hit. A targ that is not an
    /// ActionController leaves the controller's _acOwner null, because of the as-cast.
    /// </summary>
    override public void OnHit(Pawn targ, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type , GameObject hitPart, bool isCrit = false)
    {
        if (_isFired)
        {
            return;
        }

        HPChange(-damage);
        PVEUIManager.Instance.ShowDamageText((int)damage, hitPoint, BodyType.Chest);
        if (!IsAlived)
        {
            // The AudioSource is looked up only at explosion time; without one, or without the
            // clip, the barrel explodes silently.
            source = GetComponent<AudioSource>();
            TaskEventBarrelData taskEvent = new TaskEventBarrelData();
            TaskManager.Instance.OnKill(taskEvent);
            // Latched before Fire, so every later hit returns at the top of this method.
            _isFired = true;
            barrelController._acOwner = (targ as ActionController);
            barrelController._damageRadius = 5f;
            barrelController._damage = _damage;
            barrelController.Fire();

            if(source!= null && clip!=null)
            {
                source.clip = clip;
                source.loop = false;
                source.Play();
            } 
        }
    }
}
