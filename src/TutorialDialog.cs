/*
 * A tutorial dialog with two ways of use. Show with callbacks sets the text and stores confirm and
 * cancel callbacks, which the buttons run after a 0.3 s Invoke; CloseDialog hides the dialog and
 * clears them. Show with a Transform instead reparents that widget under the dialog to lift it
 * above the mask, and Hide or RestoreWidget puts it back. Each Show sets Booter._isUnderMask, and
 * each close or hide clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialDialog : MonoBehaviour
{
    private bool _clickConfirm = false;
    private bool _clickCancel = false;

    public GameObject _arrow;

    public Text content;

    [HideInInspector]
    public VoidDelegate onConfirmCallback;
    [HideInInspector]
    public VoidDelegate onCancelCallback;

    public delegate void VoidDelegate();

    public void Show(string info, VoidDelegate confirmCallback, VoidDelegate cancelCallback = null)
    {
        GameObject signpage = GameObject.Find("MainUIRoot/SignPage");
        gameObject.SetActive(true);

        // Later siblings draw on top in Unity UI, so an active sign page is moved after the dialog
        // and stays visible above it.
        if (signpage != null && signpage.activeInHierarchy)
        {
            transform.SetAsLastSibling();
            signpage.transform.SetAsLastSibling();
        }
        else 
        {
            transform.SetAsLastSibling();
        }

        if (content)
        {
            content.text = info;
        }

        onConfirmCallback = confirmCallback;
        onCancelCallback  = cancelCallback;

        Booter._isUnderMask = true;
    }

    public void CloseDialog()
    {
        gameObject.SetActive(false);
        onConfirmCallback = null;
        onCancelCallback = null;

        Booter._isUnderMask = false;
    }

    /// <summary>
    /// A second click within the 0.3 s delay is ignored; ClickConfirm clears the flag just before
    /// the callback runs.
    /// </summary>
    public void OnClickConfirm()
    {
        if (_clickConfirm)
        {
            return;
        }

        _clickConfirm = true;
        Invoke("ClickConfirm", 0.3f);
    }

    private void ClickConfirm()
    {
        _clickConfirm = false;

        if (onConfirmCallback != null)
        {
            onConfirmCallback();
        }
    }

    public void OnClickCancel()
    {
        if (_clickCancel)
        {
            return;
        }

        _clickCancel = true;
        Invoke("ClickCancel", 0.3f);
    }

    private void ClickCancel()
    {
        _clickCancel = false;

        if (onCancelCallback != null)
        {
            onCancelCallback();
        }
    }

    /// <summary>
    /// Show the Talk info And highlight a widget
    /// </summary>
    public void Show(string info, Transform highlightWidget)
    {
        Booter._isUnderMask = true;
        GameObject signpage = GameObject.Find("MainUIRoot/SignPage");
        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        if (highlightWidget != null)
        {
            // The index is read before HighlightWidget reparents the widget, so RestoreWidget can
            // return it to the same slot: a widget that was child 2 goes back to index 2 under its
            // old parent.
            this._widgetSiblingIndex = highlightWidget.GetSiblingIndex();
        }
        
        HighlightWidget(highlightWidget);

        if (signpage != null && signpage.activeInHierarchy)
        {
            signpage.transform.SetAsLastSibling();
        }

        if (content)
        {
            content.text = info;
        }
    }

    /// <summary>
    /// Hide the dialog and restore the highlighted widget
    /// </summary>
    public void Hide()
    {
        Booter._isUnderMask = false;
        RestoreWidget();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Move the input widget under the dialog, keeping its world position,
    /// so that it is shown above the tutorial mask
    /// </summary>
    private bool HighlightWidget(Transform widget)
    {
        if (widget == null)
        {
            return false;
        }

        this._highlightWidget = widget;
        _widgetParent = widget.parent;
        // Passing true keeps the widget's world position while its parent changes; the SetActive
        // off-and-on pair then runs its OnDisable and OnEnable.
        _highlightWidget.transform.SetParent(this.transform, true);

        _highlightWidget.gameObject.SetActive(false);
        _highlightWidget.gameObject.SetActive(true);
            
        return true;
    }

    private Transform _widgetParent;
    private Transform _highlightWidget;
    private int _widgetSiblingIndex;

    public void RestoreWidget()
    {
        if (_highlightWidget != null)
        {
            _highlightWidget.SetParent(_widgetParent, true);
            _highlightWidget.gameObject.SetActive(false);
            _highlightWidget.gameObject.SetActive(true);
            _highlightWidget.SetSiblingIndex(_widgetSiblingIndex);
        }
        // These are cleared even when nothing was highlighted, so a second call does nothing.
        _highlightWidget = null;
        _widgetParent = null;
    }
}
