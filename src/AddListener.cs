/*
 * Wires the object's EventTrigger so that drag and end-drag reach this component. While dragging,
 * it broadcasts a close-move event and places the PVE touch indicator under the pointer. It then
 * sends the drag delta under the event name held in _contend. Ending the drag hides the indicator,
 * and OnClick sends the same event name with no data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class AddListener : MonoBehaviour
{
    public string _contend;
    public Canvas canvas;
    private Vector2 _center;

    private void Awake()
    {
        EventTrigger trigger = GetComponent<EventTrigger>();
        // Without an EventTrigger on the object, no drag handling is wired at all.
        if (trigger == null)
        {
            return;
        }
        // Replaces any trigger entries set in the inspector with exactly these two.
        trigger.triggers = new List<EventTrigger.Entry>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Drag;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityAction<BaseEventData> call = new UnityAction<BaseEventData>(OnDrag);
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
        EventTrigger.Entry entry1 = new EventTrigger.Entry();
        entry1.eventID = EventTriggerType.EndDrag;
        entry1.callback = new EventTrigger.TriggerEvent();
        UnityAction<BaseEventData> call1 = new UnityAction<BaseEventData>(OnPUP);
        entry1.callback.AddListener(call1);
        trigger.triggers.Add(entry1);
    }

    protected void OnDrag(BaseEventData arg0)
    {
        EventDispatcher.SendEvent(TutorialEventType.ClOSE_MOVE.ToString());
        var ped = (PointerEventData)arg0;
        Vector2 v = ped.delta;
        Vector2 now;
        // The marker follows the first touch when one exists, and otherwise the pointer data.
        Vector2 screenPos = Input.touchCount > 0 ? Input.GetTouch(0).position : ped.position;
        // Converts the screen point into the canvas rect's local space through the canvas camera.
        // If that fails, the indicator stays put, but the delta is still sent.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, screenPos, canvas.worldCamera, out now))
        {
            if (!PVEUIManager.Instance.control.TouchIndicator.activeSelf)
            {
                PVEUIManager.Instance.control.TouchIndicator.SetActive(true);
            }
            PVEUIManager.Instance.control.TouchIndicator.GetComponent<RectTransform>().anchoredPosition = now + new Vector2(586, 320);
        }
        // The delta is the pointer movement since the previous drag event.
        EventDispatcher.SendEvent(_contend, v);
    }
    protected void OnPUP(BaseEventData arg0)
    {
        PVEUIManager.Instance.control.TouchIndicator.SetActive(false);
    }

    public void OnClick()
    {
        EventDispatcher.SendEvent(_contend);
    }
}
