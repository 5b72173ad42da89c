/*
 * When the named dispatcher event fires, every non-null object in frags is deactivated. The
 * handler lives from Awake to OnDestroy, and the default name matches BombListener's, so one event
 * can drive both.
 */
using UnityEngine;
using Ixvovik;

public class BunkerListerner : MonoBehaviour
{
    public GameObject[] frags;

    public string _Event = "BrokenBunker_Tutorial";

    void Awake()
    {
        EventDispatcher.RegEvent(_Event, OnBomnEventNotify);
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(_Event, OnBomnEventNotify);
    }

    private object[] OnBomnEventNotify(bool needCallBack, object[] options)
    {
        foreach (GameObject go in frags)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }

        return null;
    }
}
