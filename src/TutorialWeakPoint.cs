/*
 * Tutorial phase that hangs an indicator prefab above the most recently spawned unit. Start
 * instantiates the indicator hidden, parents it under the PVE UI manager and registers with
 * TaskLevel for events. OnUnitSpawn receives spawns and records each one as the target. Each
 * Update then projects the target's position into UI space and moves the indicator there. Update
 * also reads the local player's AI target.
 */
using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.AI;

public class TutorialWeakPoint : TutorialPhaseBase
{
	private GameObject _indicator;
    private GameObject _targetObject;
    float _autoMoveCameraTime = 0.0f;

    /// <summary>
    /// This field initializer runs when the phase object is constructed, so the local player must
    /// already exist. The "as" cast gives null when the agent is not an AIPlayerBase.
    /// </summary>
    AIPlayerBase player = Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
    public override void Start(GameObject prefab, TutorialManager manager)
    {
		base.Start(prefab, manager);
        _indicator = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        // Parenting is skipped when no UI manager exists; the null check below then ends the start.
        if (PVEUIManager.Instance != null)
        {
            _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        }
        _indicator.SetActive(false);
        TaskLevel.Instance.AddEventListener(this);
        if (PVEUIManager.Instance == null)
        {
            return;
        }
        TaskLevel.Instance.AddEventListener(this);
	}

    public override void Update()
    {
        base.Update();
        var pawn = player.Target;
        if (pawn)
        {
            // Example: a 90 degree angle between the camera forward and the target direction gives
            // 1.5.
            _autoMoveCameraTime = Mathf.Abs(Vector3.Angle(PVECameraController.Instance.transform.forward, pawn.transform.position - PVECameraController.Instance.transform.position)) / 60;

            var see = pawn.GetComponentInChildren<CloseUpFocus>();

            _autoMoveCameraTime = 0;
        }

        // Only the latest spawn is tracked. Once it dies, the indicator is hidden.
        if (_targetObject != null && _targetObject.GetComponent<Pawn>().IsAlived && _indicator != null)
        {
            if (!_indicator.activeSelf)
            {
                _indicator.SetActive(true);

            }
            // The point is taken 1.8 units above the target's pivot. It is projected to screen
            // space by the world camera and then back into world space by the UI camera, so the
            // indicator lines up with the unit on the UI canvas.
            Vector3 wsp = PVECameraController.Instance.Core.WorldToScreenPoint(_targetObject.transform.position + new Vector3(0, 1.8f, 0));
            wsp = PVECameraController.Instance.UICamera.ScreenToWorldPoint(wsp);
            _indicator.transform.position = wsp;
        }
        else if (_indicator != null && _indicator.activeSelf)
        {
            _indicator.SetActive(false);
        }
    }
    
    public override void OnUnitSpawn(EventArgs args)
	{
        // args must be a SpawnEventArgs; any other type makes e null and the next line throws.
        // Each spawn replaces the previous target, and the target must carry a Pawn component for
        // Update.
        SpawnEventArgs e = args as SpawnEventArgs;
        _targetObject = e.spawn;
	}

}
