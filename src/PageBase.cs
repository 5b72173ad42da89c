/*
 * Base for full-screen UI pages that PageManager shows and hides. On awake it collects the child
 * Animators that have a PageEnter or PageExit state on the base layer. Enter plays the enter
 * states; Exit plays the exit states and, once they finish, runs OnExit and then the caller's
 * callback. The private message methods at the bottom turn the end of the enter animation into
 * disabling the enter Animators, and the end of the exit animation into the stored callback.
 * Subclasses override Init, OnEnter, OnExit and GetSaveOptions as hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageBase : MonoBehaviour
{
    /// <summary>
    /// Filled by OnAwake; one Animator can sit in both lists when it has both states.
    /// </summary>
    protected List<Animator> enterAnis = new List<Animator>();
    protected List<Animator> exitAnis = new List<Animator>();

    protected float enterAniDelaySecs = 0.01f;
    protected float exitAniDurationSecs = 0.1f;

    /// <summary>
    /// Set by OnExitAnimation and cleared by Enter, so an enter animation that ends after the exit
    /// has begun leaves the enter Animators running.
    /// </summary>
    private bool _isOnExiting = false;
    /// <summary>
    /// Completion action kept from the latest OnExitAnimation call and run by OnPageExitEnd; it is
    /// not cleared after running, so each further call runs it again.
    /// </summary>
    private System.Action _exitCallback;


   private void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// Re-enables every collected Animator, undoing OnEnterAnimationEnd, so a page that is hidden
    /// rather than destroyed comes back with working Animators.
    /// </summary>
    protected virtual void OnDisable()
    {
        for (int i = 0; i < enterAnis.Count; ++i)
        {
            enterAnis[i].enabled = true;
        }
        for (int i = 0; i < exitAnis.Count; ++i)
        {
            exitAnis[i].enabled = true;
        }
    }

    public virtual void OnAwake()
    {
        enterAnis.Clear();
        exitAnis.Clear();

        // Passing true includes inactive children, so Animators under objects hidden at awake are
        // still found.
        Animator[] anis = transform.GetComponentsInChildren<Animator>(true);
        int layerIdx = 0;
        int enterAniStateHash = Animator.StringToHash("Base Layer.PageEnter");
        int exitAniStateHash = Animator.StringToHash("Base Layer.PageExit");
        for (int i = 0; i < anis.Length; ++i )
        {
            if (anis[i].HasState(layerIdx, enterAniStateHash))
                enterAnis.Add(anis[i]);
            if (anis[i].HasState(layerIdx, exitAniStateHash))
                exitAnis.Add(anis[i]);
        }
    }


    public virtual void Init(params object[] options)
    {

    }
    public virtual void Close()
    {
    }

    /// <summary>
    /// 获取在清除page时需要保存的参数
    /// </summary>
    /// <returns></returns>
    public virtual object[] GetSaveOptions()
    {
        // Null tells PageManager.SaveCurPageData to keep the options the page was opened with.
        return null;
    }

    public void Enter()
    {
        _isOnExiting = false;

        // OnEnter runs before the animations start, so a subclass can set up its content first.
        OnEnter();
        OnEnterAnimation();
    }

    public void Exit(System.Action exitCallback)
    {
        // OnExit and the caller's callback run when an exit animation fires the
        // PageBaseExitEnd event, or at once when the page has no exit animation.
        OnExitAnimation(() =>
        {
            // OnExit runs before the caller's callback, so the page finishes its own cleanup
            // before PageManager hides or destroys it.
            OnExit();

            if (exitCallback != null)
            {
                exitCallback();
            }
        }
        );
    }
    public virtual object[] OnEvent(params object[] paras)
    {
        return null;
    }

    protected virtual void OnEnter()
    {

    }

    /// <summary>
    /// 页面退出时不会销毁会隐藏此page
    /// </summary>
    protected virtual void OnExit()
    { }

    /// <summary>
    /// 页面销毁时退出时会销毁
    /// </summary>
    protected virtual void OnDestroy()
    {
        // OnExit also runs here, so a page that is exited and then destroyed sees OnExit twice.
        OnExit();
    }

    protected virtual void OnEnterAnimation()
    {
        int enterAniStateHash = Animator.StringToHash("Base Layer.PageEnter");
        for (int i = 0; i < enterAnis.Count; ++i )
        {
            // Enabling first matters because OnEnterAnimationEnd may have disabled this Animator
            // after the previous entry.
            enterAnis[i].enabled = true;
            enterAnis[i].Play(enterAniStateHash);
        }

    }

    protected virtual void OnExitAnimation(System.Action aniCompleted)
    {
        int exitAniStateHash = Animator.StringToHash("Base Layer.PageExit");
        for (int i = 0; i < exitAnis.Count; ++i)
        {
            exitAnis[i].enabled = true;
            exitAnis[i].Play(exitAniStateHash);
        }

        _isOnExiting = true;
        _exitCallback = aniCompleted;
        // With no exit Animators nothing would fire PageBaseExitEnd, so the callback runs at once,
        // inside this call.
        if (exitAnis.Count == 0)
        {
            OnPageExitEnd();
        }
    }

    /// <summary>
    /// 页面进入动画播放进间播放完回调
    /// 如果页面不做离开是关闭动画 disable 必须注意 需要手工调用此方法
    /// 已方便清楚page时直接关闭动画
    /// </summary>
    protected virtual void OnEnterAnimationEnd()
    {
        if (!_isOnExiting)
        {
            for (int i = 0; i < enterAnis.Count; ++i)
            {
                enterAnis[i].enabled = false;
            }
        }
    }

    protected virtual void OnExitAnimationEnd()
    {
    
    }


    /// <summary>
    /// Runs as a coroutine on this component, so the callback waits on scaled time and needs the
    /// GameObject to be active when started.
    /// </summary>
    protected void DelayCallFunc(float secs, System.Action callBack)
    {
        StartCoroutine(Delay(secs, callBack));
    }

    IEnumerator Delay(float  secs, System.Action callBack)
    {
        yield return new WaitForSeconds(secs);
        callBack();
    }

    /////////////////////消息事件///////////////
    private void PageBaseEnterStart()
    {
    }

    /// <summary>
    /// These private methods have no callers in this class; they are reached by name as animation
    /// events.
    /// </summary>
    private void PageBaseEnterEnd()
    {
        OnEnterAnimationEnd();
    }

    private void PageBaseExitStart()
    {

    }

    private void PageBaseExitEnd()
    {
        OnPageExitEnd();
    }

    private void   OnPageExitEnd()
    {
        if (_exitCallback != null)
        {
            _exitCallback();
        }
    }
}
