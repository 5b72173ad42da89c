/*
 * Behavior-tree action that sets the agent's target with SetTarget to the local player or to a
 * random living mercenary of that player, then succeeds after duraion seconds. When
 * shootPlayerOnly is off, a roll against hitChance, reloaded each start from the owner's
 * atkLansChance, decides between the two.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Ixvovik
{
    [TaskDescription("敌方机器人搜寻目标逻辑，可以只攻击玩家，也可以按照Tag搜寻目标")]
    [TaskCategory("HFire")]
    public class SeekEnemy_Bot : HCanInterruptAction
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

            // Example: with hitChance 0.4, rolls above 0.4 (about 60%) target the player, and the
            // remaining rolls try for a mercenary.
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
                // A local player agent that is not an AIPlayer sets no target, and the earlier
                // _isFindTarget and _startTime values stay as they are.
                AIPlayer player = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer);
                if (player != null)
                {
                    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
                    System.Collections.Generic.List<LansquenetAgent> _lansquenetList = player._lansquenetMng.lansquenetList;
                    // Collecting the indices of living mercenaries first means the random pick
                    // below can only land on one that is alive.
                    for (int i = 0; i < _lansquenetList.Count; i++)
                    {
                        if (_lansquenetList[i].AcOwner.IsAlived)
                        {
                            list.Add(i);
                        }
                    }

                    // With no living mercenary, the player becomes the target.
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
            base.OnUpdate();
            // Events are checked only after the wait, so a chosen target holds for at least
            // duraion seconds.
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
