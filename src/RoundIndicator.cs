/*
 * Runs a radial countdown. Begin shows the object and starts timing. Update then fills preImage
 * from 0 to 1 and writes the whole seconds left to text. When time runs out, onFinished fires
 * once. Pause and Continue only freeze or resume Update. Cancel stops timing, drops every
 * onFinished handler and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundIndicator : MonoBehaviour 
{
    public Image preImage;
    public Text text;

    public delegate void FinishHandler();
    public event FinishHandler onFinished;
    
    private float _duration;
    private float _passDuration;
    private bool _needShow;
    private bool _needPause;

    private int _curSeconds = 15;


    public void Awake()
    {
        this.text.text = string.Empty;
        this._passDuration = 0;
        this.preImage.fillAmount = 0f;
    } 

    private void Update()
    {
        if (!this._needShow || this._needPause)
        {
            return;
        }

        this._passDuration += Time.deltaTime;
        // Clamping keeps fillAmount at most 1 and lets the finish check below match exactly.
        if (this._passDuration > this._duration)
        {
            this._passDuration = this._duration;
        }

        this.preImage.fillAmount = this._passDuration / this._duration;
        if (this._passDuration > 0)
        {
            // The cast truncates: with duration 10 after 2.3 seconds, 10 - 2.3 = 7.7 gives 7. The
            // text is rewritten only when this number changes.
            var seconds = (int)(this._duration - this._passDuration);
            if (seconds != this._curSeconds)
            { 
                this._curSeconds = seconds;
                this.UpdateText();
            }
        }

        if (this._passDuration >= this._duration)
        {
            // Timing stops before the event fires, so a handler may call Begin again without this
            // block undoing it.
            this._needShow = false;
            this._passDuration = 0;

            if (this.onFinished != null)
            {
                this.onFinished();
            }
        }
    }


    public void Begin(float duration)
    {
        // A zero or negative duration is ignored, which also keeps Update from dividing by zero.
        if (duration <= 0)
        {
            return;
        }

        this.Show();
        this._duration = duration;
        this._passDuration = 0;

        this._needShow = true;
        this._needPause = false;
    }

    //取消计时
    public void Cancel()
    {
        this._needShow = false;
        this._needPause = false;
        this._passDuration = 0;

        this.onFinished = null;

        this.Hide();
    }

    //暂停Timer计时
    public void Pause()
    {
        this._needPause = true;
    }

    //继续Timer计时
    public void Continue()
    {
        this._needPause = false;
    }

    private void Show()
    {
        this.gameObject.SetActive(true);
    }

    private void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void UpdateText()
    {
        this.text.text = string.Format("{0}", this._curSeconds);
    }

}
