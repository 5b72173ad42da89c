/*
 * Plays a one-shot burst when OnTriggerBomb is called. It gathers the child particle systems and
 * its own AudioSource and plays them, then shakes the PVE camera. Each rigidbody in flyBodys
 * becomes a live physics piece pushed away from this object's position. Five seconds later,
 * Release destroys the particle objects, the pieces and this object. OnTriggerBomb has to be the
 * entry point, because it fills mTrs, particles and bombAudio, which the other methods read.
 */
using UnityEngine;

public class BombController : MonoBehaviour {

    //爆炸范围
    public float _explosionRadius;
    //爆炸冲击力
    public float _explosionForce = 30f;

    //会飞向四周的Prefab列表
    public Rigidbody[] flyBodys;

    private AudioSource bombAudio;
    private Transform mTrs;

    //爆炸特效列表
    private ParticleSystem[] particles;

    void Start()
    {
    }


    /// 引爆桶方法
    public void OnTriggerBomb()
    {
        // These are cached here and not in Start, so an instance that is spawned and triggered in
        // the same frame, as CarController does, already has them.
        mTrs = transform;
        particles = GetComponentsInChildren<ParticleSystem>();
        bombAudio = GetComponent<AudioSource>();
        Bomb();
        Invoke("Release", 5f);
    }

    private void Bomb()
    {
        //特效
        if (particles != null)
        {
            foreach (ParticleSystem particle in particles)
            {
                particle.Play();
            }
        }

        //音效
        if (bombAudio)
        {
            bombAudio.Play();
        }

        PVECameraController.Instance.ShakeCamera(90f * 1f, 1f, 9, 0.25f);
        AddForceToRigidBodys();
    }

    /// 炸开了，给它上加个力量
    private void AddForceToRigidBodys()
    {
        if (flyBodys == null)
        {
            return;
        }

        foreach (Rigidbody body in flyBodys)
        {
            // The pieces may sit inactive and kinematic in the prefab. They are switched on and
            // made dynamic first, or AddExplosionForce would not move them.
            body.gameObject.SetActive(true);
            body.isKinematic = false;
            body.useGravity = true;
            Vector3 centerDir = Vector3.Normalize(body.transform.position - mTrs.position);

            body.AddExplosionForce(_explosionForce, mTrs.position, _explosionRadius);
        }
    }

    /// 释放现场
    private void Release()
    {
        if (particles != null)
        {
            foreach (ParticleSystem p in particles)
            {
                Destroy(p.gameObject);
            }
        }

        foreach (Rigidbody r in flyBodys)
        {
            Destroy(r.gameObject);
        }

        Destroy(gameObject);
    }
}
