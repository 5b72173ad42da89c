/*
 * Blows this projectile up at a point the caller chooses. ExplodeSelf stores that point as the
 * blast position and calls Boom. Boom deactivates the projectile, shows the explosion, deals
 * bazooka-type damage, plays the boom clip once, may shake the camera, removes the range marker
 * and freezes physics before Disapear. OnDestroy empties the target list.
 */
using UnityEngine;

public class AirEnergy : Explosive
{
    Collider _collider;
    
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

    public void ExplodeSelf(Vector3 _targetPosition)
    {
        _boomPosition = _targetPosition;
        Boom();
    }

    protected override void Boom()
    {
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


        if (null != _rangDrawer)
        {
            Destroy(_rangDrawer);
        }
        // With the collider off and the body kinematic, the spent projectile can no longer collide
        // or move while it disappears.
        _collider.enabled = false;
        Rigidbody r = gameObject.GetComponent<Rigidbody>();
        r.velocity = Vector3.zero;
        r.isKinematic = true;
        r.useGravity = false;

        Disapear();
    }
}
