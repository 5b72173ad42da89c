/*
 * Behavior-tree action that targets the local player or one random living mercenary of that player
 * through SetTargetOnlySetPawn, then succeeds after waiting duraion seconds. The choice rests on a
 * single roll against hitChance, which is reloaded from the owner's atkLansChance on each start.
 * If shootPlayerOnly is set, the player is always chosen.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Ixvovik
{
	[TaskDescription("敌方机器人搜寻目标逻辑，可以只攻击玩家，也可以按照Tag搜寻目标")]
    [TaskCategory("HFire")]
    public class SeekEnemyOnlySetPawn_Bot : HCanInterruptAction
    {
        [Tooltip("寻找敌人所用时间")]
        public float duraion = 3;

        [Tooltip("是否只攻击玩家")]
        public bool shootPlayerOnly = true;

        [Tooltip("如果不只攻击玩家，配置搜寻敌人的Tag列表，如果为空，默认攻击玩家或者佣兵")]
        public string[] targetTags;

        [Tooltip("攻击佣兵的几率")]
        public float hitChance;

        private bool _isFindTarget;
        private float _startTime;

        public override void OnStart()
        {
            base.OnStart();
            hitChance = _aiAgent.AcOwner.ConfigData.atkLansChance;

            // Example: with hitChance 0.3, a roll above 0.3 (about 70% of rolls) targets the
            // player, and the other rolls try a mercenary.
            float randomNum = UnityEngine.Random.Range(0f, 1f);
            if (shootPlayerOnly)
            {
                _aiAgent.SetTargetOnlySetPawn(ActorManager.Instance.LocalPlayer);
                _isFindTarget = true;
                _startTime = Time.time;
            }
            else if (randomNum > hitChance)
            {
                _aiAgent.SetTargetOnlySetPawn(ActorManager.Instance.LocalPlayer);
                _isFindTarget = true;
                _startTime = Time.time;
            }
            else
            {
                // If the local player's agent is not an AIPlayer, no target is set and
                // _isFindTarget and _startTime keep the values they already had.
                AIPlayer player = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer);
                if (player != null)
                {
                    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                    System.Collections.Generic.List<LansquenetAgent> _lansquenetList = player._lansquenetMng.lansquenetList;
                    // Only the indices of living mercenaries are collected, so the pick below
                    // always lands on a living one.
                    for (int i = 0; i < _lansquenetList.Count; i++)
                    {
                        if (_lansquenetList[i].AcOwner.IsAlived)
                        {
                            list.Add(i);
                        }
                    }

                    // With no mercenary alive, the player is targeted instead.
                    if (list.Count == 0)
                    {
                        _aiAgent.SetTargetOnlySetPawn(ActorManager.Instance.LocalPlayer);
                        _isFindTarget = true;
                        _startTime = Time.time;
                        return;
                    }

                    // The integer Random.Range excludes its maximum, so each living mercenary is
                    // equally likely: with three alive, the index is 0, 1 or 2.
                    int randomIndex = Random.Range(0, list.Count);
                    _aiAgent.SetTargetOnlySetPawn(_lansquenetList[list[randomIndex]].AcOwner);
                    _isFindTarget = true;
                    _startTime = Time.time;
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            base.OnUpdate();
            // Events are not checked during the wait, so once a pick is made the task runs for
            // duraion seconds whatever happens.
            if (Time.time - _startTime < duraion)
            {
                return TaskStatus.Running;
            }

            if (CheckEventCondition())
            {
                return TaskStatus.Failure;
            }

            if (_isFindTarget)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
