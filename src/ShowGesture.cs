/*
 * Action that plays a gesture chosen by the agent's gesture type. OnStart switches the state
 * machine and takes the animation length, OnUpdate runs until that time passes, and OnEnd always
 * returns the agent to Idle.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;

[TaskCategory("HFire")]
[TaskDescription("非常骚的手势")]
public class ShowGesture : HAction
{
    /// <summary>
    /// Returns the wait in seconds: 1.7 for a sender gesture, and 1.0 for roger or any other type,
    /// where other types leave the state unchanged.
    /// </summary>
    public float OnAnimStart()
    {
        if (_aiAgent._gestureType == GestureType.Sender)
        {
            _aiAgent.StateMech.SetNextState(AI_STATE.Gesture);
            return 1.7f;
        }
        else if (_aiAgent._gestureType == GestureType.Roger)
        {
            _aiAgent.StateMech.SetNextState(AI_STATE.Roger);
            return 1.0f;
        }

        return 1.0f;
    }

    public void OnAnimEnd()
    {
        _aiAgent.StateMech.SetNextState(AI_STATE.Idle);
    }

    float _startTime = 0.0f;
    float _duration = 3f;
    public override void OnEnd()
    {
        OnAnimEnd();
    }
    public override void OnStart()
    {
        _startTime = UnityEngine.Time.time;
        _duration = OnAnimStart();
    }



    public override TaskStatus OnUpdate()
    {
        if (UnityEngine.Time.time - _startTime < _duration)
        {
            return TaskStatus.Running;
        }

        return TaskStatus.Success;
    }
}
