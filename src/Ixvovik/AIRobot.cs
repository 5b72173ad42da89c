/*
 * AIRobot drives a bot in alternating cycles between the Firing and Hiding states of its owner's
 * state machine, with timing done in a coroutine. Init must supply the owner before the
 * "PlayerQuit" event arrives, because that event starts the loop and the loop reads the owner
 * every frame. Stop ends the loop at its next iteration.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// AI robot.
/// </summary>
namespace Ixvovik
{
	public class AIRobot : MonoBehaviour 
	{
		/// <summary>
		/// Seconds between state switches.
		/// </summary>
		public float _actionTime = 5.0f;
		public float _fireTime = 0.1f;
		
		float _actionLastTime = 0.0f;
		float _fireLastTime = 0.0f;
		
		ActionController _acOwner = null;
		AIClient _aiOwner = null;
		
		bool _isActive = false;

		public bool IsActive
		{
			get
			{
				return _isActive;
			}
		}

		/// <summary>
		/// The handler is registered at Awake, so the loop can start whenever "PlayerQuit" is sent
		/// after this.
		/// </summary>
		void Awake () 
		{
			EventDispatcher.RegEvent("PlayerQuit", new EventDispatcher.OnEvent(OnPlayerQuit));
		}

		void OnDestroy()
		{
			EventDispatcher.UnRegEvent("PlayerQuit", new EventDispatcher.OnEvent(OnPlayerQuit));
		}
		
		public void Init(AIClient owner)
		{
			_aiOwner = owner;
			_acOwner = _aiOwner.AcOwner;
		}

		/// <summary>
		/// The _isActive guard keeps repeated events from starting a second coroutine.
		/// </summary>
		object[] OnPlayerQuit(bool needCallBack, object[] options)
		{
			if (!_isActive)
			{
				_isActive = true;
				
				StartCoroutine(UpdateAI ());
			}

			return null;
		}
		
		public void Stop()
		{
			_isActive = false;
		}
		
		/// <summary>
		/// Per-frame loop: it switches state every _actionTime seconds and, while Firing, calls
		/// FireAction every _fireTime seconds.
		/// </summary>
		IEnumerator UpdateAI()
		{
			while (_isActive)
			{
				_actionLastTime += Time.deltaTime;
				
				if (_actionLastTime >= _actionTime)
				{
					SwitchState();
					_actionLastTime = 0.0f;
				}
				
				if (_acOwner._aiAgent.StateMech.CurrentState == AI_STATE.Firing)
				{
					_fireLastTime += Time.deltaTime;

					if (_fireLastTime >= _fireTime)
					{
						FireAction();
						_fireLastTime = 0.0f;
					}
				}
				
				yield return null;
			}
		}
		
		// 切换AI状态
		void SwitchState()
		{
			
			// Firing flips to Hiding and Hiding flips to Firing; any other state except Move goes
			// to Hiding.
			AI_STATE currState = _acOwner._aiAgent.StateMech.CurrentState;
			
			if (currState == AI_STATE.Firing)
			{
				CrouchAction();
			}
			else if (currState == AI_STATE.Hiding)
			{
				StartFireAction();
			}
			else
			{
				if (currState != AI_STATE.Move)
					CrouchAction();
			}
		}
		
		// 走到下一个掩体
		void MoveToObStacle()
		{
			// Random.Range with ints excludes the upper bound, so condition is 0, 1 or 2, and 0
			// means no move.
			int condition = Random.Range(0, 3);
			if (condition != 0)
			{
				// The first element returned by the event is read as the destination point.
				object[] options = EventDispatcher.SendEvent("NextHeroPoint", new object[]{condition});
				Vector3 targetPoint = (Vector3)options[0];
				
				_aiOwner.MoveTo(targetPoint);
			}
		}
			
		void CrouchAction()
		{
			_acOwner._aiAgent.StateMech.SetNextState(AI_STATE.Hiding, false);
		}
			
		// 设置开始射击
		void StartFireAction()
		{
			_acOwner._aiAgent.StateMech.SetNextState(AI_STATE.Firing, false);
		}
		
		// 射击
		void FireAction()
		{
			if (ActorManager.Instance.LocalPlayer._aiAgent.StateMech.CurrentState != AI_STATE.Dead)
			{
			}
		}
	}
}
