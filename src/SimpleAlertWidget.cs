/*
 * Shows a short message that fades in, stays and fades out before its GameObject destroys itself.
 * Init or InitMsg must be called before Start runs, because Start copies the message into the
 * label and schedules both the fade-out and the removal. With the default times of 1, 1 and 1, the
 * fade-out starts at 2 s and the object is destroyed at 3 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleAlertWidget : MonoBehaviour {

	[SerializeField]private Text _msgLabel;
	private string _msg;
	[SerializeField]private float _showTime = 1f;
	[SerializeField]private float _fadeOutTime = 1f;
	[SerializeField]private float _fadeInTime = 1f;
	// Use this for initialization
	public void Init(string msg, float showTime, float fadeOutTime)
	{
		_msg = msg;
		_showTime = showTime;
		_fadeOutTime = fadeOutTime;
	}

	public void InitMsg(string msg)
	{
		_msg = msg;
	}

	void Start () {
		_msgLabel.text = _msg;
		FadeIn();
		Invoke("FadeOut", _fadeInTime + _showTime);
		Invoke ("Hide", _fadeInTime + _showTime + _fadeOutTime);
	}
	private void Hide()
	{
		GameObject.Destroy(gameObject);
	}

	private void FadeOut()
	{
		// Collects every Graphic on this object and its active children, so images and texts fade
		// together.
		Component[] component = gameObject.transform.GetComponentsInChildren<Component>();
		for (int i = 0; i < component.Length; i++)
		{
			if(component[i] is Graphic)
			{
				Graphic gr = (Graphic)component[i];
				gr.CrossFadeAlpha(0f, _fadeOutTime,false);
			}
		}
	}
	private void FadeIn()
	{
		Component[] component = gameObject.transform.GetComponentsInChildren<Component>();
		for (int i = 0; i < component.Length; i++)
		{
			if(component[i] is Graphic)
			{
				Graphic gr = (Graphic)component[i];
				// Sets alpha to zero at once so the fade-in below starts from invisible.
				gr.CrossFadeAlpha(0f, 0f, false);
			}
		}
		for (int i = 0; i < component.Length; i++)
		{
			if(component[i] is Graphic)
			{
				Graphic gr = (Graphic)component[i];
				gr.CrossFadeAlpha(1f, _fadeInTime,false);
			}
		}
	}
}
