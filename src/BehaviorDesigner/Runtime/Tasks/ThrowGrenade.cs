/*
 * Throws a grenade at the bunker sheltering the current target, which may be a player agent or a
 * lansquenet agent. OnStart runs a separate check for each kind of target, starts the grenade
 * skill aimed at that bunker, and uses the skill's returned length as the wait. OnUpdate then
 * succeeds once that time has passed.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.Events;
namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("扔手雷,会检测释放条件")]
    [TaskCategory("HFire")]
    public class ThrowGrenade : HCanInterruptAction
    {
        public float _duration = 0.8f;
        float _startTime;
        AIPlayer _aiPlayer;
        LansquenetAgent _lans;
        bool _isThrowingGrenade = false;
        Pawn _target;

        public override void OnStart()
        {
            _isThrowingGrenade = false;
            _target = _aiAgent.Target;
            if (_target == null)
            {
                return;
            }
            if (_target.AIAgent is AIPlayer)
            {
                _aiPlayer = _target.AIAgent as AIPlayer;
                // A player is skipped while switching bunkers. Either kind of target also needs
                // this agent to be allowed to throw and to hold an attack bunker itself.
                if (_aiPlayer == null || _aiPlayer.IsInSwitchBunker() ||
                    !_aiAgent.CanThrowGenade() || _aiAgent._curAtkBunker == null)
                {
                    Log.D("can't throw grenade due to some reason");
                    return;
                }

                // The aim point is the player's current bunker object, not the player.
                GameObject bunker = _aiPlayer._moveInfo.curBunker.gameObject;
                _duration = _aiAgent._weaponManager.UseSkillByType(HAttackSkill.ThrowingGrenade, bunker);
            }
            if (_target.AIAgent is LansquenetAgent)
            {
                _lans = _target.AIAgent as LansquenetAgent;
                if (_lans == null || _lans.IsInSwitchBunker() || !_lans.AcOwner.IsAlived ||
                    !_aiAgent.CanThrowGenade() || _aiAgent._curAtkBunker == null)
                {
                    Log.D("can't throw grenade due to some reason");
                    return;
                }

                // The lansquenet target is told a skill is being used before the throw. Unlike the
                // player branch, this branch also requires the target to be alive.
                _lans.OnBotEvent(BotEvent.UseSkill);
                GameObject bunker = _lans._curAtkBunker.gameObject;
                _duration = _aiAgent._weaponManager.UseSkillByType(HAttackSkill.ThrowingGrenade, bunker);
            }
            _isThrowingGrenade = true;
            _startTime = Time.time;
        }

        public override TaskStatus OnUpdate()
        {
            if (!_isThrowingGrenade) return TaskStatus.Failure;
            if (Time.time - _startTime >= _duration)
            {
                return TaskStatus.Success;
            }
            // Before that, an interrupt fails; otherwise the task keeps running.
            if(CheckEventCondition())
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            _isThrowingGrenade = false;
        }
    }
}
