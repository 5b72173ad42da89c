/*
 * A UI panel that shows a text tip at a size the caller chooses and can close itself after a
 * duration. ShowTips activates the object, moves it to the last sibling so it draws on top, and
 * sizes the panel and its text area. The timed overload also starts a countdown and stores a
 * one-shot callback. Update counts down in unscaled time and calls CloseTips at zero, which
 * deactivates the object and then runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引导专用，右上角弹出的tips
/// </summary>


public class TutorialTopTips : MonoBehaviour
{
    public Image container;
    public Text contextText;
    public int MinContainerWidth;
    public int MaxContainerWidth;
    public Quaternion labelContextEdge;
    public enum LineBeginPoint
    {
        Left,
        Right,
    }

    public delegate void ParamDelegate(GameObject target);    // 带有参数的代理
    public delegate void VoidDelegate();    // 不带参数的代理

    public ParamDelegate onLinkAttackFinished;
    public VoidDelegate onCloseTipsTimeFinished;

    private float _targetLineSpeed = 800f;
    private float _showTipsTime;
    private bool _isShowDuration;
    private bool _isPlayLine;
    private bool _isStretchLine;
    private GameObject _lineTarget;
    private GameObject _lineTarget1;
    private GameObject _lineTarget2;
    private TutorialPhaseBase _tutorial;
    public LineBeginPoint linePointBegin;

    void Update()
    {
        if (_isShowDuration)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is 0.
            _showTipsTime -= Time.unscaledDeltaTime;

            if (_showTipsTime <= 0f)
            {
                _isShowDuration = false;
                _showTipsTime = 0f;
                CloseTips();
            }
        }

        UpdateTargetLine();
    }

    private void UpdateTargetLine()
    {
    }

    private void OnStopTargetLineAnimation()
    {
    }

    private void OnTargetLineFinished()
    {
        if (onLinkAttackFinished != null)
        {
            onLinkAttackFinished(_lineTarget);
        }
    }

    public void CloseTips()
    {
        // The callback is read and cleared before it runs, so it fires at most once, and a
        // callback that opens a new timed tip keeps that tip's own callback.
        VoidDelegate callback = onCloseTipsTimeFinished;
        onCloseTipsTimeFinished = null;
        _isShowDuration = false;
        // The object is deactivated before the callback runs, so the callback can show the next
        // tip.
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    public void ShowTips(string context, float width = 320, float height = 160)
    {
        gameObject.SetActive(true);
        OnStopTargetLineAnimation();
        contextText.text = context;
        transform.SetAsLastSibling();
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        // The text area is inset by 80 in width and 60 in height; the default 320 by 160 panel
        // gives a 240 by 100 text rect.
        contextText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width - 80, height - 60);
    }

    public void ShowTips(string context, float duration, VoidDelegate callback = null, float width = 320, float height = 160)
    {
        ShowTips(context, width, height);
        // A duration of zero or less closes the tip on the next Update.
        _showTipsTime = duration;
        _isShowDuration = true;
        onCloseTipsTimeFinished = callback;
    }
}
