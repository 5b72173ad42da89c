/*
 * Listens for a dispatcher event and, delayTime seconds after it fires, triggers the
 * BombController on the same object. The handler is registered from Awake until OnDestroy.
 */
using UnityEngine;
using Ixvovik;

public class BombListener : MonoBehaviour
{
    public float delayTime;

    private BombController bombControl;

    [HideInInspector]
    public static string _Event = "BrokenBunker_Tutorial";
    void Awake()
    {
        EventDispatcher.RegEvent(_Event, OnBomnEventNotify);
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(_Event, OnBomnEventNotify);
    }

    void Start()
    {
        bombControl = GetComponent<BombController>();
    }

    private object[] OnBomnEventNotify(bool needCallBack, object[] options)
    {
        // The event options are ignored and null is returned. If the BombController is missing,
        // boom does nothing.
        Invoke("boom", delayTime);
        return null;
    }

    void boom()
    {
        if (bombControl != null)
        {
            bombControl.OnTriggerBomb();
        }
    }
}
