/*
 * Ends a tutorial shop step by listening for HireFriend_Fire_Clicked once MainUIRoot is found and,
 * on that event, setting the global tutorial phase to Grenades_Usage; OnDestroy unregisters the
 * handler.
 */
using Ixvovik;
using UnityEngine;

public class TutorialBuyGrenadeEnd : TutorialPhaseBase {

    private GameObject _uiRoot;

    public override void Start(GameObject prefab, TutorialManager manager)
    {
        _uiRoot = GameObject.Find("MainUIRoot");

        if (_uiRoot == null)
        {
            // A missing UI root skips both registration and base.Start.
            return;
        }

        RegEvent();
        base.Start(prefab, manager);

    }

    public override void OnDestroy()
    {
        UnRegEvent();
        base.OnDestroy();
    }

    void RegEvent()
    {
        EventDispatcher.RegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
    }

    void UnRegEvent()
    {
        EventDispatcher.UnRegEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString(), OnClickHireFriendGo);
    }
    
    object[] OnClickHireFriendGo(bool needCallBack, object[] options)
    {
        GlobalMiscData.TutorialPhase = TutorialPhase.Grenades_Usage;
        return null;
    }
}
