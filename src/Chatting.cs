/*
 * Slides a chat panel from OutPsition to InPsition over duration when UI_Chat_Move is sent, and
 * plays the up and down animations through a UIAniAgent. The Talk button sends that event instead
 * of starting the slide itself, so the slide always runs through OnEnterAni.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Chatting : WidgetBase {
    IEnumerator _moveAni;
    IEnumerator _RankAni;
    [SerializeField] RectTransform ChatPanel;
    RectTransform _rectTrans;
    public Vector2 OutPsition;
    public Vector2 InPsition;
    float _elapse;
    public float duration;
    [Header ("----- Ani -----")]
    public UIAniAgent _aniAgent;
    /// <summary>
    /// Registered in Awake and removed in OnDestroy, so the handler lives as long as the object.
    /// </summary>
    void Awake()
    {
    _rectTrans = gameObject.GetComponent<RectTransform>();
    EventDispatcher.RegEvent(UIEventKeyDef.UI_Chat_Move, OnEnterAni);
    }

    void OnDestroy()
    {
    EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Chat_Move, OnEnterAni);
    }

    public void OnChatPanel(Button chatting)
    {
        if (chatting.name == "Talk")
        {EventDispatcher.SendEvent(UIEventKeyDef.UI_Chat_Move);}
        // SenExit puts ChatPanel back at the origin at once, without animation.
        if (chatting.name == "SenExit")
        {ChatPanel.anchoredPosition = new Vector2(0f,0f);}
    }

    private object[] OnEnterAni (bool hasCallback, object[] options) {
        EnterPlay();
        return null;
    }
    #region tween
    void  EnterPlay()
    {
        _rectTrans.anchoredPosition = OutPsition;
        // A running slide is stopped and restarted from OutPsition, so repeated events never run
        // two slides at once.
        if (_moveAni != null) {
            StopCoroutine(_moveAni);
        }
        _elapse        = 0;
        _moveAni        = StartMoveAni();
        StartCoroutine(_moveAni);
    }
    IEnumerator StartMoveAni () {
        while (_elapse < duration) {
            _rectTrans.anchoredPosition = OutPsition + (InPsition - OutPsition) * _elapse / duration;
            _elapse += Time.deltaTime;
            yield return null;
        }
        // Final snap, because the loop ends before the fraction reaches 1.
        _rectTrans.anchoredPosition = InPsition;
    }
    #endregion

    public void OnRankListClickPop()
    {
        _aniAgent.Play("ChattingUp");
    }
    public void OnRankListClickPush()
    {
        _aniAgent.Play("ChattingDown");
    }
}
