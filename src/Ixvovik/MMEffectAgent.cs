/*
 * Plays audio, particle and camera effects grouped under named statuses set in the inspector.
 * Awake indexes each status into three lists by when-play stage, which PlayWhenStart,
 * PlayWhenEvent and PlayWhenEnd read; Play and Stop instead scan the status array and act on every
 * effect regardless of stage. PlayEffect dispatches on the handler's type, and looping audio
 * handlers are recorded in _effectList so StopEffect and StopAll can stop them later. Particle and
 * camera playback return null and are not recorded.
 */
using System;
using System.Collections.Generic;

namespace Ixvovik
{
[Serializable]
public class MMEffect
{
    /// <summary>
    /// Selects which PlayWhenX call fires an effect; Play ignores this and fires all of them.
    /// </summary>
    public enum WhenPlayType
    {
        START = 1,
        EVENT = 2,
        END = 3
    }

    public EffectHandler handler;
    public bool isLoop;
    /// <summary>
    /// Passed to particle and camera playback as their position source.
    /// </summary>
    [UnityEngine.HeaderAttribute("--- Just For ParticleEffect To Set Postion ---")]
    public UnityEngine.Transform transform;
    public WhenPlayType whenPlay = WhenPlayType.START;

    /// <summary>
    /// Passed only to camera playback.
    /// </summary>
    [UnityEngine.HeaderAttribute("--- cameraEffect use ---")]
    public bool isActor = true;
}

[Serializable]
public class MMEffectStatus
{
    public string statusName;
    public MMEffect[] MMEffects;
}

/// <summary>
/// Multi-Media
///  Audio-Visual
///  控制音频效果/操作效果/摄像机效果
/// </summary>
public class MMEffectAgent : HObject, HLAgent
{
    protected ActionController _acOwner;
    public MMEffectStatus[] MMEffectStatuses;

    //每个状态下的播放效果
    private Dictionary<string, Dictionary<MMEffect.WhenPlayType, List<MMEffect>>> _effectsWhenPlay;

    /// <summary>
    /// Handlers currently tracked for stopping; only PlayAudio adds to it, and only for looping
    /// clips.
    /// </summary>
    private List<EffectHandler> _effectList = new List<EffectHandler>();

	protected override void Awake()
    {
        base.Awake();
        // Must run before any PlayWhenX call, which reads the dictionary; a null status array
        // leaves it empty so every lookup logs a warning.
        InitWhenPlayDic();
    }

    public void Init(HObject owner)
    {
        _acOwner = owner as ActionController;         
    }
 
    private void InitWhenPlayDic()
    {
        _effectsWhenPlay = new Dictionary<string, Dictionary<MMEffect.WhenPlayType, List<MMEffect>>>();
        if (MMEffectStatuses != null)
        {
            for (int i = 0; i < MMEffectStatuses.Length; i++)
            {
                //<WhenPlayType, List<MMEffect>>
                var dic = new Dictionary<MMEffect.WhenPlayType, List<MMEffect>>();
                List<MMEffect> eList = new List<MMEffect>();
                List<MMEffect> eListWhenEvent = new List<MMEffect>();
                List<MMEffect> eListWhenEnd = new List<MMEffect>();

                // Each status needs a non-null MMEffects array or this loop throws.
                for (int j = 0; j < MMEffectStatuses[i].MMEffects.Length; j++)
                {
                    MMEffect mme = MMEffectStatuses[i].MMEffects[j];
                    if (mme.whenPlay == MMEffect.WhenPlayType.START)
                    {
                        eList.Add(mme);
                    }
                    else if (mme.whenPlay == MMEffect.WhenPlayType.END)
                    {
                        eListWhenEnd.Add(mme);
                    }
                    else if (mme.whenPlay == MMEffect.WhenPlayType.EVENT)
                    {
                        eListWhenEvent.Add(mme);
                    }
                }

                dic.Add(MMEffect.WhenPlayType.START, eList);
                dic.Add(MMEffect.WhenPlayType.EVENT, eListWhenEvent);
                dic.Add(MMEffect.WhenPlayType.END, eListWhenEnd);

                // Dictionary.Add throws on a duplicate statusName, while GetEffectsWithStatus
                // would return the first match.
                _effectsWhenPlay.Add(MMEffectStatuses[i].statusName,dic);
            }
        }
    }

    //删除播放列表，销毁，用池优化用
    private void ClearEffectWhenPlay()
    {
        _effectsWhenPlay.Clear();
        // After destruction the dictionary is null, so PlayWithWhen would throw if called.
        _effectsWhenPlay = null;
    }

    void OnDestroy()
    {
        ClearEffectWhenPlay();
    } 

	//直接播放某个MMEffect类里的状态
    public void Play(string status)
    {
        // Plays every effect of the status, START, EVENT and END alike.
        MMEffect[] allMMEffects = GetEffectsWithStatus(status);

        if (allMMEffects == null)
            return;

        for (int i = 0; i < allMMEffects.Length; i++)
        {
            PlayEffect(allMMEffects[i]);  
        }
    }

    public void Stop(string status)
    {
        MMEffect[] allMMEffects = GetEffectsWithStatus(status);
        if (allMMEffects == null)
            return;

        for (int i = 0; i < allMMEffects.Length; i++)
        {
            // StopEffect acts only on handlers present in _effectList, so effects never recorded
            // are left as is.
            StopEffect(allMMEffects[i].handler);
        }
    }

    public void PlayWhenStart(string status)
    {
        // Whitespace-only names are ignored; a null name throws at Trim.
        if (status.Trim() == string.Empty)
            return;
        PlayWithWhen(status, MMEffect.WhenPlayType.START);
    }

    public void PlayWhenEvent(string status)
    {
        if (status.Trim() == string.Empty)
            return;
        PlayWithWhen(status, MMEffect.WhenPlayType.EVENT);
    }

    public void PlayWhenEnd(string status)
    {
        if (status.Trim() == string.Empty)
            return;
        PlayWithWhen(status, MMEffect.WhenPlayType.END);
    }

    /// <summary>
    /// 根据Event类型播放 MMEffect 中的内容
    /// </summary>
    /// <param name="status">MMEffect的状态名</param>
    /// <param name="playType">播放类型</param>
    private void PlayWithWhen(string status, MMEffect.WhenPlayType playType)
    {
        Dictionary<MMEffect.WhenPlayType, List<MMEffect>> wheDic;
        _effectsWhenPlay.TryGetValue(status, out wheDic);

        if (wheDic != null)
        {
            // Safe indexer: every status got all three stage keys, possibly with empty lists.
            List<MMEffect> eList = wheDic[playType];
            for(int i =0;i<eList.Count;i++)
            {
                PlayEffect(eList[i]);
            }
        }
        else
        {
            // Unknown status names only log; nothing plays.
            UnityEngine.Debug.LogWarning(string.Format("the mmeffect id : {0} not exist!!", status));
        }
    }

    public EffectHandler PlayEffect(MMEffect e)
    {
        // Throws if the configured handler is null.
        EffectHandler.EffectTypes type = e.handler.EffectType;
        EffectHandler eHandler = e.handler;

        switch (type)
        {
            case EffectHandler.EffectTypes.TypeAudio:
                eHandler = PlayAudio(e.handler,e.isLoop);
                break;
            case EffectHandler.EffectTypes.TypeParticle:
                eHandler = PlayParticle(e.handler, e.transform, e.isLoop);
                break;
            case EffectHandler.EffectTypes.TypeCamera:
                eHandler = PlayCamera(e.handler, e.transform, e.isActor);
                break;
            default:
                UnityEngine.Debug.LogError("MMeffect's EffectType error");
                break;
        }

        // Returns the handler from the type-specific player, or the configured one unchanged on an
        // unknown type.
        return eHandler;
    }

    public bool StopEffect(EffectHandler eh)
    {
        bool sucess = false;
        // Untracked handlers report false without touching AudioManager.
        if (!_effectList.Contains(eh))
            return sucess;

        switch (eh.EffectType)
        {
            case EffectHandler.EffectTypes.TypeAudio:
                AudioManager.Instance.StopEffect(eh);
                sucess = true;
                break;
            // Particles are only dropped from tracking; nothing stops them here.
            case EffectHandler.EffectTypes.TypeParticle:
                sucess =  true;
                break;
            // Camera handlers leave sucess false, so they stay in _effectList.
            case EffectHandler.EffectTypes.TypeCamera:
                break;
            default:
                UnityEngine.Debug.LogError("MMeffect's EffectType error");
                sucess =  false;
                break;
        }

        if (sucess)
        {
            _effectList.Remove(eh);
            UnityEngine.Debug.Log("EffectList Removed. Count = " + _effectList.Count);
        }

        return sucess;
    }

    /// <summary>
    /// Walks backward because StopEffect removes entries; camera handlers are never removed and
    /// remain afterward.
    /// </summary>
    public void StopAll()
    {
        //倒序消除，停掉每个播放
        for (int i = _effectList.Count - 1; i >= 0; i--)
        {
            StopEffect(_effectList[i]);
        }
    }

    /// <summary>
    /// 播放声音 处理好效果，加入列表等等？
    /// </summary>
    /// <param name="eh"></param>
    /// <returns></returns>
    private EffectHandler PlayAudio(EffectHandler eh,bool isLoop)
    {
        EffectHandler ehPlayed = null;
        // Plays at full volume; the returned handler is what gets tracked.
        ehPlayed = AudioManager.Instance.PlayEffect(eh, isLoop, 1.0f);

        // One-shot clips are not tracked, and the same handler is never added twice.
        if (isLoop && !_effectList.Contains(ehPlayed))
        {
            _effectList.Add(ehPlayed);
            UnityEngine.Debug.Log("EffectList Added. Count = " + _effectList.Count);        
        }

        return ehPlayed;
    }

    /// <summary>
    /// 播放粒子效果
    /// </summary>
    /// <param name="eh"></param>
    /// <returns></returns>
    private EffectHandler PlayParticle(EffectHandler eh,UnityEngine.Transform t, bool isLoop)
    { 
        // Always null, so callers of PlayEffect get null for particle effects.
        return null;
    }

    private EffectHandler PlayCamera(EffectHandler eh, UnityEngine.Transform t, bool isActor)
    {
        return null;
    }

    private MMEffect[] GetEffectsWithStatus(string statusName)
    {
        MMEffect[] status = null;
        // Linear search; the first status with a matching name wins, and a null array throws.
        for (int i = 0; i < MMEffectStatuses.Length; i++)
        {
            if (MMEffectStatuses[i].statusName == statusName)
            {
                status = MMEffectStatuses[i].MMEffects;
                break;
            }
        }
        return status;
    }
}
}
