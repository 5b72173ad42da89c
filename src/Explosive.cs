/*
 * Base explosive with radius damage. A subclass, or any code that sets _isActive and
 * _boomPosition, arms it. Once armed, a contact with layer 10 or 9 runs Boom. Boom spawns a pooled
 * effect, damages everything around _boomPosition, plays the boom clip and may shake the camera.
 * It then hides the collider, mesh and child effect and destroys the object two seconds later.
 * TakeDamage resolves colliders in the sphere to pawns, filters out the owner, teammates and pawns
 * already hit, adjusts the amount in PvP, calls OnHit and reports hits to the network. Init must
 * give the skill id used in that scaling and those reports.
 */
using UnityEngine;
using Ixvovik;
using System.Collections.Generic;

public class Explosive : MonoBehaviour
{
    /// <summary>
    /// This is the per-target starting amount. TakeDamage starts every collider from it again, so
    /// one target's reductions do not carry to the next.
    /// </summary>
    public float _damage = 999;

    public GameObject _explodeEffect;

    // 爆炸圈
    public GameObject _rangDrawer;

    public float _shakeSize = 2;
    public float _maxShakeDistance = 100;
    public float _damageRadius;
    public AudioClip _boomAudio;
    public Pawn _acOwner;

    // 用于创建一个新的爆炸效果，如炸药车的残骸。(非车体的效果，有可能是一个AI)
    public GameObject _childEffect;

    /// <summary>
    /// Centre of the damage sphere and of the camera-shake distance check. This class never assigns
    /// it, so subclasses must set it before Boom.
    /// </summary>
    protected Vector3 _boomPosition;
    /// <summary>
    /// This starts false, so OnCollisionEnter ignores every contact until something sets it to
    /// true.
    /// </summary>
    protected bool _isActive;
    protected GameObject _cacheGameObject;
    protected AudioSource _audioSource;

    /// <summary>
    /// Pawns already hit by the current explosion. A pawn with several colliders in the sphere
    /// takes damage only once.
    /// </summary>
    protected List<Pawn> targets;
    /// <summary>
    /// Set only through Init. In PvP it selects the random scaling for two skill ids, and it is
    /// sent in the fire reports.
    /// </summary>
    private int _skillID;

    protected virtual void Awake()
    {
        _cacheGameObject = gameObject;
        _audioSource = GetComponent<AudioSource>();
        targets = new List<Pawn>();
    }

    public void Init(int skillID)
    {
        _skillID = skillID;
    }

    protected virtual void OnCollisionEnter(Collision others)
    {
        if (!_isActive)
            return;


        if (others.gameObject.layer == 10 || others.gameObject.layer == 9)
        {
            Boom();
        }
    }


    protected virtual void Boom()
    {
        // This is cleared first, so contacts during the two seconds before Disapear cannot set off
        // a second explosion.
        _isActive = false;
        ShowExplodeEffect();
        // The base always passes Bazooka, so the owner is excluded from damage here. The Barrel
        // path, which can hurt the owner, is only reached by callers passing Barrel.
        TakeDamage(PropManager.PropType.Bazooka);

        // play boom sound
        if (null != _audioSource)
        {
            // The current clip, such as a countdown, is stopped before the boom clip takes its
            // place.
            _audioSource.Stop();
            _audioSource.clip = _boomAudio;
            _audioSource.loop = false;
            _audioSource.Play();
        }

        // shake camera here
        if (ShouldShakeCamera())
        {
            ShakeCamera();
        }

        if (null != _rangDrawer)
        {
            Destroy(_rangDrawer);
        }

        // 隐藏本体。包括 mesh collider特效子节点等
        MeshRenderer mainMesh = GetComponentInChildren<MeshRenderer>();
        Collider mainCollider = GetComponent<Collider>();
        if (mainCollider != null)
            mainCollider.enabled = false;

        if (mainMesh != null)
            mainMesh.enabled = false;

        if (null != _childEffect)
            _childEffect.SetActive(false);

        // Destroying the object would also stop its AudioSource, so removal waits two seconds
        // after hiding.
        Invoke("Disapear", 2.0f);
    }

    protected virtual void Disapear()
    {
        Destroy(gameObject);
    }

    protected virtual void TakeDamage(PropManager.PropType propType)
    {
        targets.Clear();
        // damage is a working copy. Self-halving, zeroing and PvP scaling change it for one
        // target, and it is reset from _damage at the end of each loop pass.
        float damage = _damage;

        // find in radius;
        Collider[] collider = Physics.OverlapSphere(_boomPosition, _damageRadius);
        for (int i = 0; i < collider.Length; ++i)
        {
            int layer = collider[i].gameObject.layer;
            if (layer == 8 || layer == 14 || layer == 16)
            {
                // other player 
                HitTriggerAgent hitAgent = collider[i].gameObject.GetComponent<HitTriggerAgent>();
                Pawn targetPawn = null;

                // A hit zone is resolved to its owning pawn, and its hit effect plays even if the
                // damage is later refused.
                if (hitAgent != null)
                {
                    targetPawn = hitAgent.GetOwnerPawn();
                    hitAgent.HitEffect();
                }
                else
                {
                    targetPawn = collider[i].gameObject.GetComponent<Pawn>();
                }

                if (null != targetPawn)
                {
                    bool allow_damage = false;

                    // Only duplicates are excluded on this path, so the owner can be hurt.
                    if (propType == PropManager.PropType.Barrel)
                    {
                        // 桶可以伤到炸弹发射者自己

                        if (null != targetPawn && !targets.Contains(targetPawn))
                        {
                            allow_damage = true;
                        }
                    }
                    else
                    {
                        // Here the owner is excluded, along with pawns already hit. When both are
                        // ActionControllers, ActorManager decides whether they are teammates, and
                        // teammates are excluded too.
                        if (null != targetPawn && targetPawn != _acOwner && !targets.Contains(targetPawn))
                        {
                            allow_damage = true;
                            if (_acOwner is ActionController && targetPawn is ActionController
                                && ActorManager.Instance.IsTeamMate((ActionController)_acOwner, (ActionController)targetPawn))
                            {
                                allow_damage = false;
                            }
                        }
                    }
                    
                    if (allow_damage)
                    {
                        // hack 给本地测试减伤
                        if (_acOwner != null && _acOwner._aiAgent != null && _acOwner._aiAgent.IsClientPlayer)
                        {
                            damage = 0f;
                        }

                        // 自己扔的手雷伤害减半
                        if (_acOwner == targetPawn)
                        {
                            damage /= 2;
                        }

                        // 对战模式伤害计算
                        if (PvpManager.IsPvPMode)
                        {
                            // Pawns on the same Side take 0, unless owner and target share the
                            // same agent.
                            if (_acOwner != null && targetPawn._aiAgent != null && _acOwner._aiAgent != targetPawn._aiAgent)
                            {
                                // 队友减伤
                                if (_acOwner._aiAgent.Side == targetPawn._aiAgent.Side)
                                {
                                    damage = 0f;
                                }
                            }

                            float real_damage = damage;
                            float real_original_damage = damage; //原始伤害

                            if (targetPawn is PvpBarrel)
                            {
                                //炸桶降低75%伤害
                                real_damage *= 0.25f;
                            }

                            // When the target has ConfigData, real_damage is set back to damage,
                            // so the 0.25 factor above does not carry over for that target.
                            if (targetPawn.ConfigData != null)
                            {
                                real_damage = damage ;
                            }

                            if (_skillID == 1104) //微波炸药
                            {
                                // Random.Range with ints excludes the upper bound, so the factor
                                // runs from 0.85 to 0.99. Example: 999 with a roll of 90 gives
                                // 899.1.
                                int boomRandom = Random.Range(85, 100);
                                real_damage *= (boomRandom / 100.0f);
                            }
                            else if (_skillID == 1105)
                            { //微波陷阱
                                // The roll here is 100 to 104, so the factor is 1.00 to 1.04.
                                int boomRandom = Random.Range(100, 105);
                                real_damage *= (boomRandom / 100.0f);
                               
                            }

                            damage = real_damage;
                        }

                        // exmaple: there were a BodyType.Chest collider attach on pawn and here was the pawn.
                        targetPawn.OnHit(_acOwner, damage, targetPawn.gameObject.transform.position, (targetPawn.transform.position - transform.position), BodyType.Chest, collider[i].gameObject, false);

                        targets.Add(targetPawn);

                        if (_acOwner != null)
                        {
                            // In PvP, only a local or offline owner queues per-hit data.
                            // finalValue is the damage negated and cast to int, so 899.1 becomes
                            // -899.
                            if (_acOwner._aiAgent.IsLocalPlayer || _acOwner._aiAgent.IsOfflinePlayer)
                            {
                                //扔桶或者炸弹
                                if (PvpManager.IsPvPMode)
                                {
                                    Ixvovik.Protocol.MatchSkillData skillData = new Ixvovik.Protocol.MatchSkillData();
                                    skillData.hitNetID = targetPawn.NetID;
                                    skillData.hitPart = (byte)BodyType.Chest;
                                    skillData.finalValue = (int)-damage;
                                    _acOwner.ActionSender.AddSkillDataToSendCache(skillData);
                                }
                            }
                        }

                        if (_acOwner != null && _acOwner._aiAgent.IsLocalPlayer)
                        {
                            // In TeamPVE, the local owner adds each hit on a target with
                            // ConfigData to the skill's damage total. The owner is cast to
                            // ActionController here.
                            if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE && targetPawn.ConfigData != null)
                            {
                                (_acOwner as ActionController).gveActionSender.CollectCurSkillUsedAllDmg(
                                    targetPawn.ConfigData.unitId, (int)EDMG_TYPE.PLAYER_SKILL, (int)damage);
                            }
                        }
                    }
                }
            }
            else if(layer == 9)
            {
                // Bunker pieces get the current amount with no owner, team or duplicate checks.
                OnHitBunker(collider[i].gameObject, damage);
            }

            damage = _damage;
        }

        // One fire report is sent per explosion after the loop, even when nothing was hit.
        if (PvpManager.IsPvPMode)
        {
            if (_acOwner != null && (_acOwner._aiAgent.IsLocalPlayer || _acOwner._aiAgent.IsOfflinePlayer))
            {
                // 扔桶或者炸弹
                _acOwner.ActionSender.SendSkillFire(_skillID, _boomPosition);
            }
        }

        // In TeamPVE, the local owner also reports the skill fire at _boomPosition once per
        // explosion.
        if (_acOwner != null && _acOwner._aiAgent.IsLocalPlayer)
        {
            if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
            {
                (_acOwner as ActionController).gveActionSender.SendPlayerSkillFire(_skillID, _boomPosition);
            }
        }
    }

    public virtual void OnHitBunker(GameObject hit, float damage)
    {
        HObject o = hit.transform.GetComponent<HObject>();

        ObstacleChunk chunk = o as ObstacleChunk;

        // Obstacle chunks take damage, cut to an int, only outside PvP.
        if( chunk != null)
        {
            if (!PvpManager.IsPvPMode)
            {
                chunk.TakeDamage(null, (int)damage, hit.transform.position);
            }
        }
        else if(o is PvpBarrel)
        {
            PvpBarrel p = (PvpBarrel)o;

            if (p != null)
            {
            }
        }
    }

    protected virtual void OnHitPawn()
    {
    }

    protected virtual void ShakeCamera()
    {
        // With the default _shakeSize of 2, the first argument is 30.
        PVECameraController.Instance.ShakeCamera(_shakeSize * 15, 1f, 9, 0.25f);
    }

    protected virtual bool ShouldShakeCamera()
    {
        if (ActorManager.Instance.LocalPlayer == null)
            return false;

        // sqrMagnitude is compared with _maxShakeDistance as given. The default of 100 therefore
        // allows a shake within 10 units, and there is no shake when there is no local player.
        return (ActorManager.Instance.LocalPlayer.transform.position - _boomPosition).sqrMagnitude <= _maxShakeDistance;
    }

    protected virtual void ShowExplodeEffect()
    {
        if (null != _explodeEffect)
        {
            // The pooled effect appears at the object's current position and goes back to the pool
            // after 3.5 seconds.
            var explodeEffect = PoolUtils.Spawn(_explodeEffect, transform.position, Quaternion.identity, EPoolType.Effect);
            PoolUtils.Despawn(explodeEffect, 3.5f, EPoolType.Effect);
        }
    }
}
