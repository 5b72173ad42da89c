/*
 * An explosive that detonates the moment it is fired: Fire faces the given point, stores it as the
 * blast position and calls Boom. Boom spawns a pooled explosion effect for two seconds, applies
 * damage tagged as Bazooka, swaps the audio to the non-looping boom clip, may shake the camera and
 * destroys any range ring.
 */
using UnityEngine;

public class SkillItemLineToTarget : Explosive
{
    public GameObject _chargeEffect;

    private float _timer = 0f;

    public float showDuration = 2f;

    public float aliveTime = 2.0f;

    protected override void Awake()
    {
        base.Awake();
    }

    void OnDestroy()
    {
        targets.Clear();
        targets = null;
        _isActive = false;
    }

	public void Fire(Vector3 position)
    {
        _isActive = true;
        transform.LookAt(position);
        _boomPosition = position;
        Boom();
    }
    protected override void ShowExplodeEffect()
    {
        if(_explodeEffect!= null)
        {
            GameObject go = PoolUtils.Spawn(_explodeEffect, _boomPosition, Quaternion.identity, EPoolType.Effect);
            PoolUtils.Despawn(go, 2f, EPoolType.Effect);
        }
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
    }
}
