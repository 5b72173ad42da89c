/*
 * Runs a pooled skill projectile. Init reads its options in a fixed order and records the target's
 * position at that moment. Once Fire is called, Update moves the projectile in a straight line
 * toward that recorded spot. On arrival it plays the impact sound, applies area damage once, hides
 * its body effect, spawns an explosion, and schedules itself to return to the pool after 2
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineMoveToAtkController : SkillItemBase
{
    public float moveSpeed = 1.0f;
    public GameObject exploseEffect;
    public GameObject bodyEffect;
    public AudioClip boomClip;
    protected AudioSource _audioSource;

    Vector3 _posBorn;
    Vector3 _posTarget;
    float _damageRadius = 1.0f;
    float _damage;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The options must be, in order: caster Pawn, target Pawn, spawn position Vector3, damage
    /// radius float, and damage float. A wrong type or a shorter array makes the casts or indexing
    /// throw.
    /// </summary>
    public override void Init(params object[] options)
    {
        base.Init(options);

        _skillCaster = (Pawn)options[0];
        _skillTarget = (Pawn)options[1];
        _posBorn = (Vector3)options[2];
        _damageRadius = (float)options[3];
        _damage = (float)options[4];

        // Only the current position is copied, so the projectile does not follow a target that
        // moves after Init.
        _posTarget = _skillTarget.transform.position;

        // Clearing the flag keeps a reused pooled instance still until Fire is called.
        _isFired = false;

        bodyEffect.SetActive(true);
    }

    public override void Fire()
    {
        _isFired = true;
    }

    protected override void TakeDamage()
    {
        // This list makes sure each pawn is hit at most once, even if several of its colliders
        // fall inside the sphere.
        List<Pawn> _itemHitedPawns = new List<Pawn>();

        Collider[] _hitCollids = Physics.OverlapSphere(_posTarget, _damageRadius);

        for (int _i = 0; _i < _hitCollids.Length; ++_i)
        {
            Pawn _tmpPawn = null;

            // A hit-trigger collider stands in for its owner pawn. Otherwise the pawn must be on
            // the collider's own object.
            Ixvovik.HitTriggerAgent _tmpTrigger = _hitCollids[_i].gameObject.GetComponent<Ixvovik.HitTriggerAgent>();
            if (_tmpTrigger != null)
                _tmpPawn = _tmpTrigger.GetOwnerPawn();
            else
                _tmpPawn = _hitCollids[_i].gameObject.GetComponent<Pawn>();

            if (_tmpPawn != null && !_itemHitedPawns.Contains(_tmpPawn))
            {
                _itemHitedPawns.Add(_tmpPawn);

                // Teammates are skipped only when both the caster and the hit pawn are
                // ActionControllers. A pawn skipped here is still added to the list, so its other
                // colliders are not checked again.
                if (_skillCaster is ActionController && _tmpPawn is ActionController && Ixvovik.ActorManager.Instance.IsTeamMate((ActionController)_skillCaster, (ActionController)_tmpPawn))
                // Cannot hit teammate
                {
                    continue;
                }

                // The hit direction points from the projectile toward the pawn.
                _tmpPawn.OnHit(_skillCaster, _damage, _tmpPawn.gameObject.transform.position,
                                               _tmpPawn.transform.position - transform.position, Ixvovik.BodyType.Chest, _hitCollids[_i].gameObject, false);
            }
        }
    }

    override protected void Update()
    {
        base.Update();

        if (_isFired)
        {
            transform.position = Vector3.MoveTowards(transform.position, _posTarget, moveSpeed * Time.deltaTime);

            // A squared distance below 0.1 means the projectile is within about 0.316 units of the
            // target point. Clearing the flag first makes the impact run only once.
            if (Vector3.SqrMagnitude(transform.position - _posTarget) < 0.1f)
            {
                _isFired = false;

                if (null != _audioSource)
                {
                    _audioSource.Stop();
                    _audioSource.clip = boomClip;
                    _audioSource.loop = false;
                    _audioSource.Play();
                }

                TakeDamage();

                bodyEffect.SetActive(false);

                PoolUtils.Despawn(gameObject, 2f, EPoolType.Effect);

                if (IsPlaySkillItemEffect())
                {
                    PlaySkillItemEffect();
                }
            }
        }
    }

    protected override void PlaySkillItemEffect()
    {
        if (exploseEffect != null)
        {
            GameObject _exploseEffect = PoolUtils.Spawn(exploseEffect, EPoolType.Effect);
            _exploseEffect.transform.position = _posTarget;
            PoolUtils.Despawn(_exploseEffect, 2f, EPoolType.Effect);
        }
    }
}
