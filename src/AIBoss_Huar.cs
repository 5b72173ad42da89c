/*
 * Runs a three-stage boss that ends by exploding and killing the local player. OnBorn does its own
 * setup without the base, keeps the boss invincible through the born and provocation animations,
 * and OnAniOver then starts tree group 0. Each Update compares health with the stage rates. At
 * changeToStage2HpRate it enters Stage2; at changeToStage3HpRate a roar plays first, then Stage3
 * sends the boss along the "Route" object. Reaching the path end in Stage3, or the round indicator
 * running out, triggers the explosion; _isBoomed limits the effect and the player kill to one
 * time.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Ixvovik;

public class AIBoss_Huar : BotAgent
{
	public enum BehaviorState
	{
		Stage1,
		Stage2,
		Stage3,
	}
	
	/// <summary>
	/// Countdown seconds used when a StartTimmer waypoint passes no options.
	/// </summary>
	const float CHANGE_TO_STAGE3_BEFORE_TIME = 15f;

	public GameObject explodeEffectPrefab;
	
	public float changeToStage2HpRate = 0.5f;
	public float changeToStage3HpRate = 0.1f;
	
	BehaviorState _curBehaviorState;
	RoundIndicator _indicator;
	bool _isRoarAniEnd;
	bool _isInMoveToBoom;
	bool _isBoomed;
	
	protected override void OnBorn ()
	{
		if (_groupId == GROUP_ID.Enemy)
		{
			// Added to the alive list here because base.OnBorn is not called.
			Pawn.AlivedPawns.Add(_acOwner);
		}
		
		_acOwner.SetInvincible(true, 100.0f);
		
		//初始化身体
		_weaponManager.Init(_acOwner, _acOwner._hand);
		
		//初始化UI
		_acOwner.SelfUIAgent.CanvasTransfrom = _uiManager.GetComponent<RectTransform>();
		_acOwner.SelfUIAgent.Init(_acOwner);
		
		//初始化技能
		InitWeapons();
		//初始化Timer
		InitEventTimers();

		_weaponManager.EnableMaster();
		
		_localPlayer = ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase;
		
		string strBotName = Ixvovik.Localization.Instance.GetText(_acOwner.ConfigData.name);
		_acOwner.SelfUIAgent.SetBotName(strBotName,
										_acOwner.ConfigData.level,
										_acOwner.ConfigData.titleColor
										);
		
		_acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);
		
		_stateMech.SetNextState(AI_STATE.Born);
		_acOwner.SelfUIAgent.InitRoundIndicator();
		_indicator = _acOwner.SelfUIAgent.RoundIndicator;
		// TimeOverHandler is unsubscribed again in OnDie.
		_indicator.onFinished += TimeOverHandler;
		
		_curBehaviorState = BehaviorState.Stage1;
		if (_curBt != null)
		{
			// The tree stays off until the provocation animation finishes.
			_curBt.DisableBehavior();
		}
	}
	
	public override void OnAniOver ()
	{
		//创建完毕后进入Idle状态
		if( _stateMech.CurrentState == AI_STATE.Born )
		{
			_stateMech.SetNextState( AI_STATE.Provocation );
		}
		else if( _stateMech.CurrentState == AI_STATE.Provocation )
		{
			_acOwner.SetInvincible(false, 100.0f);
			
			if (_btGroups.ContainsKey(0))
			{
				_curBt = _btGroups[0];
				Assert.Be(_curBt != null, "the bot not have one ai behavior tree");
				Restart();
			}
		}
		else if (_stateMech.CurrentState == AI_STATE.Roar)
		{
			// Read by CheckChangeBehaviorTree to move from the roar into Stage3.
			_isRoarAniEnd = true;
		}
	}
	
	protected override void Update ()
	{
		base.Update();
		CheckChangeBehaviorTree();
	}
	
	protected override void OnTaskEnter (AI_STATE state)
	{
		//出生
		if (state == AI_STATE.Born )
		{
			if (botSndEffect != null) botSndEffect.PlaySpawnSound();
			this.AniAgent.CrossFade("Base.Born", 0.1f);//播放出生动画
		}else if( state == AI_STATE.Provocation ){
			this.AniAgent.CrossFade("Base.Provocation", 0.1f);//播放挑衅动画
		}
		else if (state == AI_STATE.Roar)
		{
			if (botSndEffect != null) botSndEffect.playCreazySound();
			this.AniAgent.CrossFade("Base.Roar", 0.1f);//播放大吼动画
		}
		
		base.OnTaskEnter(state);
	}
	
	void MakeAllBotsDie ()
	{
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
		{
			return;
		}
		
		TaskLevel.Instance.StopSpawnEnemy();
		System.Collections.Generic.List<Pawn> bots = Pawn.AlivedPawns;
		while (bots.Count > 0)
		{
			bots[0].killSelf();
		}
	}
	
	void CheckChangeBehaviorTree()
	{
		if (_curBehaviorState == BehaviorState.Stage3)
		{
			return;
		}
		
		switch (_curBehaviorState)
		{
		case BehaviorState.Stage1:
			if (AcOwner.HpPercent <= changeToStage2HpRate)
			{
				ChangeBehaviorState(BehaviorState.Stage2);
			}
	    	break;
			
		case BehaviorState.Stage2:
			// Until the roar animation ends, each frame below the rate disables the tree and
			// requests the Roar state; the first check after it ends switches to Stage3. Example
			// with rate 0.1 and health 0.08: roar first, then Stage3.
			if (AcOwner.HpPercent <= changeToStage3HpRate && !_isRoarAniEnd)
			{
				_curBt.DisableBehavior();
				_stateMech.SetNextState(AI_STATE.Roar);
			}
			else if (AcOwner.HpPercent <= changeToStage3HpRate && _isRoarAniEnd)
			{
				_isInMoveToBoom = true;
				ChangeBehaviorState(BehaviorState.Stage3);
			}
			break;
			
		default:
			break;
		}
	}
	
	void ChangeBehaviorState(BehaviorState state)
	{
		if (state == _curBehaviorState)
		{
			return;
		}
		
		_curBehaviorState = state;
		OnChangeBehavior ();
		
		_curBt.enabled = false;
		BehaviorManager.instance.DisableBehavior (_curBt);
		// The enum value is the _btGroups key: Stage2 uses tree 1 and Stage3 tree 2.
		_curBt = _btGroups[(int) _curBehaviorState];
		
		if (state == BehaviorState.Stage3)
		{
			SharedGameObject routeObj = _curBt.GetVariable ("Route") as SharedGameObject;
			routeObj.Value = GameObject.Find ("Route");
		}
		
		Restart ();
	}
	
	public override void OnWayPointTrigger(WayPointTriggerType type, WayPoint point, params object[] options)
	{	
		switch (type)
		{
		case WayPointTriggerType.StartTimmer:
			if (options.Length > 0)
			{
				// options[0] must be a boxed float; a boxed double or int fails this cast.
				float time = (float) options[0];
				OnStartTimmer(point, time);
			}
			else
			{
				OnStartTimmer(point, CHANGE_TO_STAGE3_BEFORE_TIME);
			}
			break;
		}
		
		// Checked after the switch, so MovePathEnd explodes the boss only once Stage3 has begun.
		if (type == WayPointTriggerType.MovePathEnd && _isInMoveToBoom)
		{
			BoomToDie();
		}
	}
	
	void OnStartTimmer(WayPoint point, float secs)
	{
		_acOwner.SelfUIAgent.ShowRoundIndicator();
		_indicator.Begin(secs);
	}
	
	public override void OnDie (bool isSuicide = false)
	{
		base.OnDie(isSuicide);
		ShowBoomEffect();
		
		// ShowBoomEffect above sets _isBoomed, so later BoomToDie calls return at once and the
		// player is not killed by the boss's own death.
		_indicator.Cancel();
		_indicator.onFinished -= TimeOverHandler;
		_indicator = null;
		
		MakeAllBotsDie ();
	}
	
	void TimeOverHandler()
	{
		BoomToDie();
	}
	
	void KillPlayer()
	{
		// 10000 damage to the chest, with the boss as attacker.
		ActorManager.Instance.LocalPlayer.OnHit(_acOwner, 10000.0f, _acOwner.cachedTr.position, Vector3.zero, BodyType.Chest);
	}
	
	void BoomToDie()
	{
		if (_isBoomed)
		{
			return;
		}
		
		ShowBoomEffect();
		KillPlayer();
	}
	
	void ShowBoomEffect()
	{
		if (_isBoomed)
		{
			return;
		}
		
		_isBoomed = true;
		
		GameObject go = gameObject;
		// The boss is deactivated before the effect is spawned; the effect goes back to the pool
		// after 1.5 seconds.
		go.SetActive(false);
		
		GameObject boomGo = PoolUtils.Spawn(explodeEffectPrefab, 
											cachedTr.position, 
											Quaternion.identity,
											EPoolType.Effect);
		
		PoolUtils.Despawn(boomGo, 1.5f, EPoolType.Effect);
	}
}
