/**　关卡特写管理
 */
using UnityEngine;

/* 关卡特写触发器 */
public class LevelCloseUpEventTrigger : LevelEventTrigger
{
    /// <summary>
    /// When false, the close-up is skipped if the level already has a highest score above zero.
    /// </summary>
    public bool isFixedCutscene;
    public float delayTime;					///	动画片段的整体延迟时间
    public float blendInTime;				/// 特写镜头的眼前拉动的时间
    public float cutscenesDuration;			/// 特写镜头的持续时间
    public float cutscenesFov;				/// 特写镜头过程中的fov
    public float blendOutTime;				/// 特写镜头的拉回的时间
    public bool isPlayTipSound;				/// 是否播放提示音,播放的时间与blendInTime同步
    public AudioClip tipSound;				/// 特写镜头要播放的提示音
    public float tipSoundDelayTime;			/// 提示音播放延迟 对应播放提示音的时机
    public float tipSoundDuration;			/// 特写镜头要播放的持续时间
    public float backgroundSoundScale;		///	特写镜头播放提示音时的比例
    public bool isDisplayTipText;			///	是否显示文字提示，显示文字同播放音乐音时机
    public string tipText;					///	特写镜头提示文字内容
    public float tipTextDuiation;			///	文字显示时长
    public float gameEventTimeScale;		///	缩放量
    public float distanceScale;
    public float minCutscenesEndFov;
    public float minDistance;
    public float fovModules;
    public float cameraSpeed;
    public float disableDamageDelay;        ///延长特写时间

    public bool forceEndCutscene = false;   ///关卡事件是否强制结束特写。如果false，执行该关卡事件时会等待特写结束

    protected float startTime;
    protected float startRealTime;
    protected float totalTime;
    protected bool bPlayed = false;

    protected Pawn myPawn;

    public bool OneForever = false;

    /// <summary>
    /// Disables the trigger if this stage was already won. totalTime is the whole sequence; for
    /// example, delay 1 + blend-in 0.5 + duration 2 + blend-out 0.5 = 4 s.
    /// </summary>
    protected override void Start()
    {
        if(StageManager.Instance.IsStageLevelWin(SectionManager.Instance.CurLevelId))
        {
            // 若之前已通关该stage, 则不执行关卡特写事件
            this.enabled = false;
        }

        myPawn = this.gameObject.GetComponent<Pawn>();
        // Counting starts one frame late. Update treats a startTime of zero or less as not yet
        // started.
        startTime = Time.time + Time.deltaTime;
        startRealTime = Time.unscaledTime + Time.unscaledDeltaTime;
        totalTime = delayTime + blendInTime + cutscenesDuration + blendOutTime;
    }

    void Update ()
    {
        // The delay is measured in scaled time, while the forced end below uses unscaled time.
        if(!bPlayed && startTime>0f && Time.time-startTime > delayTime)
        {
            if(!isFixedCutscene)
            {
                int highestScore = StageManager.Instance.GetHighestScore(SectionManager.Instance.CurLevelId);
                if (highestScore > 0)
                {
                    this.bPlayed = true;
                    
                    return;
                }
            }

            Play();
            
        }

        // Without forceEndCutscene nothing more runs here, and Play has already disabled the
        // component.
        if (!forceEndCutscene)
            return;

        // With forceEndCutscene, the trigger disables itself after totalTime real seconds, whether
        // or not the close-up played.
        if (startRealTime > 0f && Time.unscaledTime - startRealTime > totalTime)
        {
            if (this.bPlayed)
            {
            }
            this.enabled = false;
        }
    }

    /// <summary>
    /// Sends this pawn as the target of a "NormalCloseUp" event, the name CloseUpView registers its
    /// handler for, carrying the inspector settings.
    /// </summary>
    private void Play()
    {
        // 关卡事件特写提示
        EventDispatcher.SendEvent("NormalCloseUp", new PlayerCloseUpEvent(CloseUpType.GameEvent, myPawn)
        {
            BlendInTime = blendInTime,
            BlendOutTime = blendOutTime,
            CloseUpDuration = cutscenesDuration,
            CloseUpFov = cutscenesFov,
            PlayTipSound = isPlayTipSound,
            tipSound = tipSound,
            TipSoundDuration = tipSoundDuration,
            TipSoundDelayTime = tipSoundDelayTime,
            BackgroundSoundScale = backgroundSoundScale,
            DisplayTipText = isDisplayTipText,
            TipTextDuration = tipTextDuiation,
            GameEventTimeScale = gameEventTimeScale,
            DistanceScale = distanceScale,
            MinDistance = minDistance,
            MinCloseUpEndFov = minCutscenesEndFov,
            FovModules = fovModules,
            CameraSpeed = cameraSpeed,
            DiableDamageDelay = disableDamageDelay
        }, null);

        // Latched so the close-up is sent only once.
        bPlayed = true;
        if (!forceEndCutscene)
        {
            this.enabled = false;
        }
    }
}
