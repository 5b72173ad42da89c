/*
 * Drives a fired rocket. Fire arms it, shows the trail, aims it at a target point and plays the
 * muzzle particle from PortEffect, which therefore has to be assigned first. Update turns the
 * collider from a trigger into a solid collider after sleepTime, so early contacts arrive as
 * triggers and later ones as collisions. Both handlers then use the same layer rules. Boom deals
 * damage, plays the blast sound at full volume, hides _rocketBullet after 1.5 s and calls Disapear
 * at 2 s.
 */
using UnityEngine;

public class RocketController : Explosive
{
    public GameObject _trail;
    public Vector3 _movDirection;
    public float _movSpeed = 1f;
    public float _movMaxSpeed = 10f;
    public float _movMaxAccel = 6f;

    private Collider _collider;
    private float _timer;

    public float aliveTime = 2f;
    public float sleepTime = 0.1f;
    /// <summary>
    /// Set from outside through PortEffect; Fire dereferences it without a null check.
    /// </summary>
    private GameObject _portEffect;

    public GameObject _rocketBullet;
    
    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponent<Collider>();
        // Unlike the needling projectile, this assumes _trail is assigned.
        _trail.SetActive(false);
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
        // The collider starts as a trigger; Update later makes it solid.
        _collider.isTrigger = true;
        _trail.SetActive(true);
        _movDirection = (position - transform.position).normalized;
        transform.forward = _movDirection;

        _boomPosition = position;

        //特效
        PortEffect.SetActive(true);
        ParticleSystem _particle = PortEffect.GetComponent<ParticleSystem>();
        _particle.Play();
        
    }

    void Update()
    {
        _timer += Time.deltaTime;
        if (_isActive)
        {
            // With sleepTime 0.1, contacts in the first 0.1 s come through OnTriggerEnter and
            // later ones through OnCollisionEnter.
            if (_timer >= this.sleepTime)
            {
                _collider.isTrigger = false;
            }
        }
    }

    public GameObject PortEffect
    {
        get { return _portEffect; }
        set { _portEffect = value; }
    }

    protected void OnTriggerEnter(Collider others)
    {
        if (!_isActive)
        {
            return;
        }
        bool b = false;

        // Layer 9 is skipped only while _timer is under sleepTime; the other layer rules match
        // OnCollisionEnter.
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

    protected override void Boom()
    {
        // Clearing _isActive first stops both contact handlers and the collider switch in Update.
        _isActive = false;

        ShowExplodeEffect();
        TakeDamage(PropManager.PropType.Bazooka);
        if (null != _audioSource)
        {
            _audioSource.Stop();
            _audioSource.clip = _boomAudio;
            // Volume is reset to 1 before the blast clip plays.
            _audioSource.volume = 1f;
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
        _trail.SetActive(false);

        // The bullet model disappears half a second before Disapear removes the rest.
        Invoke("RocDisapear", 1.5f);
        Invoke("Disapear", 2);

    }
    protected void RocDisapear()
    {
        _rocketBullet.SetActive(false);
    }
}
