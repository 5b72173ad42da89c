/*
 * Makes a barrel that explodes at its own position as soon as Fire is called. At startup it loads
 * its boom sound, adds an audio source and uses its own camera shake.
 */
using UnityEngine;

public class BarrelController : Explosive
{
    protected override void Awake()
    {
        base.Awake();
        //  炸藥特效在子弹的初始化函数中赋值

        _boomAudio = Resources.Load("Audio/Boom")as AudioClip;
        _audioSource = gameObject.AddComponent<AudioSource>();
        _maxShakeDistance = 225.0f;
    }

    public void Fire()
    {
        _isActive = true;
        _boomPosition = transform.position;
        Boom();
    }

    protected override void ShakeCamera()
    {
        PVECameraController.Instance.ShakeCamera(90, 1.0f, 11, 0.7f);
    }
}
