/*
 * Turns a grenade's explosion into a lingering poison area. Boom deals one full blast of damage,
 * plays the sound and hides the mesh and collider without removing the object. It then sets
 * _isBoomed and cuts _damage to a third. From then on LateUpdate applies that reduced damage once
 * per poisonTick and calls Disapear when poisonStayTime is reached. ShowExplodeEffect adds a
 * poison effect that stays in the pool for the same duration.
 */
using UnityEngine;

public class PoisonController : GrenadeController
{
    [Tooltip("毒效果持续时长")]
    [HideInInspector]
    public float poisonStayTime = 5f;
    [Tooltip("每次伤害的间隔时间")]
    [HideInInspector]
    public float poisonTick = 1f;
    [Tooltip("每次造成的伤害值")]
    [HideInInspector]
    public int poisonDamage = 5;
    public GameObject _poisionEffect;

    private float _elapsed = 0;
    private int _tickCount = 0;
    /// <summary>
    /// Gates LateUpdate, so no poison ticks happen before Boom.
    /// </summary>
    private bool _isBoomed = false;

    protected override void Boom()
    {
        if (_lightEffect != null)
            _lightEffect.SetActive(false);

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

        // The object is hidden instead of destroyed so that LateUpdate keeps ticking.
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Collider>().enabled = false;

        _isBoomed = true;
        // The blast above used the full value, and each later tick uses a third of it: 30 becomes
        // 10.
        _damage /= 3f;
    }

    protected override void ShowExplodeEffect()
    {
        base.ShowExplodeEffect();

        if (_poisionEffect != null)
        {
            GameObject effect = PoolUtils.Spawn(_poisionEffect, transform.position, Quaternion.identity, EPoolType.Effect);
            // The effect lasts poisonStayTime, the same window in which damage ticks.
            PoolUtils.Despawn(effect, poisonStayTime, EPoolType.Effect);
        }
    }


    void LateUpdate()
    {

        if (!_isBoomed)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        // With the defaults, ticks fire as _elapsed passes 1, 2, 3 and 4; a fifth fires in the
        // Disapear frame unless _elapsed lands exactly on 5. At most one tick fires per frame.
        if (_elapsed > (_tickCount + 1) * poisonTick)
        {
            _tickCount++;
            TakeDamage(PropManager.PropType.Grenade);
        }

        if (_elapsed >= poisonStayTime)
        {
            Disapear();
        }
    }
}
