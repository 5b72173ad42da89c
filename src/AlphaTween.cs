/*
 * Fades a UI Image's alpha through its CanvasRenderer. FadeTo sets the start alpha and passes the
 * fade to CrossFadeAlpha, while Update counts elapsed time and clears isInTween once the duration
 * has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaTween : MonoBehaviour
{
    [HideInInspector]
    public bool isInTween;
    public Image image;

    private float dstAlpha;
    private float srcAlpha;
    private float duration;
	private float currDuration;

	public void FadeTo(float src, float dst, float dur)
	{
		isInTween = true;
		dstAlpha = dst;
		duration = dur;
		currDuration = 0.0f;
		image.canvasRenderer.SetAlpha(src);
		image.CrossFadeAlpha(dstAlpha, duration, false);
	}

	public void SetAlpha(float alpha)
	{
		image.canvasRenderer.SetAlpha(alpha);
	}

	void Update()
	{
		if(isInTween)
		{
			currDuration += Time.deltaTime;
			if(currDuration >= duration)
				isInTween = false;
		}
	}
}
