/*
 * Drives a fired needling projectile. Fire arms it, aims its forward axis at a target point and
 * records that point as the blast position. Update counts time since Fire, spawns a pooled
 * particle effect every _effectLife seconds, and ends the shot with Disapear once _lifeTime
 * passes. Both contact handlers use the same layer rules to decide whether to call Boom. Boom
 * clears _isActive, deals damage, plays the blast sound and schedules Disapear two seconds later.
 */
using UnityEngine;

public class NeedlingController : Explosive
{
    public GameObject _trail;
    public Vector3 _movDirection;
    public float _movSpeed = 1f;
    public float _movMaxSpeed = 10f;
    public float _movMaxAccel = 6f;
    public float _lifeTime = 3f;
    public float _effectLife = .3f;
    public GameObject[] _particles;
    /// <summary>
    /// Time since the last needling effect; carries its remainder from one interval into the next.
    /// </summary>
    protected float _timeCounter;

    private Collider _collider;
    /// <summary>
    /// Seconds since Fire; checked against sleepTime and _lifeTime and advanced even while
    /// inactive.
    /// </summary>
    private float _timer;

    public float aliveTime = 2f;
    public float sleepTime = 0.1f;

    /// <summary>
    /// Index of the next particle prefab; ShowNeedlingEffect clamps it, so once past the last
    /// prefab that last one repeats.
    /// </summary>
    private int _pIdx = 0;
    
    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponent<Collider>();
        // The trail stays hidden until Fire turns it on.
        if (_trail != null)
        {
            _trail.SetActive(false);
        }
    }
    private void OnDestroy()
    {
        targets.Clear();
        targets = null;
        _isActive = false;
    }
    public void Fire(Vector3 position)
    {
        _isActive = true;
        _timer = 0f;
        _timeCounter = 0f;
        _pIdx = 0;
        // As a trigger, contacts arrive through OnTriggerEnter rather than OnCollisionEnter;
        // nothing in this class turns this off.
        _collider.isTrigger = true;
        if (_trail != null)
        {
            _trail.SetActive(true);
        }
        
        _movDirection = (position - transform.position).normalized;
        transform.forward = _movDirection;
        // This aimed point is only the default, because a contact overwrites it with the current
        // position.
        _boomPosition = position;
    }

    void Update()
    {
        _timer += Time.deltaTime;
        if (_isActive)
        {
            _timeCounter += Time.deltaTime;

            if (_timeCounter >= _effectLife)
            {

                // Subtracting instead of zeroing keeps the spacing even: with _effectLife 0.3 and
                // a counter of 0.35, 0.05 carries over. At most one effect spawns per frame.
                _timeCounter -= _effectLife;
                ShowNeedlingEffect(_pIdx);
                _pIdx++;
            }

            if (_timer > _lifeTime)
            {
                if (null != _rangDrawer)
                {
                    Destroy(_rangDrawer);
                }
                if (_trail != null)
                {
                    _trail.SetActive(false);
                }

                Disapear();
            }
        }
    }

    protected void OnTriggerEnter(Collider others)
    {
        if (!_isActive)
        {
            return;
        }
        bool b = false;

        // Layers 10 and 9 always detonate, except layer 9 during the first sleepTime seconds;
        // layer 14 detonates unless the owner is also on 14; layer 8 detonates unless its
        // HitTriggerAgent's owner pawn is _acOwner; other layers are ignored.
        if (others.gameObject.layer == 10 || others.gameObject.layer == 9)
        {
            if (others.gameObject.layer == 9 && _timer < this.sleepTime)
            {
                return;
            }
            b = true;
        }
        else if (others.gameObject.layer == 14)
        {
            if (_acOwner.gameObject.layer == 14)
            {
                return;
            }
            b = true;
        }
        else if (others.gameObject.layer == 8)
        {
            //Hit Other Pawn
            if (others.gameObject.GetComponent<Ixvovik.HitTriggerAgent>().GetOwnerPawn()
                == _acOwner)
            {
                return;
            }
            b = true;
        }
        if (b)
        {
            // The blast happens where the projectile actually is, not at the aimed point.
            _boomPosition = transform.position;
            Boom();
        }

    }
    /// <summary>
    /// Applies the same layer rules as OnTriggerEnter to non-trigger contacts.
    /// </summary>
    protected override void OnCollisionEnter(Collision others)
    {
        if (!_isActive)
        {
            return;
        }
        bool b = false;
        if (others.gameObject.layer == 10 || others.gameObject.layer == 9)
        {
            if (others.gameObject.layer == 9 && _timer < this.sleepTime)
            {
                return;
            }
            b = true;
        }
        else if (others.gameObject.layer == 14)
        {
            if (_acOwner.gameObject.layer == 14)
            {
                return;
            }
            b = true;
        }
        else if (others.gameObject.layer == 8)
        {
            //Hit Other Pawn
            if (others.gameObject.GetComponent<Ixvovik.HitTriggerAgent>().GetOwnerPawn()
                == _acOwner)
            {
                return;
            }
            b = true;
        }
        if (b)
        {
            _boomPosition = transform.position;
            Boom();
        }
    }

    protected void ShowNeedlingEffect(int idx)
    {
        if (_particles != null && _particles.Length > 0)
        {
            // With three prefabs, an index of 5 clamps to 2.
            idx = Mathf.Clamp(idx, 0, _particles.Length - 1);
            if (_particles[idx] != null)
            {
                GameObject effect = PoolUtils.Spawn(_particles[idx], transform.position, Quaternion.identity, EPoolType.Effect);
                PoolUtils.Despawn(effect, 3f, EPoolType.Effect);
            }
        }
    }
    protected override void Boom()
    {
        // Clearing _isActive first makes later contacts and the lifetime check in Update return
        // early, so Boom runs once.
        _isActive = false;

        ShowExplodeEffect();
        TakeDamage(PropManager.PropType.Bazooka);
        if (null != _audioSource)
        {
            _audioSource.Stop();
            _audioSource.clip = _boomAudio;
            _audioSource.loop = false;
            _audioSource.Play();
        }
        if (ShouldShakeCamera())
        {
            ShakeCamera();
        }

        // Remove Range Effect
        if (null != _rangDrawer)
        {
            Destroy(_rangDrawer);
        }
        if (_trail != null)
        {
            _trail.SetActive(false);
        }
        // Unity's Invoke runs Disapear two seconds later, and the object stays in place until
        // then.
        Invoke("Disapear", 2);
    }
}
