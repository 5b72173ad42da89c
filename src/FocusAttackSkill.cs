/*
 * A player command skill that orders the owner's mercenaries to focus their attacks for _duration
 * seconds. Its own PrepareCast skips the base energy check and the _onSkill flag. IsRunning always
 * returns false.
 */
using UnityEngine;
using Ixvovik;

public class FocusAttackSkill : HSkillRoutine
{ 
    public override SkillType SType
    {
        get { return SkillType.Focus; }
    }

    protected override void PrepareCast()
    {

        if (_inCD && !_owner.IsClientPlayer)
        {
            SetNextState(State.NONE);
            return;
        }

        _startPrepareTime = Time.time;
        SetNextState(State.PREPARE);

        if (_owner.IsLocalPlayer)
        {
            _owner._sndEffect.PlayFocusAttack();
        }
    }

    protected override void DoCast()
    {
        base.DoCast();
        
        AIPlayer player = _owner as AIPlayer;
        // Non-AIPlayer owners still get the base DoCast cooldown and reports, but no order is
        // given.
        if (player == null)
        {
            return;
        }
        player.OrderLansquenetFocusAttack(_duration);
    }

    public override bool IsRunning()
    {
        return false;
    }

}
