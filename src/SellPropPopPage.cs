/*
 * Hosts a SellPropWidget and a SellCheckWidget and passes them the same Init options, with a
 * PropInfo first. It closes itself when a sale succeeds, when the sell step is closed, or when a
 * fragment compose completes.
 */
using UnityEngine;

public class SellPropPopPage : PopPageBase 
{
    public SellPropWidget sellPropWidget;
    public SellCheckWidget sellCheckWidget;

    void Start() 
    {
        AttachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init(params object[] options)
    {
        base.Init(options);

        sellPropWidget.Init(options);
        sellCheckWidget.Init(options);
    }

    void AttachEvent()
    {
        // These handlers are registered in Start and removed in OnDestroy, so they do not outlive
        // the page.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SPPP_SellSuccess, OnClosePopPage);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SPPP_SellClose, OnClosePopPage);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SPPP_ComposeCompleted, OnClosePopPage);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SPPP_SellSuccess, OnClosePopPage);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SPPP_SellClose, OnClosePopPage);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SPPP_ComposeCompleted, OnClosePopPage);
    }

    object[] OnClosePopPage(bool hasCallback, object[] options)
    {
        Close();
        return null;
    }
}
