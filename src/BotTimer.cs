/// <summary>
/// Named slots of a bot's event timers (AIBehaviorAgent._evtTimers); each sits at the index of the
/// HAIEventFlag it serves, TotalCount is the size of the timer array.
/// </summary>
public enum BotTimer
{
	ForceAttack = (int)HAIEventFlag.ActiveAssault,
	AssignAttackTask = (int)HAIEventFlag.OrderLansquenetAttack,
	ReturnIdle = (int)HAIEventFlag.EndLansquenetAttack,
	CycleUseSkill = (int)HAIEventFlag.CycleUseSkill,
	CheckForAssault = (int)HAIEventFlag.CycleAssault,
	Taunt = (int)HAIEventFlag.Gesture,
	TotalCount = (int)HAIEventFlag.Max + 1,
}
