/*
 * Runs a boss that moves through three behavior trees as it loses health, and sends its first
 * otherwise fatal hit with the blood lock set. OnHit passes damage to the base, then switches to
 * tree 1 below 15% health while the boss stands still, and to tree 2 when hit points fall under 2;
 * after that, hits are ignored.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Ixvovik;

public class AIBoss_Eye : BotAgent {
	private int _stepAI;
	public bool hasSetInvincibale;
	public float changEffectDelay = 2f;
	protected override void Awake () 
	{
		_groupId = GROUP_ID.Enemy;
		base.Awake();
	}
	
	protected override void OnBorn ()
	{
		base.OnBorn();
		
		_acOwner._hitPoint.SetMinValue( 1 );
		_acOwner.SelfUIAgent.ShowPanel();
	}
	
	protected override void InitEventTimers ()
	{
		base.InitEventTimers();
		if (_botAIConfig != null)
		{
			_evtTimers[14].Enable(true);
		}
	}
	
	public override void OnHit (Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, UnityEngine.GameObject hitPart = null, bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0, bool needLockBlood = false)
	{
		if (_stepAI < 2) {
			// hasSetInvincibale lets only one fatal hit be sent with needLockBlood true; later
			// fatal hits go through unlocked. Strike effects are dropped in both branches.
			if (checkThisDamageWillBeDie(damage) && !hasSetInvincibale) {
				hasSetInvincibale = true;
				base.OnHit(attack, damage, hitPoint, hitDir, type, hitPart, isCrit, StrikeType.None, 0f, true);
			} else {
				base.OnHit(attack, damage, hitPoint, hitDir, type, hitPart, isCrit, StrikeType.None, 0f);
			}
			
			if (_acOwner.IsAlived && _stepAI == 0 && _acOwner._hitPoint.PercentsValue < 0.15f && !isMoving()) {
				_stepAI = 1;
				ChangeToAI(_stepAI);
				SharedGameObject obj = _curBt.GetVariable("AttackPos") as SharedGameObject;
				if (obj != null) {
					obj.Value = GameObject.Find("BossBornPoint");
				}
				Restart();
			}
			
			if (_acOwner.IsAlived && _stepAI == 1 && _acOwner._hitPoint.Value < 2) {
				_stepAI = 2;
				ChangeToAI(_stepAI);
				Restart();
			}
		}
	}
	
	/// <summary>
	/// Does not restart the tree; each caller calls Restart after setting variables.
	/// </summary>
	protected void ChangeToAI(int idx)
	{
		_curBt.DisableBehavior(false);
		_curBt = _btGroups[idx];
	}
}
