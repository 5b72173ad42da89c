/*
 * Runs a boss with a default tree and an escape tree. OnBorn looks up the escape point and the
 * escape path named in the bot's database record. If the boss is alive and not already escaping,
 * Escape stops the current tree, starts tree group 1 and binds those two objects to its variables.
 * When a path ends during the escape, the task manager is told the boss escaped. On death, outside
 * Challenge mode, spawning stops and every alive pawn is killed.
 */
using BehaviorDesigner.Runtime;

public class AIBoss_MrJ : BotAgent
{
	public enum BehaviorTreeGroup
	{
		Default,
		Escape,
	}
	
	protected BehaviorTreeGroup _currentGroupType;
	
	UnityEngine.GameObject _escapeWayPoint = null;
	UnityEngine.GameObject _escapePath = null;
	
	protected override void OnBorn ()
	{
		base.OnBorn ();
		
		// A missing object is only logged; Escape then binds null.
		Ixvovik.BotBase bot = Ixvovik.DAO<Ixvovik.BotBase>.GetById(_acOwner.ConfigData.dbid);
		_escapeWayPoint = UnityEngine.GameObject.Find(bot.szActionAttackPos);
		if (_escapeWayPoint == null)
		{
			UnityEngine.Debug.LogError( string.Format("没有配置逃跑 de point : {0}", bot.szActionAttackPos) );
		}
		
		_escapePath = UnityEngine.GameObject.Find(bot.szRoute);
		if (_escapePath == null)
		{
			UnityEngine.Debug.LogError( string.Format("没有配置逃跑 de path : {0}", bot.szRoute) );
		}
		
		_currentGroupType = BehaviorTreeGroup.Default;
	}
	
	public override void OnWayPointTrigger(WayPointTriggerType type, WayPoint point, params object[] options)
	{
		if( type == WayPointTriggerType.MovePathEnd)
		{
			OnMoveEnd(point as AIAttackPosition);
			// The end of the escape path is the boss getting away.
			if (_currentGroupType == BehaviorTreeGroup.Escape)
			{
				TaskEventData eventData = new TaskEventData();
				eventData.victim = _acOwner;
				TaskManager.Instance.OnBossEscape(eventData);
			}
		}
	}
	
	public void Escape ()
	{
		// The switch happens once; later calls return early.
		if (_currentGroupType == BehaviorTreeGroup.Escape)
			return;
		
		if (! _acOwner.IsAlived)
			return;
		
		OnChangeBehavior();
		_curBt.DisableBehavior ();
		
		_currentGroupType = BehaviorTreeGroup.Escape;
		
		if (null != _btGroups[1])
		{
			_curBt = _btGroups[1];
			BehaviorManager.instance.RestartBehavior(_curBt);
			_curBt.enabled = true;
			
			SharedGameObject point = _curBt.GetVariable("EscapePosition") as SharedGameObject;
			if (point != null)
			{
				point.SetValue(_escapeWayPoint);
			}
			
			SharedGameObject path = _curBt.GetVariable("EscapePath") as SharedGameObject;
			if (path != null)
			{
				path.SetValue(_escapePath);
				// The flag is set only when the tree has an EscapePath variable.
				_isEnterMoveStart = true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("没有配置逃跑的AI树!");
		}
	}
	
	public override void OnDie (bool isSuicide = false)
	{
		base.OnDie(isSuicide);
		MakeAllBotsDie ();
	}
	
	void MakeAllBotsDie ()
	{
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
		{
			return;
		}
		
		TaskLevel.Instance.StopSpawnEnemy();
		System.Collections.Generic.List<Pawn> bots = Pawn.AlivedPawns;
		// Ends only when killSelf removes each pawn from AlivedPawns.
		while (bots.Count > 0)
		{
			bots[0].killSelf();
		}
	}
}
