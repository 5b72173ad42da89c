using UnityEngine;

/// <summary>
/// The tutorial's dark mask over the UI. Show lifts one widget above the mask (moved under the
/// panel, keeping its place on screen) so that only it can be tapped; RestoreWidget puts it back.
/// </summary>
public class TutorialMaskPanel : MonoBehaviour
{
	/// <summary>
	/// The clear spot that Show(position, rotation) puts over a point of the screen.
	/// </summary>
	public RectTransform hole;

	private Transform _highlightWidget;
	private Transform _widgetParent;
	private int _widgetSiblingIndex;

	public void Show(Transform highlightWidget = null)
	{
		Booter._isUnderMask = true;
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
		RestoreWidget();
		if (highlightWidget == null)
		{
			return;
		}
		_highlightWidget = highlightWidget;
		_widgetParent = highlightWidget.parent;
		_widgetSiblingIndex = highlightWidget.GetSiblingIndex();
		highlightWidget.SetParent(transform, true);
		// Turning the object off and on again refreshes it after the parent change.
		highlightWidget.gameObject.SetActive(false);
		highlightWidget.gameObject.SetActive(true);
	}

	public void Show(Vector3 position, float rotation)
	{
		Show();
		hole.gameObject.SetActive(true);
		hole.position = position;
		hole.localEulerAngles = new Vector3(0f, 0f, rotation);
	}

	public void Hide()
	{
		Booter._isUnderMask = false;
		RestoreWidget();
		gameObject.SetActive(false);
	}

	public void RestoreWidget()
	{
		if (_highlightWidget != null && _widgetParent != null)
		{
			_highlightWidget.SetParent(_widgetParent, true);
			_highlightWidget.gameObject.SetActive(false);
			_highlightWidget.gameObject.SetActive(true);
			_highlightWidget.SetSiblingIndex(_widgetSiblingIndex);
		}
		_highlightWidget = null;
		_widgetParent = null;
	}
}
