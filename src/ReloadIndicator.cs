/*
 * Shows a reload countdown. After SetReloadTime, Update grows the image fill from d/rt toward 1
 * and prints the seconds left to one decimal, then stops when the time is up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReloadIndicator : MonoBehaviour {

    private Image progress;
    private Text progressText;

    private float reloadTime = 5.0f;
    private float duration = 0.0f;
    [HideInInspector]
    public bool showReloadIndicator = false;

	// Use this for initialization
	void Awake () {
        progress = transform.FindChild("Sprite").GetComponent<Image>();
        progressText = transform.FindChild("Text").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!showReloadIndicator)
        {
            return;
        }

        duration += Time.deltaTime;
        // On finishing, duration resets to 0 before the fill and text are written. The last frame
        // therefore shows an empty bar and the full reload time.
        if (duration >= reloadTime)
        {
            duration = 0;
            showReloadIndicator = false;
        }
        progress.fillAmount = duration / reloadTime;
        progressText.text = ((reloadTime - duration)).ToString("0.0");
	}

    public void SetReloadTime(float rt, float d =0)
    {
        reloadTime = rt;
        duration = d;
        showReloadIndicator = true;
    }
}
