/*
 * Shows an introductory tutorial panel. On start it plays the guide001 clip, loaded from
 * Resources, as music, and a coroutine reveals the tips, the continue button and the arrow one
 * after another. A click sends the Begin_Tutorial event once and destroys the panel, whose
 * OnDestroy unloads the clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewPlayerGuildPanel  : MonoBehaviour {

    /// <summary>
    /// For animator event value
    /// </summary>
    public enum AniEventKey
    {
        WaitEnd       = 1,
        LeftTipEnd    = 2,
        LeftFingerEnd = 3,
        RightTipEnd   = 4,
        RightFingerEnd= 5
    }

    public GameObject leftTip;
    public GameObject rightTip;
    public GameObject continueBtnObj;
    public GameObject tutorialArrowObj;

    /// <summary>
    /// Set on the first OnClick. Destroy only takes effect at the end of the frame, so this flag
    /// keeps further clicks in that frame from sending a second Begin_Tutorial event.
    /// </summary>
    private bool beClicked;
    private AudioClip _audioClip;

    void Awake()
    {
        // Load audio
        _audioClip = Resources.Load("Audio/Tutorial/guide001",typeof(AudioClip)) as AudioClip;
    }

    void Start()
    {
        UIAudioManager.Instance.PlayMusic(_audioClip, 1f);
        StartCoroutine(PlayAnimator());
    }

    /// <summary>
    /// Play the animator. Use this because of I can easy to control the time interval 
    /// </summary>
    IEnumerator PlayAnimator()
    {
        // Each wait is one second, so the left tip appears at 1 s, the right tip at 2 s, the
        // button and arrow at 3 s, and OnAniEnd runs at 4 s.
        yield return new WaitForSeconds(1f);
        this.leftTip.SetActive(true);
        yield return new WaitForSeconds(1f);
        this.rightTip.SetActive(true);
        yield return new WaitForSeconds(1f);
        this.continueBtnObj.SetActive(true);
        this.tutorialArrowObj.SetActive(true);
        yield return new WaitForSeconds(1f);
        // Finally, ANIMATOR PLAYED OVER
        OnAniEnd();
    }

    public void OnClick()
    {
        if (beClicked)
        {
            return;
        }
        beClicked = true;
        EventDispatcher.SendEvent(TutorialEventType.Begin_Tutorial.ToString());
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Called when animator end.
    /// </summary>
    private void OnAniEnd()
    {
        this.continueBtnObj.SetActive(true);
        this.tutorialArrowObj.SetActive(true);
    }

    void OnDestroy()
    {
        if (null != this._audioClip)
        {
            Resources.UnloadAsset(this._audioClip);
            this._audioClip = null;
        }
    }
}
