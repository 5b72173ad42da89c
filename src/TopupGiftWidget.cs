/*
 * Button widget that opens TopupGiftPopPage and fades its CanvasGroup in or out, changing alpha by
 * Time.deltaTime / 0.4 each frame, so a full fade takes about 0.4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopupGiftWidget : MonoBehaviour
{
    public Image imgBg;
    public Label lbText;
    public CanvasGroup group;

    float _time = 0.4f;

    public void OnClickGo()
    {
        PageManager.Instance.PopPage("TopupGiftPopPage");
    }

    public void FadeIn()
    {
        group.alpha = 0;
        StartCoroutine(FadeInAni());
    }

    public void FadeOut()
    {
        // Stops a running fade-in so it does not fight the fade-out.
        StopAllCoroutines();
        StartCoroutine(FadeOutAni());
    }

    IEnumerator FadeInAni()
    {
        while (group.alpha < 1)
        {
            group.alpha += Time.deltaTime / _time;

            yield return null;
        }
    }

    IEnumerator FadeOutAni()
    {
        while (group.alpha > 0)
        {
            group.alpha -= Time.deltaTime / _time;

            yield return null;
        }
    }
}
