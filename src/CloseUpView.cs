/** = 特写界面(特写镜头用)
 */
using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Plays camera close-ups that arrive through EventDispatcher: "NormalCloseUp" for level events,
/// and "CloseUp" and "GameEnd" for game-end shots. _cameraMoveType is the state Update acts on.
/// Follow turns the camera toward the target each frame, and Return waits for the FOV tween to
/// settle before NormalCloseUpEnd hands control back. Timed steps use Invoke, which counts scaled
/// time. Multiplying each delay by the Time.timeScale read at scheduling makes it last about that
/// many real seconds, as long as the scale stays unchanged.
/// </summary>
public class CloseUpView : MonoBehaviour {
    /// <summary>
    /// Unknown means idle, Follow means steering toward the target, and Return means waiting for
    /// the FOV tween to finish.
    /// </summary>
    public enum CameraMoveType
    {
        Unknown,
        Follow,
        Return
    };

    /// <summary>
    /// InitParameters overwrites these public settings from every PlayerCloseUpEvent, so inspector
    /// values matter only until the first close-up.
    /// </summary>
    public float _eventBlendInTime;
    public float _eventBlendOutTime;
    public float _eventCloseUpDuration = 3f;
    public float _eventCloseUpFov;
    public float _cameraSpeed = 4f;
    public bool _playTipSound;
    public AudioClip _tipEventSound;
    public float _tipEventSoundDuration;
    public float _tipEventBackgroundSoundScale;
    public float _tipEventSoundDelayTime;
    public bool _displayTipText;
    public string _tipText;
    public float _tipTextDuiation;
    public float _gameEventTimeScale;
    public float _disableDamageDelay;
    public float _eventMinDistance;
    public float _eventMinCloseUpEndFov;
    public float _eventFovModules;    
    public bool _hideAvatar;

    /// <summary>
    /// Only y is written here, to 1.5 or 1.3 when the target is the local player. Nothing resets
    /// it, so the offset carries over to later close-ups of other pawns.
    /// </summary>
    public Vector3 _cameraTargetOffset;

    private Pawn _cameraTarget;
    private Vector3 _cameraStartPos;
    private Vector3 _playerPosition;
    private Vector3 _cameraStartForward;
    private Vector3 _cameraStartUp;
    private Vector3 _cameraStartRight;
    private float _cameraRotationSpeed              = 0f;
    private CameraMoveType _cameraMoveType          = CameraMoveType.Unknown;
    private Vector3 _targetPosition;
    /// <summary>
    /// Set only by HandleCloseUpNormal. GetCameraTargetPosition uses it only when _cameraTarget is
    /// null.
    /// </summary>
    private CloseUpFocus _closeUpFocus = null;
    private bool _isWin = false;
    
    /// <summary>
    /// Handlers are registered in Awake and removed in OnDestroy, so they live exactly as long as
    /// this component.
    /// </summary>
    private void Awake()
    {
        RegisterEvent();
    }

    private void OnDestroy()
    {
        UnRegisterEvent();
    }

    private void RegisterEvent()
    {
        EventDispatcher.RegEvent("CloseUp", this.CloseUp);
        EventDispatcher.RegEvent("GameEnd", this.GameEnd);
        EventDispatcher.RegEvent("NormalCloseUp", this.NormalCloseUp);
        EventDispatcher.RegEvent("StopCloseUp", this.StopCloseUp);
    }

    private void UnRegisterEvent()
    {
        EventDispatcher.UnRegEvent("CloseUp", this.CloseUp);
        EventDispatcher.UnRegEvent("GameEnd", this.GameEnd);
        EventDispatcher.UnRegEvent("NormalCloseUp", this.NormalCloseUp);
        EventDispatcher.UnRegEvent("StopCloseUp", this.StopCloseUp);
    }

    /// <summary>
    /// Returning to Unknown also makes a pending CameraReturnCallbackFunc return at its guard
    /// without starting the return phase.
    /// </summary>
    object[] StopCloseUp(bool hasCallback, object[] options)
    {
        _cameraMoveType = CameraMoveType.Unknown;
        return null;
    }

    object[] CloseUp(bool hasCallback, object[] options)
    {
        PlayerCloseUpEvent closeUpEvent = options[0] as PlayerCloseUpEvent;
        // options[1] must be a boxed bool; the unboxing cast throws otherwise.
        _isWin = (bool)options[1];
        HandleCloseUpEvent(closeUpEvent);
        NotifyGameEnd();
        // After blend-in plus close-up duration, the end-of-game flow in
        // HandleCloseUpGameEndOnBlendOut runs.
        Invoke("HandleCloseUpGameEndOnBlendOut", (_eventBlendInTime + _eventCloseUpDuration) * Time.timeScale);
        return null;
    }

    object[] GameEnd(bool hasCallback, object[] options)
    {
        PVEUIManager.Instance.HideBattleControl();
        ((ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer)).StopFire();
        NotifyGameEnd();
        // options[1] must be a boxed float. This path never sets _isWin, so it reuses the value
        // from the last CloseUp, or false if there was none.
        float delayTime = (float)options[1];
        Invoke("HandleCloseUpGameEndOnBlendOut", delayTime * Time.timeScale);
        return null;
    }

    /// <summary>
    /// In challenge games the level manager is not told here; HandleCloseUpGameEndOnBlendOut routes
    /// those through ChallengeManager instead.
    /// </summary>
    private void NotifyGameEnd()
    {
        if(!GlobalMiscData.Instance.isChallengeGame())
            PVELevelManager.Instance.EndGame(this._isWin);
    }

    object[] NormalCloseUp(bool hasCallback, object[] options)
    {
        PlayerCloseUpEvent closeUpEvent = options[0] as PlayerCloseUpEvent;
        HandleCloseUpNormal(closeUpEvent);
        return null;
    }

    private void Update()
    {
        UpdateCameraFollow();
        UpdateTimeLimitWarning();
        UpdateBossSpawnCloseUpTimer();
    }

    void UpdateCameraFollow()
    {
        switch (_cameraMoveType)
        {
            case CameraMoveType.Unknown:
                break;
            // This turns the camera's forward toward the target at _cameraRotationSpeed degrees
            // per second, converted to radians. For example, 90°/s with deltaTime 0.02 gives
            // 90/180·π·0.02 ≈ 0.031 rad, about 1.8°. Under 1° of difference it snaps exactly onto
            // the target direction. The camera's position is not moved here.
            case CameraMoveType.Follow:
                Vector3 dstCameraDir = ((GetCameraTargetPosition()) - (PVECameraController.Instance.transform.position)).normalized;
                PVECameraController.Instance.transform.forward =
                    Vector3.Angle(dstCameraDir, PVECameraController.Instance.transform.forward) >= 1f
                        ? Vector3.RotateTowards(PVECameraController.Instance.transform.forward, dstCameraDir,
                            (_cameraRotationSpeed / 180f) * (float)Math.PI * Time.deltaTime, 0f)
                        : dstCameraDir;
                break;

            // Return state: the close-up ends once the controller reports an FOV step of nearly
            // zero, meaning the blend-out FOV tween has finished.
            default:
                if (Mathf.Abs(PVECameraController.Instance.FovStep) < 0.001f)
                {
                    NormalCloseUpEnd();
                }
                break;
        }
    }

    void UpdateTimeLimitWarning()
    {
    }

    void UpdateBossSpawnCloseUpTimer()
    {
    }
    
    /// <summary>
    /// Uses the target pawn plus _cameraTargetOffset when there is one, otherwise the focus point
    /// without the offset, otherwise the world origin.
    /// </summary>
    Vector3 GetCameraTargetPosition()
    {
        Vector3 pos = Vector3.zero;
        if (_cameraTarget != null)
        {
            pos = pos = _cameraTarget.gameObject.transform.position + _cameraTargetOffset;
        }
        else if (_closeUpFocus != null)
        {
            pos = _closeUpFocus.gameObject.transform.position;
        }

        return pos;
    }
    
    /// <summary>
    /// Copies every setting from the event, including _cameraSpeed. Both handlers then overwrite
    /// _cameraSpeed with a speed derived from distance.
    /// </summary>
    void InitParameters(PlayerCloseUpEvent closeUpEvent)
    {
        _eventBlendInTime = closeUpEvent.BlendInTime;
        _eventBlendOutTime = closeUpEvent.BlendOutTime;
        _eventCloseUpDuration = closeUpEvent.CloseUpDuration;
        _eventCloseUpFov = closeUpEvent.CloseUpFov;

        _playTipSound = closeUpEvent.PlayTipSound;
        _tipEventSound = closeUpEvent.tipSound;
        _tipEventSoundDuration = closeUpEvent.TipSoundDuration;
        _tipEventBackgroundSoundScale = closeUpEvent.BackgroundSoundScale;
        _tipEventSoundDelayTime = closeUpEvent.TipSoundDelayTime;

        _displayTipText = closeUpEvent.DisplayTipText;
        _tipText = closeUpEvent.TipText;
        _tipTextDuiation = closeUpEvent.TipTextDuration;

        _gameEventTimeScale = closeUpEvent.GameEventTimeScale;

        _disableDamageDelay = closeUpEvent.DiableDamageDelay;

        _eventMinDistance = closeUpEvent.MinDistance;
        _eventMinCloseUpEndFov = closeUpEvent.MinCloseUpEndFov;
        _eventFovModules = closeUpEvent.FovModules;

        _hideAvatar = closeUpEvent.HideAvatar;

        _cameraSpeed = closeUpEvent.CameraSpeed;
    }

    /* 对特写事件做出相应 */
    void HandleCloseUpEvent(PlayerCloseUpEvent closeUpEvent)
    {
        InitParameters(closeUpEvent);
        if (_cameraTarget != closeUpEvent.targetPawn)
        {
            _cameraTarget = closeUpEvent.targetPawn;
        }

        GameRoot.SetTimeScale(_gameEventTimeScale);
        PVEUIManager.Instance.HideBattleControl();

        _cameraStartForward = PVECameraController.Instance.gameObject.transform.forward;
        _cameraStartUp = PVECameraController.Instance.gameObject.transform.up;
        _cameraStartRight = PVECameraController.Instance.gameObject.transform.right;
        // _cameraTarget is dereferenced here, so the event must carry a target pawn or this line
        // throws.
        Vector3 dstPos = _cameraTarget.gameObject.transform.position;

        Vector3 diff = (dstPos - PVECameraController.Instance.gameObject.transform.position);
        // Speeds are chosen so the move finishes in the blend-in time. For example, 12 units with
        // blend-in 0.5 at time scale 0.4 gives 12 / 0.2 = 60 units per second. The rotation speed
        // is the angle divided by the same span.
        _cameraSpeed = diff.magnitude / (_eventBlendInTime * Time.timeScale);
        diff = diff.normalized;
        _cameraRotationSpeed = Vector3.Angle(diff, _cameraStartForward) / (_eventBlendInTime * Time.timeScale);
        PVECameraController.Instance.LockCamera();

        if (closeUpEvent.targetPawn != ActorManager.Instance.LocalPlayer)
        {
        }
        else
        {
            _cameraTargetOffset.y = 1.5f;
        }

        _cameraMoveType = CameraMoveType.Follow;
        // On this path the start position is the player's position; HandleCloseUpNormal uses the
        // camera's position instead.
        _cameraStartPos = ActorManager.Instance.LocalPlayer.gameObject.transform.position;

        float dstFov = 1f;
        if (_cameraTarget != null)
        {
            Vector3 d = _cameraTarget.transform.position - ActorManager.Instance.LocalPlayer.transform.position;
            // The FOV narrows as the target gets farther: minDistance ÷ distance × minEndFov ×
            // modules. For example, 5 / 10 × 30 × 1 = 15. Below 0.001 units of distance the ratio
            // term is dropped, to avoid dividing by zero.
            dstFov = d.magnitude >= 0.001f ? _eventMinDistance / d.magnitude * _eventMinCloseUpEndFov * _eventFovModules : _eventMinCloseUpEndFov * _eventFovModules;
        }
        else if (_targetPosition.magnitude > 0.1f)
        {
            Vector3 d = _targetPosition - ActorManager.Instance.LocalPlayer.transform.position;
            dstFov = d.magnitude >= 0.001f ? _eventMinDistance / d.magnitude * _eventMinCloseUpEndFov * _eventFovModules : _eventMinCloseUpEndFov * _eventFovModules;
        }
        PVECameraController.Instance.ChangeFOV(dstFov, true, _eventBlendInTime * Time.timeScale);

        ((ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer)).StopFire();
    }

    /// <summary>
    /// The game is paused first. In a challenge, a dead player with revives left sees the revival
    /// panel, whose callback notifies game end and ends the challenge. A dead player with no
    /// revives left ends the challenge directly. A living player marks the level complete. Outside
    /// challenges, the level manager decides whether to show the result.
    /// </summary>
    void HandleCloseUpGameEndOnBlendOut()
    {
        GameRoot.Instance.PauseGame();
        if (GlobalMiscData.Instance.isChallengeGame())
        {
            if (!ActorManager.Instance.LocalPlayer.IsAlived)
            {
                if (ChallengeDataManager.Instance.leftRiviveTime > 0)
                {
                    PVEUIManager.Instance.ShowRevival(() =>
                    {
                        TaskManager.NotifyGameEnd(null);
                        ChallengeManager.Instance.EndChallenge();
                    });
                }
                else
                {
                    ChallengeManager.Instance.EndChallenge();
                }
            }
            else
            {
                ChallengeManager.Instance.LevelComplete = true;

                // Award stages resume the game before CheckLevelFinish; other stages check first
                // and resume afterwards.
                if (ChallengeManager.Instance.CurrentStageType == StageType.Award)
                {
                    GameRoot.Instance.ResumeGame();
                    ChallengeManager.Instance.CheckLevelFinish();
                }
                else
                {
                    ChallengeManager.Instance.CheckLevelFinish();
                    GameRoot.Instance.ResumeGame();
                }
                
                
            }
        }
        else
        {
            PVELevelManager.Instance.TryShowResult(RequestFrom.CloseUp, this._isWin);
        }
    }

    /// <summary>
    /// Scheduled by HandleCloseUpNormal for after blend-in plus duration. The guard lets
    /// StopCloseUp cancel the return phase.
    /// </summary>
    void CameraReturnCallbackFunc()
    {
        if (_cameraMoveType == CameraMoveType.Unknown)
            return;

        PVECameraController.Instance.OnCloseUp = false;
        GameRoot.Instance.ResumeGame();
        _cameraMoveType = CameraMoveType.Return;

        Vector3 playerPosition = ActorManager.Instance.LocalPlayer.transform.position;
        _playerPosition = playerPosition;

        // Rebuilds the camera's resting position from the start axes saved at close-up start, the
        // controller's current offsets and the player's present position.
        _cameraStartPos = playerPosition - _cameraStartForward * PVECameraController.Instance.CurrentDistanceOffset + _cameraStartUp * PVECameraController.Instance.CurrentHorizontalOffset + _cameraStartRight * PVECameraController.Instance.CurrentVerticalOffset;

        _cameraSpeed = (_cameraStartPos - PVECameraController.Instance.transform.position).magnitude / _eventBlendOutTime;
        _cameraRotationSpeed = (PVECameraController.Instance.gameObject.transform.forward - _cameraStartForward).magnitude / _eventBlendOutTime;

        // The blend-out time is passed unscaled here, unlike the scaled blend-in. Return state
        // then waits for this tween to finish.
        PVECameraController.Instance.ChangeFOV(PVECameraController.Instance.DefaultFOV, true, _eventBlendOutTime);
    }

    void NormalCloseUpEnd()
    {
        // Set first so that Update stops calling this method on later frames.
        _cameraMoveType = CameraMoveType.Unknown;

        GameRoot.Instance.ResumeGame();

        PVEUIManager.Instance.ShowCrossHair();

        PVECameraController cc = PVECameraController.Instance;
        float originalCameraYAngle = cc.transform.eulerAngles.y;
        float originalCameraXAngle = cc.transform.eulerAngles.x;
        // eulerAngles.x lies in 0–360. Values above 180 become negative pitch, so 350 becomes −10,
        // which is then passed negated as 10.
        if (originalCameraXAngle > 180.0) originalCameraXAngle -= 360;
        AIPlayerBase avatarAI = (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase);

        cc.SetBaseCameraRotation(originalCameraYAngle, -originalCameraXAngle);
        cc.UnLockCamera();

        ActorManager.Instance.LocalPlayer.AIAgent.SetVisible(true);
        PVEUIManager.Instance.control.gameObject.SetActive(true);

        GameRoot.Instance.EnableDamageOnPlayer();

        // Restores the standing FOV only when the avatar is standing, choosing the sniper FOV if
        // the master weapon is a sniper gun. avatarAI comes from an as-cast and is used without a
        // null check.
        if (avatarAI.IsStanded())
        {
            if (avatarAI._weaponManager.MasterWeapon.IsSnipeGun())
            {
                cc.ChangeFOV(cc.SniperFOV, true, 0.02f);
            }
            else
            {
                cc.ChangeFOV(cc.StandFOV, true, 0.02f);
            }
        }
        // The end event is sent 0.02 s later, in scaled time, after the short FOV change has been
        // started.
        Invoke("SendNormalCloseUpEndEvent", 0.02f);
    }

    private void SendNormalCloseUpEndEvent()
    {
        EventDispatcher.SendEvent("NormalCloseUpOver");
    }

    private void PlayTipSound()
    {
        ActorManager.Instance.LocalPlayer.AIAgent.PlayTipSound(this._tipEventSound);
    }

    /// <summary>
    /// Starts a level-event close-up. Player damage stays disabled until NormalCloseUpEnd enables
    /// it again.
    /// </summary>
    void HandleCloseUpNormal(PlayerCloseUpEvent closeUpEvent)
    {
        InitParameters(closeUpEvent);
        if (_cameraTarget != closeUpEvent.targetPawn)
        {
            _cameraTarget = closeUpEvent.targetPawn;
            // The head position and focus are cached only when the target changes; repeating a
            // close-up on the same pawn reuses the cached values.
            _targetPosition = (_cameraTarget as ActionController).GetHeadPostion();
            _closeUpFocus = _cameraTarget.GetComponentInChildren<CloseUpFocus>();
        }

        GameRoot.Instance.DisableDamageOnPlayer();
        GameRoot.SetTimeScale(_gameEventTimeScale);
        AIPlayerBase localPlayerAIAgent = (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase);
        localPlayerAIAgent.StopFire();
        localPlayerAIAgent.StopAllSkill();

        Text tipTextComponent = PVEUIManager.Instance.indicator.billBoard;
        // Shows the billboard text for _tipTextDuiation, scaled like the other delays;
        // TipTextCallback hides it again.
        if (tipTextComponent != null && _tipText != string.Empty)
        {
            tipTextComponent.gameObject.SetActive(true);
            tipTextComponent.text = _tipText;
            Invoke("TipTextCallback", _tipTextDuiation * Time.timeScale);
        }

        if (_playTipSound)
        {
            // This delay is not multiplied by Time.timeScale, so it runs in scaled seconds as
            // given.
            Invoke("PlayTipSound", _tipEventSoundDelayTime);
        }

        _cameraStartForward = PVECameraController.Instance.gameObject.transform.forward;
        _cameraStartUp = PVECameraController.Instance.gameObject.transform.up;
        _cameraStartRight = PVECameraController.Instance.gameObject.transform.right;
        Vector3 dstPos = _cameraTarget.gameObject.transform.position;

        if (_closeUpFocus == null)
        {
            _closeUpFocus = _cameraTarget.GetComponentInChildren<CloseUpFocus>();
        }

        // When the target has a CloseUpFocus child, the speeds are computed toward that point
        // instead of the pawn's root.
        if (_closeUpFocus)
        {
            dstPos = _closeUpFocus.gameObject.transform.position;
        }

        Vector3 diff = (dstPos - PVECameraController.Instance.gameObject.transform.position);
        _cameraSpeed = diff.magnitude / (_eventBlendInTime * Time.timeScale);
        diff = diff.normalized;
        _cameraRotationSpeed = Vector3.Angle(diff, PVECameraController.Instance.gameObject.transform.forward) / (_eventBlendInTime * Time.timeScale);
        PVECameraController.Instance.LockCamera();

        // Hides the local avatar and the control UI when another pawn is the subject;
        // NormalCloseUpEnd shows both again.
        if (closeUpEvent.targetPawn != localPlayerAIAgent.AcOwner)
        {
            localPlayerAIAgent.SetVisible(false);
            PVEUIManager.Instance.control.gameObject.SetActive(false);
        }
        else
        {
            localPlayerAIAgent.SetVisible(true);
            _cameraTargetOffset.y = 1.3f;
        }

        _cameraMoveType = CameraMoveType.Follow;
        _cameraStartPos = PVECameraController.Instance.gameObject.transform.position;

        // After blend-in plus duration, CameraReturnCallbackFunc starts the return to the player's
        // view.
        Invoke("CameraReturnCallbackFunc", (_eventBlendInTime + _eventCloseUpDuration) * Time.timeScale);

        float dstFov = 1f;
        Vector3 diff2 = new Vector3(0,0,0);
        if (_cameraTarget != null)
        {
            diff2 = _targetPosition - localPlayerAIAgent.transform.position;
        }
        else if (_targetPosition.magnitude > 0.1f)
        {
            diff2 = _targetPosition - localPlayerAIAgent.transform.position;
        }

        // Uses the same FOV formula as HandleCloseUpEvent, but measured to the cached head
        // position.
        dstFov = diff2.magnitude >= 0.001 ? _eventMinDistance / diff2.magnitude * _eventMinCloseUpEndFov * _eventFovModules : _eventMinCloseUpEndFov * _eventFovModules;
        PVECameraController.Instance.ChangeFOV(dstFov, true, _eventBlendInTime * Time.timeScale);

        // Cleared in CameraReturnCallbackFunc when the return phase begins.
        PVECameraController.Instance.OnCloseUp = true;

        PVEUIManager.Instance.crosshairMng.HideAllCrosshairs();

        // The start event goes out 0.02 s later, in scaled time, after the camera has been locked
        // and the FOV tween started.
        Invoke("SendNormalCloseUpEvent",0.02f);
    }

    private void SendNormalCloseUpEvent()
    {
        EventDispatcher.SendEvent("NormalCloseUpStart");
    }

    private void TipTextCallback()
    {
        Text tipTextComponent = PVEUIManager.Instance.indicator.billBoard;
        if (tipTextComponent != null)
        {
            tipTextComponent.gameObject.SetActive(false);
        }
    }

}
