/*
 * Shows a tutorial tip whose text appears after one second, then passes continue clicks to
 * onContinue.
 */
using UnityEngine;

public class TutorialCrosshairTips : MonoBehaviour
{
    public delegate void VoidDelegate();

    public VoidDelegate onContinue;
    public GameObject text;

    bool _canClick = false;
    float _startTime;
    float _minTime = 1f;

    void Start()
    {
        _startTime = 0;
        text.SetActive(false);
    }
    private void Update()
    {
        if (!_canClick)
        {
            // Unscaled time keeps counting even when Time.timeScale is zero, such as while the
            // game is paused.
            _startTime += Time.unscaledDeltaTime;

            if (_startTime >= _minTime)
            {
                _canClick = true;
                text.SetActive(true);
            }
        }
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);

    }
    public void OnClickContinue()
    {
        // Clicks before the text appears are ignored.
        if (_canClick)
        {
            if (onContinue != null)
            {
                onContinue();
            }
        }
    }
}
