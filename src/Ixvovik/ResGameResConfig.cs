/*
 * Per-limb hit collider for a pawn. SetOwnerPawn and SetHealth must be called first: the owner is
 * read on every hit, and SetHealth seeds the damage needed to break the limb and the bonus added
 * when it breaks. TakeLimbDamage scales each hit, subtracts it from the break budget and, on
 * reaching zero, runs OnBroken, which plays effects, shows boss UI, hides the limb and this
 * trigger and moves the owner's AI into a broken-limb state. HurtAgent is a fixed stub that always
 * allows hits and always reports a back hit.
 */
namespace Ixvovik
{
    public class HitTriggerAgent : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Other code resolves a hit collider to its pawn through GetOwnerPawn, so an unset owner
        /// breaks both lookup and damage.
        /// </summary>
        private Pawn ownerPawn;

        public BodyType bodyType;
        /// <summary>
        /// Multiplier applied to every hit before break accounting; above 1 also scales boss limb
        /// energy.
        /// </summary>
        public float damageFactor = 1f;
        /// <summary>
        /// Percent of health added once to the hit that breaks the limb.
        /// </summary>
        public float extraDamagePercent;

        [UnityEngine.HeaderAttribute("断肢")]
        public bool canBroken;
        [ConditionalHide("canBroken", true)]
        public UnityEngine.GameObject brokenLimb;
        [ConditionalHide("canBroken", true)]
        public UnityEngine.GameObject brokenEffect;
        /// <summary>
        /// A percent, not a fraction: the default 1 means the limb breaks after 1% of health in
        /// damage.
        /// </summary>
        [ConditionalHide("canBroken", true)]
        public float healthPercent = 1f;
        /// <summary>
        /// Once true, further hits are only scaled and never re-break the limb.
        /// </summary>
        [ConditionalHide("canBroken", true)]
        public bool brokened;

        private UnityEngine.Collider hitColider;
        /// <summary>
        /// Remaining damage before the limb breaks; goes to zero or below on the breaking hit.
        /// </summary>
        private int brokenNeedDamage;
        private int extraDamage;

        public void SetOwnerPawn(Pawn p)
        {
            ownerPawn = p;
        }

        public Pawn GetOwnerPawn()
        {
            return ownerPawn;
        }

        void Start()
        {
        }

        public void SetHealth(int health)
        {
            // E.g. health 5000, healthPercent 20 gives 1000 to break; extraDamagePercent 10 gives
            // a 500 bonus.
            brokenNeedDamage = (int)(health * (healthPercent / 100f));
            extraDamage = (int)(health * (extraDamagePercent / 100f));
        }

        public float GetLimbEnergy(float energy)
        {
            // Only boss limbs with a factor above 1 scale energy, by the owner's config
            // energyFactor.
            if (ownerPawn.AIAgent is BossAgent)
            {
                if (damageFactor > 1.0f)
                {
                    return energy * ownerPawn.ConfigData.energyFactor;
                }
            }
            return energy;
        }

        /// <summary>
        /// 击中部位获取伤害
        /// </summary>
        /// <param name="damage"></param>
        /// <param name="hitPosition"></param>
        /// <returns></returns>
        public int TakeLimbDamage(int damage, UnityEngine.Vector3 hitPosition)
        {

            // A stricken owner takes the raw damage, without the factor and without counting
            // toward a break.
            if (ownerPawn.IsStricked)
                return damage;

            //增幅伤害
            damage = (int)((float)damage * damageFactor);
            //没有设置断肢

            if (!canBroken)
                return damage;

            if (brokened)
                return damage;

            if (bodyType == BodyType.None)
                return damage;

            // E.g. budget 1000 and scaled hits of 600 then 500 leave 400 then -100; the second hit
            // breaks the limb and returns 500 plus the bonus.
            brokenNeedDamage -= damage;

            HitEffect();

            if (brokenNeedDamage <= 0)
            {
                OnBroken(hitPosition);
                damage += extraDamage;
            }

            return damage;
        }

        /// <summary>
        /// AI启动断肢状态
        /// </summary>
        /// <param name="hitPosition"></param>
        public void OnBroken(UnityEngine.Vector3 hitPosition)
        {
            // The worm boss's BrokenLimb runs only the first time any of its limbs breaks.
            if (ownerPawn.AIAgent is AIBoss_Worm)
            {
                AIBoss_Worm ai = ownerPawn.AIAgent as AIBoss_Worm;
                if (!ai.HasBroken)
                {
                    ai.BrokenLimb();
                }
            }
            brokened = true;
            //断肢特效
            BrokenEffect(hitPosition);

            //UI表现
            this.ShowPartBrokenUI();
  
            // Hiding this object also disables its collider, so the broken limb stops taking hits.
            brokenLimb.SetActive(false);//先让肉体消失
            gameObject.SetActive(false);


            // In chase mode the Balu boss reacts through a dispatched event instead of a state
            // change.
            if (TaskLevel.Instance.bossMode == BossMode.Chase && ownerPawn.AIAgent is AIBoss_Balu)
            {
                EventDispatcher.SendEvent("Hit_Break_Node",null);
            }
            else
            {
                ownerPawn.AIAgent.StateMech.SetNextState(AI_STATE.BrokenLimb, false);
            }
        }

        #region 视觉
        /// <summary>
        /// 断肢效果
        /// </summary>
        public void BrokenEffect(UnityEngine.Vector3 hitPosition)
        {
            UnityEngine.GameObject effect = null;
            if (brokenEffect == null)
            {
                // The fallback pooled effect is started explicitly; a configured brokenEffect is
                // assumed to play on spawn.
                effect = PoolUtils.Spawn("Effect/bunker_crack", hitPosition, UnityEngine.Quaternion.identity, EPoolType.Effect);
                effect.GetComponent<UnityEngine.ParticleSystem>().Play();
            }
            else
            {
                effect = PoolUtils.Spawn(brokenEffect, hitPosition, UnityEngine.Quaternion.identity, EPoolType.Effect);
            }
            // Re-parenting and copying the trigger's local pose places the effect on the limb,
            // overriding the hit point used at spawn.
            effect.transform.SetParent(transform.parent);
            effect.transform.localPosition = transform.localPosition;
            effect.transform.localRotation = transform.localRotation;
            // Returned to the pool after 6 seconds.
            PoolUtils.Despawn(effect, 6, EPoolType.Effect);

            // An optional HitDropAgent on the same object drops something at the hit point.
            HitDropAgent agent = GetComponent<HitDropAgent>();
            if (agent != null)
                agent.Drop(hitPosition);
        }

        /// <summary>
        /// 显示攻击部位UI
        /// </summary>
        void ShowPartBrokenUI()
        {
            if (ownerPawn.AIAgent is BossAgent)
            {
                PVEUIManager.Instance.indicator.BreakPart.SetActive(true);
                // The broken-part banner hides itself after 2 seconds.
                Invoke("HidePartBrokenUI", 2.0f);
            }
        }

        /// <summary>
        /// 隐藏攻击部位UI
        /// </summary>
        void HidePartBrokenUI()
        {
            PVEUIManager.Instance.indicator.BreakPart.SetActive(false);
        }

        public void HitEffect()
        {
            // Flashes only when the limb has a second material using the rim shader; reading
            // materials gives per-renderer instances.
            if (!brokened && brokenLimb != null && brokenLimb.GetComponent<UnityEngine.SkinnedMeshRenderer>().materials.Length > 1 &&
                brokenLimb.GetComponent<UnityEngine.SkinnedMeshRenderer>().materials[1] != null)
            {
                UnityEngine.Material spcularEffectMat = brokenLimb.GetComponent<UnityEngine.SkinnedMeshRenderer>().materials[1];
                if (spcularEffectMat.shader.name == "ShurikenMagic/TransparentRim")
                {
                    spcularEffectMat.SetFloat("_AllPower", 0.5f);
                    // SpcularDisappear resets the rim power 0.1 seconds later, giving a short
                    // flash per hit.
                    Invoke("SpcularDisappear", 0.1f);
                }
            }
        }

        void SpcularDisappear()
        {
            if (brokenLimb.GetComponent<UnityEngine.SkinnedMeshRenderer>().materials[1] != null)
            {
                UnityEngine.Material spcularEffectMat = brokenLimb.GetComponent<UnityEngine.SkinnedMeshRenderer>().materials[1];
                if (spcularEffectMat.shader.name == "ShurikenMagic/TransparentRim")
                {
                    spcularEffectMat.SetFloat("_AllPower", 0f);
                }
            }
        }
        #endregion 视觉
    }
}

/// <summary>
/// Stub hurt agent: any hit is allowed and the hit type is always BACK, whatever is passed in.
/// </summary>
public class HurtAgent : HObject, HLAgent
{
    ActionController _acOwner;

    public void Init(HObject owner)
    {
        // A hard cast, so an owner that is not an ActionController throws here.
        _acOwner = (ActionController)owner;
    }

    public bool CanHit()
    {
        return true;
    }

    public HIT_TYPE GetHitType(HIT_TYPE hitType)
    {
        return HIT_TYPE.BACK;
    }
}
