/// <summary>
/// The states an agent's state machine (AIAgent.STATE) moves through; None means no state.
/// </summary>
public enum AI_STATE
{
	None,
	Idle,
	Born,
	Move,
	Hiding,
	Std,
	Aim,
	Firing,
	Detecting,
	Dead,
	UseSkill,
	Jump,
	BeHit,
	Rotate,
	Riding,
	AttackMove,
	CameOut,
	Dive,
	EnterBreaking,
	BrokenLimb,
	Gesture,
	Roger,
	Provocation,
	Roar,
	ReBorn,
}
