/*
 * ActionBase is a Unity component for one animated action of an AIAgent, and its lifecycle runs
 * Awake, Init, OnActionEnter, repeated OnActionUpdate, then OnAniOver/OnActionEnd or OnActionQuit.
 * AttackBase adds facing the target, effects and an optional slowed close-up tied to a "SlowTime"
 * callback. HSkillConfig chains ActionConfigs into a combo whose Index is clamped before it is
 * read.
 */
using UnityEngine;

namespace Ixvovik
{
public class ActionBase : MonoBehaviour {

    public string _name;
    public string _aniName;
	protected int _aniCode;
	
	// owner
	protected AIAgent _aiOwner;
	public bool _movebyManual;
	public float _maxSpeed;
	public int _hitCount;
	
	public AnimationCurve _moveSpeedCurve;
	
	[Header("Parameters for mmeffect---------------------------------")]
	public string _effectId;
	
	protected virtual void Awake()
	{
		// The hash targets a state inside the Animator's Base layer, so _aniName must match that
		// state's name.
		_aniCode = Animator.StringToHash("Base." + _aniName);
	}

	public virtual void Init( HObject owner)
	{
		// A non-AIAgent owner leaves _aiOwner null.
		_aiOwner = owner as AIAgent;
	}

	/// <summary>
	/// With manual movement, speed is the curve sampled at the animation play time, scaled by
	/// _maxSpeed, and the owner moves along its facing direction.
	/// </summary>
	public virtual void OnActionEnter()
	{
		PlayAnimation ();
		if (_movebyManual)
		{
			_aiOwner.AcOwner._speed.Value = _maxSpeed * _moveSpeedCurve.Evaluate(_aiOwner.AcOwner._aniAgent.GetPlayTime(0));
			_aiOwner.AcOwner._moveAgent.Move(_aiOwner.cachedTr.forward, -2);
		}
	}
	public virtual void OnActionUpdate()
	{
		if (_movebyManual)
		{
			_aiOwner.AcOwner._speed.Value = _maxSpeed * _moveSpeedCurve.Evaluate(_aiOwner.AcOwner._aniAgent.GetPlayTime(0));
			_aiOwner.AcOwner._moveAgent.Move(_aiOwner.cachedTr.forward, -2);
		}
	}
	public virtual void PlayAnimation()
	{
		 _aiOwner.AcOwner._aniAgent.Play(_aniCode, 0, 1.0f);
	}
	public virtual void OnActionEnd()
	{
		
	}
	/// <summary>
	/// An animation finishing is handled the same way as the action ending.
	/// </summary>
	public virtual void OnAniOver()
	{
		OnActionEnd ();
	}
	/// <summary>
	/// Quitting stops movement but does not call OnActionEnd.
	/// </summary>
	public virtual void OnActionQuit()
	{
		_aiOwner.AcOwner._moveAgent.StopMove();
	}
	public virtual void OnActionEvent(ActionEvent evt)
	{
		
	}
}

public class AttackBase : ActionBase
{
	public bool _needCloseUp;
	public string _bulletID;
	protected override void Awake ()
	{
		base.Awake ();
	}
	/// <summary>
	/// Faces the target only when one exists; the start effect plays either way.
	/// </summary>
	public override void OnActionEnter ()
	{
		base.OnActionEnter ();
		
		if (_aiOwner.Target != null)
		{
			_aiOwner.AcOwner._moveAgent.FaceTo(_aiOwner.Target.cachedTr);
		}
		_aiOwner.AcOwner.EffectAgent.PlayWhenStart(_effectId);
		
		if (_needCloseUp)
		{
			ShowCloseUp();
		}
	}
	public override void OnActionEnd ()
	{
		base.OnActionEnd ();
		_aiOwner.AcOwner.EffectAgent.PlayWhenEnd(_effectId);
	}
	/// <summary>
	/// The event effect plays for every event type, not only ATTACK.
	/// </summary>
	public override void OnActionEvent (ActionEvent evt)
	{
		base.OnActionEvent (evt);
		if (evt == ActionEvent.ATTACK)
		{
			
		}
		_aiOwner.AcOwner.EffectAgent.PlayWhenEvent(_effectId);
	}
	/// <summary>
	/// OnTimeOver runs as the "SlowTime" callback, which restores the camera and world.
	/// </summary>
	protected virtual void ShowCloseUp()
	{
		// 转慢时间
		EventDispatcher.SendEventWithCallBack("SlowTime", new EventDispatcher.OnEventCallBack(OnTimeOver), true, new object[]{0.1f, 1.5f});
		// 播放特写的特效
		_aiOwner.AcOwner.EffectAgent.Play("LookAt");
		// 显示黑背景
		EventDispatcher.SendEvent("ShowCloseUp");
	}
	
	/// <summary>
	/// Unregisters itself first, so the callback is handled once per close-up.
	/// </summary>
	public object[] OnTimeOver(object[] options)
	{
		EventDispatcher.UnRegCallBackEvent("SlowTime", new EventDispatcher.OnEventCallBack(OnTimeOver));
		// 特写相机看向玩家
		EventDispatcher.SendEvent("LookAtHero");
		// 显示世界
		EventDispatcher.SendEvent("ShowWorld");
		
		return null;
	}
	
	/// <summary>
	/// Drops the callback in case the object is destroyed before the slow time ends.
	/// </summary>
	void OnDestroy()
	{
		EventDispatcher.UnRegCallBackEvent("SlowTime", new EventDispatcher.OnEventCallBack(OnTimeOver));
	}
}




public enum ACTION_TODO
{
    Goto = 0,
    Waitting,
}
public enum ACTION_CONDITION
{
    TIME_OUT = 0,
    WAIT_FINISH,
    OTHER_CONDITION,
}
[System.Serializable]
public class ActionJumpCondition
{
	public int _targetAttack;
    public ACTION_TODO _actionTodo;
    public ACTION_CONDITION _actionConditions;
    public int _param1;
    public float _param2;
}

[System.Serializable]
public class ActionConfig
{
    public string _name;
    public ActionJumpCondition _attackCondition;

    public ActionBase _action { get; set; }
}


[System.Serializable]
public class HSkillConfig
{
    public string _name;
    public ActionConfig[] _actions;
    public float _cdTime;
    public float _damageScale;

    public int Index { get; set; }
    public AttackBase GetAttackByIdx(int idx)
    {
        // Out-of-range indexes are clamped, e.g. 5 with three actions picks index 2. The cast
        // throws if the stored action is not an AttackBase.
        idx = Mathf.Clamp(idx, 0, _actions.Length - 1);
        return (AttackBase)_actions[idx]._action;
    }
    
	// get the current attack
	public AttackBase GetCurrentAttack()
    {
        // Clamping writes back into Index, so a GotoNext past the end leaves Index on the last
        // action.
        Index = Mathf.Clamp(Index, 0, _actions.Length - 1);
        return (AttackBase)_actions[Index]._action;
    }

    public bool AtEnd
    {
        // True when Index is the last slot or beyond, e.g. Index 2 of three actions.
        get { return Index + 1 >= _actions.Length;}
    }

    public void Reset()
    {
        Index = 0;
    }

    public AttackBase GotoNext(int nextCombo)
    {
        Index = nextCombo;
        return GetCurrentAttack();
    }
}
}
