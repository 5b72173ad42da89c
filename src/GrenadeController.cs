/*
 * A grenade that Fire launches spinning, with a trigger collider that Update makes solid after
 * sleepTime. Trigger and collision contacts both decide whether to arm it. Layers 10 and 9 wait
 * out sleepTime: on the trigger path both do, on the collision path only layer 9. Layer 14 counts
 * unless the owner is on 14, and layer 8 counts unless the hit zone belongs to the owner. When
 * armed, the grenade freezes in place, plays its countdown, stops spinning, records its position
 * and runs Boom after explodeDelayTime. Boom turns off the light and runs the base explosion.
 */
using UnityEngine;
using Ixvovik;
using Ixvovik.Protocol;

public class GrenadeController : Explosive
{
    private float _timer;

    public float explodeDelayTime = 7f;
    public float sleepTime = 0.1f;
    public AudioClip _cdAudio;

    private AutoRotate _rotate;
    private Collider _collider;
    public GameObject _lightEffect;

    public int SkillID { get; set; }

    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponent<Collider>();
        _rotate = GetComponent<AutoRotate>();
        _rotate.enabled = false;

        if (_lightEffect != null)
        {
            // The light stays on from spawn until Boom turns it off.
            _lightEffect.SetActive(true);
        }
    }

    protected void OnTriggerEnter(Collider others)
    {
        if (!_isActive) return;

        bool shoudBoom = false;
        if (others.gameObject.layer == 10 || others.gameObject.layer == 9)
        {
            // Early ground or bunker overlaps right after the throw are ignored until sleepTime
            // has passed.
            if (_timer < sleepTime)
                return;

            shoudBoom = true;
        }
        else if (others.gameObject.layer == 14)
        {
            if (_acOwner.gameObject.layer == 14)
                return;
            shoudBoom = true;
        }
        else if (others.gameObject.layer == 8)
        {
            // Layer 8 objects are expected to carry a HitTriggerAgent. Touching the owner's own
            // hit zone never arms the grenade.
            if (others.gameObject.GetComponent<HitTriggerAgent>().GetOwnerPawn() == _acOwner)
                return;

            shoudBoom = true;
        }

        if (shoudBoom)
        {
            ReadyBoom();
        }
    }

    protected override void OnCollisionEnter(Collision others)
    {
        if (!_isActive) return;

        bool shoudBoom = false;
        if (others.gameObject.layer == 10 || others.gameObject.layer == 9)
        {
            // Layer 10 arms it on any collision. Layer 9 must wait out sleepTime, as on the
            // trigger path.
            if (others.gameObject.layer == 9 && _timer < sleepTime)
                return;

            shoudBoom = true;
        }
        else if (others.gameObject.layer == 14)
        {
            if (_acOwner.gameObject.layer == 14)
                return;
            shoudBoom = true;
        }
        else if (others.gameObject.layer == 8)
        {
            if (others.gameObject.GetComponent<HitTriggerAgent>().GetOwnerPawn() == _acOwner)
                return;

            shoudBoom = true;
        }

        if (shoudBoom)
        {
            ReadyBoom();
        }
    }

    private void ReadyBoom()
    {
        // Cleared here on both the trigger and the collision path, so an ignored contact, such as
        // the owner's, leaves the grenade live and it goes off once.
        _isActive = false;
        // Freezing the rigidbody keeps the grenade at the recorded _boomPosition for the whole
        // countdown, so damage, shake and the visible effect line up.
        Rigidbody grigid = gameObject.GetComponent<Rigidbody>();
        grigid.useGravity = false;
        grigid.isKinematic = true;
        
        // The countdown clip plays only when there is a real delay and both the AudioSource and
        // the clip exist.
        if (explodeDelayTime > 0 && null != _audioSource && _cdAudio != null)
        {
            _audioSource.clip = _cdAudio;
            _audioSource.loop = false;
            _audioSource.Play();
        }

        _rotate.enabled = false;
        _boomPosition = transform.position;
        // With the default of 7, the blast comes seven seconds after arming. Base Boom then stops
        // this clip before playing the boom clip.
        Invoke("Boom", explodeDelayTime);
    }

    protected override void Boom()
    {
        if (_lightEffect != null)
        {
            _lightEffect.SetActive(false);
        }

        // The light is switched off first, because base Boom hides the body and destroys it two
        // seconds later.
        base.Boom();
    }

    public void Fire(Vector3 position)
    {
        _isActive = true;
        _rotate.enabled = true;
        _timer = 0f;
        // The grenade starts as a trigger, so it passes through things at launch and only
        // OnTriggerEnter sees contacts until Update makes it solid.
        _collider.isTrigger = true;
        _boomPosition = position;
    }

    private void Update()
    {
        _timer += Time.deltaTime;

        // Once sleepTime has passed, the collider turns solid and stays solid for as long as the
        // grenade is active.
        if (_isActive && _timer >= sleepTime)
        {
            _collider.isTrigger = false;
        }
    }

    void OnDestroy()
    {
        // targets is created in the base Awake and released here when the grenade is destroyed.
        targets.Clear();
        targets = null;
    }
}
