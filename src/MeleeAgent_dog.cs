/*
 * Melee agent variant with no hurt clip, which also resets and disables event timer 13 after the
 * base sets it up, so MeleeAgent's periodic dash is switched off.
 */
using UnityEngine;


/// <summary>
/// 小飞龙Agent，负责小飞龙的行动
/// </summary>
public class MeleeAgent_dog : MeleeAgent
{
	protected override void Awake()
	{
		base.Awake();
		_hasHurtAni = false;
	}

    protected override void InitEventTimers()
    {
        base.InitEventTimers();

        if (_botAIConfig != null)
        {
            _evtTimers[13].Reset();
            _evtTimers[13].Enable(false);
        }
    }

}
