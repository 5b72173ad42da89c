/*
 * An explosive car that Fire launches spinning, with a trigger collider that Update makes solid
 * after sleepTime. Once it is active, a contact with layer 10, with layer 8, or with layer 14
 * (when the owner is not on 14) sets off the explosion at once. The explosion spawns a
 * BombController fragment that bursts, runs the base Boom for damage, sound, shake and hiding, and
 * then hides the mesh. When explode is false, Fire destroys the car right away. _cdAudio only
 * plays as a cue and does not delay anything.
 */
using UnityEngine;
using Ixvovik;
using Ixvovik.Protocol;

public class CarController : Explosive
{
    private float _timer;

    public AudioClip _cdAudio;
    public BombController bombFrag;

    private AutoRotate _rotate;
    private Collider _collider;

    public float explodeDelayTime = 2f;
    public float sleepTime = 0.1f;
    public bool explode = true;

    public int SkillID { get; set; }

    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponent<Collider>();
        _rotate = GetComponent<AutoRotate>();
        _rotate.enabled = false;
    }

    protected override void OnCollisionEnter(Collision others)
    {
        if (!_isActive) return;

        bool shoudBoom = false;
        // Layer 9 contacts are dropped, so only layer 10 counts from this pair.
        if (others.gameObject.layer == 10 || others.gameObject.layer == 9)
        {
            if (others.gameObject.layer == 9)
                return;

            shoudBoom = true;
        }
        else if (others.gameObject.layer == 14)
        {
            // A car owned by a layer 14 pawn ignores other layer 14 objects.
            if (_acOwner.gameObject.layer == 14)
                return;
            shoudBoom = true;
        }
        else if (others.gameObject.layer == 8)
        {
            shoudBoom = true;
        }

        if (shoudBoom)
        {
            // This is cleared before ReadyBoom, so further contacts cannot explode the car a
            // second time.
            _isActive = false;
            ReadyBoom();
        }
    }

    private void ReadyBoom()
    {
        // explodeDelayTime only decides here whether the countdown clip plays. Boom is called at
        // once, not after the delay.
        if (explodeDelayTime > 0 && null != _audioSource && _cdAudio != null)
        {
            _audioSource.clip = _cdAudio;
            _audioSource.volume = 1.0f;
            _audioSource.loop = false;
            _audioSource.Play();
        }

        // The contact position replaces the point given to Fire. TakeDamage uses it for the damage
        // sphere and ShouldShakeCamera uses it for the distance check.
        _boomPosition = transform.position;

        Boom();
    }

    protected override void Boom()
    {
        // The fragment is spawned and triggered before base Boom hides the car and schedules its
        // removal.
        ShowBombFragment();
        base.Boom();

        HideCarMesh();
    }

    private void HideCarMesh()
    {
        MeshRenderer mainMesh = GetComponentInChildren<MeshRenderer>();
        mainMesh.enabled = false;
    }

    private void ShowBombFragment()
    {
        if (bombFrag != null)
        {
            BombController fragInstance = GameObject.Instantiate(bombFrag) as BombController;

            fragInstance.transform.position = transform.position;

            fragInstance.OnTriggerBomb();
        }
    }

    public void Fire(Vector3 position)
    {
        _isActive = true;
        _rotate.enabled = true;
        _timer = 0f;
        // The car starts as a trigger so it does not collide at launch. Update turns it solid once
        // sleepTime has passed.
        _collider.isTrigger = true;
        _boomPosition = position;

        if (!explode)
        {
            // With explode off, the car is destroyed during Fire, with no damage and no fragment.
            KillSelf();
        }
    }

    private void KillSelf()
    {
        GetComponent<AudioSource>().clip = _boomAudio;
        GetComponent<AudioSource>().Play();
        Destroy(gameObject);
    }

    private void DelayDestroy()
    {
    }
    private void Update()
    {
        _timer += Time.deltaTime;

        // Example: with sleepTime 0.1, the collider becomes solid on the first frame after about
        // 0.1 seconds of flight.
        if (_isActive && _timer >= sleepTime)
        {
            _collider.isTrigger = false;
        }
    }


    void OnDestroy()
    {
        // targets is created in the base Awake and released here when the object goes away.
        targets.Clear();
        targets = null;
    }
}
