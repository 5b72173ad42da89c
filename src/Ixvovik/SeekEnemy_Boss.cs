/*
 * Boss behavior-tree action that targets the local player or one random living mercenary of that
 * player through SetTarget, then succeeds after waiting duraion seconds. Unlike the bot variants,
 * it checks the boss event condition and the general event condition on every tick before the
 * wait, so either can fail the task mid-wait. hitChance is reloaded from the owner's atkLansChance
 * on each start.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Ixvovik
{
    [TaskDescription("敌方机器人搜寻目标逻辑，可以只攻击玩家，也可以按照Tag搜寻目标")]
    [TaskCategory("HFire")]
    public class SeekEnemy_Boss : HCanInterruptAction_Boss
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
        private BossAgent _boss;

        public override void OnStart()
        {
            base.OnStart();
            _boss = _aiAgent as BossAgent;
            hitChance = _aiAgent.AcOwner.ConfigData.atkLansChance;

            // A roll above hitChance targets the player: with hitChance 0.25, about three rolls in
            // four go to the player.
            float randomNum = UnityEngine.Random.Range(0f, 1f);
            if (shootPlayerOnly)
            {
                _aiAgent.SetTarget(ActorManager.Instance.LocalPlayer);
                _isFindTarget = true;
                _startTime = Time.time;
            }
            else if (randomNum > hitChance)
            {
                _aiAgent.SetTarget(ActorManager.Instance.LocalPlayer);
                _isFindTarget = true;
                _startTime = Time.time;
            }
            else
            {
                // If the local player's agent is not an AIPlayer, no target is set, and
                // _isFindTarget and _startTime keep their earlier values.
                AIPlayer player = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer);
                if (player != null)
                {
                    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                    System.Collections.Generic.List<LansquenetAgent> _lansquenetList = player._lansquenetMng.lansquenetList;
                    // Only the indices of living mercenaries are kept, so the integer
                    // Random.Range(0, count), which excludes count, picks a living one uniformly.
                    for (int i = 0; i < _lansquenetList.Count; i++)
                    {
                        if (_lansquenetList[i].AcOwner.IsAlived)
                        {
                            list.Add(i);
                        }
                    }

                    // When no mercenary is alive, the target falls back to the player.
                    if (list.Count == 0)
                    {
                        _aiAgent.SetTarget(ActorManager.Instance.LocalPlayer);
                        _isFindTarget = true;
                        _startTime = Time.time;
                        return;
                    }

                    int randomIndex = Random.Range(0, list.Count);
                    _aiAgent.SetTarget(_lansquenetList[list[randomIndex]].AcOwner);
                    _isFindTarget = true;
                    _startTime = Time.time;
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            // The boss condition is checked first, and both checks come ahead of the timer, so an
            // event ends the task even before duraion elapses.
            if (CheckBossEventCondition())
            {
                return TaskStatus.Failure;
            }

            if (CheckEventCondition())
            {
                return TaskStatus.Failure;
            }

		    if (Time.time - _startTime < duraion)
		    {
		        return TaskStatus.Running;
		    }

            if (_isFindTarget)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
