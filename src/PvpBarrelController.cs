/*
 * A barrel that explodes the moment Fire is called. Fire marks it active, places the blast at the
 * barrel's own position and calls Boom. Boom plays the clip, applies Barrel-type damage through
 * TakeDamage and may shake the camera. It empties targets before and after the damage.
 */
using UnityEngine;

public class PvpBarrelController : Explosive
{
    public AudioClip _boomClip;

    protected override void Awake()
    {
        base.Awake();
        // 15 * 15 is stored, i.e. 225.
        _maxShakeDistance = 15 * 15;
    }

    protected override void Boom()
    {
        // 播放被炸的声音
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = _boomClip;
        audioSource.PlayOneShot(_boomClip);

        // Clearing before and after TakeDamage means the damage starts from an empty list and
        // leaves nothing behind for a later Fire.
        targets.Clear();


        TakeDamage(PropManager.PropType.Barrel);
        if (ShouldShakeCamera())
        {
            ShakeCamera();
        }


        targets.Clear();
    }


    public void Fire()
    {
        _isActive = true;
        _boomPosition = transform.position;
        Boom();
    }

    protected override void ShakeCamera()
    {
        PVECameraController.Instance.ShakeCamera(0x5A, 1f, 0xb, 0.7f);
    }


    private void OnDestroy()
    {
        targets.Clear();
        targets = null;
    }

}
