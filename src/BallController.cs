/*
 * Runs a projectile that flies toward a target and explodes when it touches an eligible object.
 * Fire arms it, aims it and swaps the charge effect for the flight effect. OnTriggerEnter and
 * OnCollisionEnter apply the same eligibility test and call Boom. Boom deals damage, plays the
 * blast, may shake the camera, freezes physics and calls Disapear after 3 seconds. KillSelf
 * freezes the ball the same way but shows the dead effect instead of exploding. Boom and OnDestroy
 * clear _isActive, so a second contact cannot explode the ball twice.
 */
using UnityEngine;
using Ixvovik;

public class BallController : Explosive
{
    /// <summary>
    /// Holds the unit vector from the ball's position at Fire time toward the target; Fire also
    /// turns the ball to face along it.
    /// </summary>
    public Vector3 _movDirection;
    Collider _collider;

    public GameObject _chargeEffect;
    /// <summary>
    /// Fire resets this to 0, and it is compared against sleepTime to decide whether barrel
    /// contacts can set the ball off.
    /// </summary>
    float _timer;

    public float aliveTime = 2.0f;
    /// <summary>
    /// Barrel-layer contacts are ignored while _timer is below this value.
    /// </summary>
    public float sleepTime = 0.1f;

    public GameObject _deadEffect;
    public GameObject _bodyEffect;

    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponent<Collider>();
    }

    void OnDestroy()
    {
        targets.Clear();
        targets = null;
        _isActive = false;
    }

   
    /// <summary>
    /// Stops the ball without a blast: no damage and no boom sound. Physics is frozen, the dead
    /// effect is shown, the body effect is hidden, and Disapear runs 3 seconds later.
    /// </summary>
    public void KillSelf()
    {
        _collider.enabled = false;
        Rigidbody r = gameObject.GetComponent<Rigidbody>();
        r.velocity = Vector3.zero;
        r.isKinematic = true;
        r.useGravity = false;

        if (_deadEffect != null)
        {
            _deadEffect.SetActive(true);
        }

        if (_bodyEffect != null)
        {
            _bodyEffect.SetActive(false);
        }       
        
        Invoke("Disapear", 3.0f);
    }

    public void ExplodeSelf()
    {
        Boom();
    }

    /// <summary>
    /// Contacts only count while _isActive is true, and trigger mode routes touches to
    /// OnTriggerEnter. The blast point starts as the target, but a contact replaces it with the
    /// ball's current position.
    /// </summary>
    public void Fire(Vector3 position)
    {
        _isActive = true;
        _timer = 0;
        _collider.isTrigger = true;

           // Normalizing keeps only the heading; for example, a target at (10,0,0) seen from the
           // origin gives (1,0,0).
           _movDirection = (position - transform.position).normalized;
      



        transform.forward = _movDirection;
        _boomPosition = position;

        if (_childEffect != null)
        {
            _childEffect.SetActive(true);
        }

        if (_chargeEffect != null)
        {
            _chargeEffect.SetActive(false);
        }
    }

    /// <summary>
    /// An enemy always sets the ball off. A barrel does so only once _timer reaches sleepTime. A
    /// player does so only when the owner is not a player, and an enemy hit box only when it does
    /// not belong to the owner. Any other layer is ignored.
    /// </summary>
    protected void OnTriggerEnter(Collider others)
    {
        if (!_isActive)
        {
            return;
        }

        bool isNeed = false;
        if (others.gameObject.layer == (int)Global.Layers.Enemy ||
          others.gameObject.layer == (int)Global.Layers.ShakeCameraBarrel)
        {
            if (others.gameObject.layer == (int)Global.Layers.ShakeCameraBarrel && _timer < sleepTime)
            {
                return;
            }

            isNeed = true;
        }
        else if (others.gameObject.layer == (int)Global.Layers.Player)
        {
                       //  其他玩家
            if (_acOwner.gameObject.layer == (int)Global.Layers.Player)
            {
                // Returning here lets a ball fired by a player pass through players without
                // exploding.
                return;
            }

            isNeed = true;

        }

        else if (others.gameObject.layer == (int)Global.Layers.EnemyHitBox) 
        {
            // The hit box reports its owning pawn; if that pawn is _acOwner, the box belongs to
            // the shooter and is skipped.
            if (others.gameObject.GetComponent<HitTriggerAgent>().GetOwnerPawn() == _acOwner)
            {
                return;
            }
            isNeed = true;
        }

   
        if (isNeed)
        {
            // Centres the blast where the ball is now, replacing the target point set by Fire.
            _boomPosition = transform.position;
            Boom();
        }
    }

    /// <summary>
    /// Applies the same eligibility rules as OnTriggerEnter to contacts that arrive as solid
    /// collisions rather than triggers.
    /// </summary>
    protected override void OnCollisionEnter(Collision others)
    {
        if (!_isActive)
        {
            return;
        }

        bool isNeed = false;

        if (others.gameObject.layer == (int)Global.Layers.Enemy
            || others.gameObject.layer == (int)Global.Layers.ShakeCameraBarrel) //可以被爆炸的对象
        {
            if (others.gameObject.layer == (int)Global.Layers.ShakeCameraBarrel && _timer < sleepTime)
            {
                return;
            }
            isNeed = true;
        }
        else if (others.gameObject.layer == (int)Global.Layers.Player)
        {
            if (_acOwner.gameObject.layer == (int)Global.Layers.Player)
            {
                return;
            }

            isNeed = true;

        }
        else if (others.gameObject.layer == (int)Global.Layers.EnemyHitBox) 
        {
            if (others.gameObject.GetComponent<HitTriggerAgent>().GetOwnerPawn() == _acOwner)
            {
                return;
            }
            isNeed = true;
        }



        if (isNeed)
        {
            _boomPosition = transform.position;
            Boom();
        }
    }

    /// <summary>
    /// Clearing _isActive first makes any later contact during the 3-second delay return early. The
    /// volume is forced to 1 before the boom clip plays.
    /// </summary>
    protected override void Boom()
    {
        _isActive = false;

        ShowExplodeEffect();
        TakeDamage(PropManager.PropType.Bazooka);

        if (null != _audioSource)
        {
            _audioSource.Stop();
            _audioSource.clip = _boomAudio;
            _audioSource.volume = 1.0f;
            _audioSource.loop = false;
            _audioSource.Play();
        }

        if (ShouldShakeCamera())
        {
            ShakeCamera();
        }

        _collider.enabled = false;
        Rigidbody r = gameObject.GetComponent<Rigidbody>();
        r.velocity = Vector3.zero;
        r.isKinematic = true;
        r.useGravity = false;

        if (_bodyEffect != null)
        {
            _bodyEffect.SetActive(false);
        }
         
        // Because Disapear runs 3 seconds later, the explosion effect and sound keep playing from
        // this object until then.
        Invoke("Disapear", 3.0f);
    }
}
