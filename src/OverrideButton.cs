/*
 * Forwards pointer events from the UI event system to three serialized UnityEvents and swaps the
 * image's sprite for highlighting. Pointer down records the press state and time; pointer up and
 * pointer exit clear the press state.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OverrideButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler {
	
	public Image _image;
    public Sprite _highLightSprite = null;

	private bool isPointDown = false;
	
	private float lastInvokeTime = 0.0f;
	public float interval = 0.1f;
	
	[SerializeField] private UnityEvent m_OnLongpress = new UnityEvent();
	[SerializeField] private UnityEvent m_OnUp = new UnityEvent();
	[SerializeField] private UnityEvent m_OnClick = new UnityEvent();
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		// Fires as soon as the pointer goes down, with no hold delay in this code.
		m_OnLongpress.Invoke();
		isPointDown = true;
		lastInvokeTime = Time.time;
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		m_OnUp.Invoke();
		isPointDown = false;
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		m_OnClick.Invoke();
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		isPointDown = false;
	}

    public void SetHighLight(bool toHighLight)
    {
        if (toHighLight == true)
        {
            _image.overrideSprite = _highLightSprite;
        }
        else
        {
            // Clearing overrideSprite shows the Image's own sprite again.
            _image.overrideSprite = null;
        }
    }
}
