/*
 * Wraps the EventTrigger on the same object, adding one if none exists, so that pointer-event
 * callbacks can be appended at run time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIEventTrigger : MonoBehaviour
{
    private EventTrigger _eventTrigger;

    void Awake()
	{
        _eventTrigger = transform.GetComponent<EventTrigger>();
        if (_eventTrigger == null)
        {
            _eventTrigger = gameObject.AddComponent<EventTrigger>();
        }

        // The list is replaced in Awake, so entries set in the inspector are dropped, and AddEvent
        // only works after Awake.
        _eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
    }

    public void AddEvent(EventTriggerType eventTriggerType, UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventTriggerType;
        entry.callback.AddListener(callback);

        _eventTrigger.triggers.Add(entry);
    }

    public void RemoveEvent(EventTriggerType eventTriggerType)
    {
        for (int i = 0; i < _eventTrigger.triggers.Count; i++)
        {
            if (_eventTrigger.triggers[i].eventID == eventTriggerType)
            {
                // Clears the listeners of every matching entry but leaves the entries themselves
                // in the list.
                _eventTrigger.triggers[i].callback.RemoveAllListeners();
            }
        }
    }
}
