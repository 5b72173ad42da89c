/*
 * Shows a tutorial talk panel in two modes. show stores confirm and cancel callbacks for the
 * buttons. Show moves a target widget under the panel so it is drawn with it, and RestoreWidget or
 * Hide puts that widget back. show and Show set Booter._isUnderMask; CloseDialog and Hide clear
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class TutorialTalkDialog : MonoBehaviour
{
    public delegate void VoidDelegate();

    public GameObject _arrow;
    /// <summary>
    /// Debounce flags: set on a tap and cleared when the delayed handler runs.
    /// </summary>
    bool _clickConfirm;
    bool _clickCancel;
    public Text content;

    [HideInInspector]
    public VoidDelegate onConfirmCallback = null;

    [HideInInspector]
    public VoidDelegate onCancelCallback = null;

    Transform _widgetParent;
    Transform _highlightWidget;

    /// <summary>
    /// The highlighted widget's sibling position under its own parent, reapplied by RestoreWidget.
    /// </summary>
    int _widgetSiblingIndex;

    public void show(string info, VoidDelegate confirmCallback, VoidDelegate cancelCallback = null)
    {
        GameObject signPage = GameObject.Find("MainUIRoot/SignPage");
        gameObject.SetActive(true);
        
        // Moving the panel last and then SignPage last keeps an active sign page above the panel
        // when the two share a parent.
        if (signPage != null && signPage.activeInHierarchy)
        {
            transform.SetAsLastSibling();
            signPage.transform.SetAsLastSibling();
        }
        else
        {
            transform.SetAsLastSibling();
        }

        if (content)
        {
            content.text = info;
        }
        // Replaces any callbacks from an earlier call; a null callback makes that button do
        // nothing.
        onConfirmCallback = confirmCallback;
        onCancelCallback = cancelCallback;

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
    /// Ignores further taps until ClickConfirm runs 0.3 s later. Invoke finds the method by its
    /// name string, so renaming ClickConfirm breaks this.
    /// </summary>
    public void OnClickConfirm()
    {
        if (_clickConfirm == true)
            return;
        _clickConfirm = true;
        Invoke("ClickConfirm", 0.3f);
    }
    void ClickConfirm()
    {
        _clickConfirm = false;
        // If CloseDialog cleared the callback during the delay, the tap has no effect.
        if (onConfirmCallback != null)
        {
            onConfirmCallback();
        }
    }

    public void OnClickCancel()
    {
        if (_clickCancel == true)
            return;
        _clickCancel = true;
        Invoke("ClickCancel", 0.3f);
    }
    void ClickCancel()
    {
        _clickCancel = false;
        if (onCancelCallback != null)
        {
            onCancelCallback();
        }
    }


    public void Show(string info, Transform highlightWidget)
    {
        Booter._isUnderMask = true;
        GameObject signPage = GameObject.Find("MainUIRoot/SignPage");

        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        // Returns any earlier highlighted widget first, so only one widget is reparented at a
        // time.
        RestoreWidget();

        // The index is read before HighlightWidget reparents the widget. With a null widget the
        // old index stays, but nothing is highlighted.
        if (highlightWidget != null)
        {
            _widgetSiblingIndex = highlightWidget.GetSiblingIndex();
        }

        HighlightWidget(highlightWidget);

        if (signPage != null && signPage.activeInHierarchy)
        {
            signPage.transform.SetAsLastSibling();
        }

        if (content)
        {
            content.text = info;
        }
    }

    public void Hide()
    {
        Booter._isUnderMask = false;
        RestoreWidget();
        gameObject.SetActive(false);
    }

    bool HighlightWidget(Transform widget)
    {
        if (widget == null)
        {
            return false;
        }

        _highlightWidget = widget;
        _widgetParent = widget.parent;

        // worldPositionStays true keeps the widget at the same on-screen spot while it moves under
        // the panel.
        _highlightWidget.transform.SetParent(transform, true);
        // Turning the widget off and on again makes its components run OnDisable and OnEnable
        // after the move.
        _highlightWidget.gameObject.SetActive(false);
        _highlightWidget.gameObject.SetActive(true);

        return true;
    }

    public void RestoreWidget()
    {
        if (_highlightWidget != null)
        {
            _highlightWidget.SetParent(_widgetParent, true);

            _highlightWidget.gameObject.SetActive(false);
            _highlightWidget.gameObject.SetActive(true);

            // Reapplies the index captured in Show. Both references are cleared even when nothing
            // was highlighted, so repeated calls change nothing.
            _highlightWidget.SetSiblingIndex(_widgetSiblingIndex);
        }

        _highlightWidget = null;
        _widgetParent = null;
    }
}
