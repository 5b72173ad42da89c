/*
 * Flies a helicopter along its route with one HOTween path tween that also turns it to face along
 * the path, in place of the base NavMeshAgent stepping. StartMove builds a speed-based linear path
 * over every route position and limits playback to the first segment. Each finished segment either
 * fires the triggers on the reached waypoint or advances to the next segment, and reaching the
 * last waypoint kills the tween. Pause halts the tween and Resume plays the following segment.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class HelicopterMoveAgent : VehicleMoveAgent
{    
    public float moveDuration = 10.0f;

    protected Helicopter _helicopter;

    protected Tweener _moveTweener;

    /// <summary>
    /// Base Awake is not called, so the inherited agent field remains null and base.Disable leaves
    /// it alone.
    /// </summary>
    protected override void Awake()
    {
        _helicopter = GetComponent<Helicopter>();
    }

    public override void StartMove()
    {
        _pause = false;

        _helicopter.PlayMove();

        _currentMoveIndex = 1;

        TweenParms parms = new TweenParms();
        // OrientToPath turns the helicopter to face its travel direction along each segment.
        parms.Prop ("position", new Holoville.HOTween.Plugins.PlugVector3Path (_route.PathPositions,PathType.Linear).OrientToPath());
        parms.OnStepComplete(OnPathTweenStepComplete);
        // With speed-based timing moveDuration is a speed, so a longer segment takes longer; the
        // tweener is kept alive after completion so UsePartialPath can reuse it.
        parms.SpeedBased(true);
        parms.AutoKill(false);
        _moveTweener = HOTween.To(transform, moveDuration, parms);
        _moveTweener.UsePartialPath(_currentMoveIndex - 1, _currentMoveIndex);
    }

    public override void Pause()
    {
        _pause = true;
        _startPauseTime = Time.time;
        _moveTweener.Pause();
    }

    public override void Resume()
    {
        if (_currentMoveIndex < _route.wayPoints.Length - 1)
        {
            _helicopter.PlayMove();
            _pause = false;
            _moveTweener.UsePartialPath(_currentMoveIndex, _currentMoveIndex + 1);
            _currentMoveIndex++;
        }
        else
        {
            StopMove();
        }
    }

    private void OnPathTweenStepComplete()
    {
        if (_pause)
        {
            return;
        }

        // Triggers on the reached waypoint take precedence and the index does not move; without
        // them the following segment plays, e.g. index 2 of 5 waypoints moves to segment 2 to 3.
        WayPointTrigger[] triggers = _route.wayPoints[_currentMoveIndex].GetComponents<WayPointTrigger>();
        if (triggers.Length > 0)
        {
            for (int i = 0; i < triggers.Length; i++)
            {
                triggers[i].OnTrigger(triggers[i].GetComponent<WayPoint>(), gameObject);
            }
        }
        else if (_currentMoveIndex < _route.wayPoints.Length - 1)
        {
            int preMoveIndex = _currentMoveIndex;
            _currentMoveIndex++;
            _moveTweener.UsePartialPath(preMoveIndex, _currentMoveIndex);
        }
        else
        {
            StopMove();
        }
    }

    private void StopMove()
    {
        _pause = false;
        HOTween.Kill(_moveTweener);
    }

    public override void Disable()
    {
        base.Disable();
        _moveTweener.enabled = false;
    }

    /// <summary>
    /// Overrides the base waypoint stepping so that only the tween moves the helicopter.
    /// </summary>
    protected override void Update()
    {
        if (_route == null)
        {
            return;
        }

        if (!_pause)
        {
            return;
        }
    }
}
