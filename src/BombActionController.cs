/*
 * A timed or killable bomb pawn that explodes once. The bomb is set off by three paths, all of
 * which reach OnDead: the lifetime countdown in Update, the AI agent's onDied event subscribed in
 * Spawn, and direct calls. OnDead hides the model, closes the warning UI and calls Boom. Boom
 * clears _isActive first so later OnDead calls return early, then notifies TaskManager, spawns the
 * pooled explosion, damages pawns in a sphere and swaps the audio to the blast clip.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// 可引爆物体
/// </summary>
public class BombActionController : ActionController
{
    #region 布点炸弹使用的属性
    /// <summary>
    /// When false, TakeDamage hits only pawns whose AI group id differs from this bomb's; a pawn
    /// with no AIAgent is then skipped.
    /// </summary>
    public bool KillTeamMember { get; set; }//是否炸伤队友

    /// <summary>
    /// Pawns already hit in the current blast, so a pawn with several colliders in range is damaged
    /// only once.
    /// </summary>
    protected List<Pawn> targets;
    #endregion

    public SkinnedMeshRenderer _skin;
    public GameObject _selfEffect;
    private int _skillID;

    public GameObject _explodeEffect;

    public float _damageRadius;

    protected Vector3 _boomPosition;
    /// <summary>
    /// Guards OnDead; once Boom has run, no second explosion, warning close or hide happens.
    /// </summary>
    protected bool _isActive;

    protected GameObject _cacheGameObject;
    protected AudioSource _audioSource;
    public AudioClip _boomAudio;

    protected override void Awake()
    {
        base.Awake();
        KillTeamMember = true;//默认炸死队友为真，赋值下
        _cacheGameObject = gameObject;
        _audioSource = GetComponent<AudioSource>();
        targets = new List<Pawn>();
        _isActive = true;
    }

    /// <summary>
    /// 手雷到了时间之后会死亡（引爆）
    /// </summary>
    public float _lifeTime = 9999f;

    /// <summary>
    /// 手雷的伤害能力
    /// </summary>
    public float _damage = 999f;

    public override void Spawn()
    {
        base.Spawn();

        //监听死亡消息
        (this._aiAgent as AIBehaviorAgent).onDied += OnDeadKill;

        // The warning shown here is closed in OnDead, which only runs its body while _isActive is
        // true.
        PVEUIManager.Instance.indicator.warningIndicator.ShowBombWarning();
    }

    private void Update()
    {
        // Counts down only while alive and positive; the 9999 default makes the timer effectively
        // never fire unless lowered.
        if (IsAlived && _lifeTime > 0.0f)
        {
            _lifeTime -= Time.deltaTime;
            if (_lifeTime <= 0.0f)
            {
                OnDead();
            }
        }
    }

    public override void OnDead()
    {
        // Repeat calls from the timer and the died event both land here, and only the first
        // passes.
        if (!_isActive)
            return;

        PVEUIManager.Instance.indicator.warningIndicator.CloseBombWarning(false);
        //隐藏模型和爆炸后才会进入死亡播放动画的过程
        _skin.enabled = false;
        _selfEffect.SetActive(false);
        if (AIAgent != null)
        {
            AIAgent.AcOwner._ragdollAgent.ShowDeadWithoutHit();
        }

        if (_uiAgent != null)
        {
            _uiAgent.HidePanel(true);
        }
        // Boom runs after the model is hidden, so the explosion effect replaces the visible bomb.
        Boom();
    }

    protected void OnDeadKill(GameObject gb)
    {
        OnDead();
    }

    /// <summary>
    /// Turns off team damage before dying, so any blast that follows hits only other groups.
    /// </summary>
    public override void killSelf()
    {
        KillTeamMember = false;
        _skin.enabled = false;
        _aiAgent.OnDie(true);
    }

    public void Init(int skillID)
    {
        _skillID = skillID;
    }

    /// <summary>
    /// Order matters: _isActive is cleared before anything else so re-entrant OnDead calls
    /// triggered during damage cannot explode again.
    /// </summary>
    protected virtual void Boom()
    {
        //增加一个播放时或死亡后不能播放bool使得不能继续播放此动画
        _isActive = false;

        TaskEventData eventData = new TaskEventData();
        eventData.victim = this;
        TaskManager.Instance.OnBombBoom(eventData);
        ShowExplodeEffect();
        TakeDamage();

        //处理声音
        if (null != _audioSource)
        {
            _audioSource.Stop();
            _audioSource.clip = _boomAudio;
            _audioSource.loop = false;
            _audioSource.Play();
        }
    }


    protected void TakeDamage()
    {
        targets.Clear();
        float _damageCopy = _damage;//伤害要跟据击中的目标不同重置
        
        // Gathers every collider whose bounds touch the sphere; a pawn can appear through several
        // colliders.
        Collider[] results = Physics.OverlapSphere(transform.position, _damageRadius);

        for (int i = 0; i < results.Length; i++)
        {
            Pawn p;
            // Limb triggers resolve to their owning pawn, so hitting a limb collider damages the
            // whole pawn rather than being ignored.
            HitTriggerAgent hit = results[i].gameObject.GetComponent<HitTriggerAgent>();

            if (hit != null)
            {
                p = hit.GetOwnerPawn();
            }
            else
            {
                p = results[i].gameObject.GetComponent<Pawn>();
            }

            if (p != null)
            {
                bool canHit = false;
                // The bomb itself is excluded; e.g. with KillTeamMember true, two colliders of the
                // same enemy give one hit, not two.
                if (p != null && p != this && !targets.Contains(p))
                {
                    if (this.KillTeamMember)
                    {
                        canHit = true;
                    }
                    else if (!KillTeamMember && p.AIAgent != null && p.AIAgent._groupId != _aiAgent._groupId)
                    {
                        canHit = true;
                    }
                }
                if (canHit)
                {
                    // Hit direction runs from the bomb to the target and is not normalized, and
                    // the body part is always reported as Chest.
                    p.OnHit(this, _damageCopy, p.gameObject.transform.position, p.transform.position - transform.position, BodyType.Chest, results[i].gameObject, false);
                    targets.Add(p);
                }
                _damageCopy = _damage;
            }
        }
        targets.Clear();
    }

    protected virtual void ShowExplodeEffect()
    {
        if (_explodeEffect != null)
        {
            // Effects come from the Effect pool and are returned 2.5 seconds later regardless of
            // their own duration.
            GameObject expGO = PoolUtils.Spawn(_explodeEffect, transform.position, Quaternion.identity, EPoolType.Effect);
            PoolUtils.Despawn(expGO, 2.5f, EPoolType.Effect);
        }
    }
}
