/*
 * Fades a CanvasGroup's alpha in or out over a set time with a coroutine; starting one fade stops
 * any fade still running.
 */
using UnityEngine;
using System.Collections;

public class FadeAniUtil : MonoBehaviour {
	
	public CanvasGroup _canvasGroup;
	public float _fadeInTime = 0.4f;
	public float _fadeOutTime = 0.4f;
	
    public void FadeIn()
    {
		_canvasGroup.alpha = 0f;
		StopAllCoroutines();
		StartCoroutine(FadeInAni());
	}
	
	public void FadeOut()
    {
		StopAllCoroutines();
		StartCoroutine(FadeOutAni());
	}
	
	IEnumerator FadeInAni(){
		while (_canvasGroup.alpha < 1f)
		{
		    // The step scales with frame time, so a full 0 to 1 sweep takes about _fadeInTime
		    // seconds (0.4 s by default).
		    _canvasGroup.alpha += Time.deltaTime/_fadeInTime;
			yield return null;
		}
	}
	
	IEnumerator FadeOutAni(){
		while (_canvasGroup.alpha > 0f)
		{
		    _canvasGroup.alpha -= Time.deltaTime/_fadeOutTime;
			yield return null;
		}
	}
}
