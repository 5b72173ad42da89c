/*
 * Shows a tutorial tip box at a screen point: it raises the size to minimums, turns on the arrow
 * image for the chosen pivot, fills the text, sizes the background, places the tip through the UI
 * camera, then sets the background pivot so the box grows away from that point. Hide only
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopTip : MonoBehaviour
{
public void Show(Camera uiCamera, string context, Pivot pivot, Vector3 screenPosition, float width = 310f, float height = 100f)
    {
        // Sizes under 310 wide or 140 tall are raised to those values, so the default height of
        // 100 becomes 140.
        if (width < 310)
        {
            width = 310;
        }
        if (height < 140)
        {
            height = 140;
        }
        gameObject.SetActive(true);
        SetPivot(pivot);
        content.text = context;

        var backgroundRectTrans = background.GetComponent<RectTransform>();
        backgroundRectTrans.sizeDelta = new Vector2(width, height);

        gameObject.transform.position = uiCamera.ScreenToWorldPoint(screenPosition);

        // The pivot is the background corner pinned at the screen point; with (0, 1) for TopLeft,
        // the box hangs down and to the right.
        switch (pivot)
        {
            case Pivot.TopLeft:
            case Pivot.Left:
                {

                    backgroundRectTrans.pivot = new Vector2(0, 1);
                    break;
                }
            case Pivot.TopRight:
            case Pivot.Right:
                {
                    backgroundRectTrans.pivot = new Vector2(1, 1);
                    break;
                }
            case Pivot.BottomLeft:
                {
                    backgroundRectTrans.pivot = new Vector2(0.16f, -0.3f);
                    break;
                }
            case Pivot.LeftBottom:
                {
                    backgroundRectTrans.pivot = new Vector2(0, 0);
                    break;
                }
            case Pivot.BottomRight:
            case Pivot.RightBottom:
                {
                    backgroundRectTrans.pivot = new Vector2(1, 0);
                    break;
                }
        }
 
        var SignPageGo = GameObject.Find("MainUIRoot/SignPage");
		gameObject.SetActive (true);
		// An active SignPage is moved to the end after the tip, so it still draws above it.
		if (SignPageGo != null && SignPageGo.activeInHierarchy)
        {
            transform.SetAsLastSibling();
            SignPageGo.transform.SetAsLastSibling();
        }
        else
        {
            transform.SetAsLastSibling();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SetPivot(Pivot pivot)
    {
        for (var i = 0; i < pivotImages.Length; i++)
        {
            pivotImages[i].gameObject.SetActive(false);
        }
        // The enum value indexes pivotImages, so it needs eight entries in enum order.
        pivotImages[((int)pivot)].gameObject.SetActive(true);
    }

    public Image background;
    public Image[] pivotImages;
    public Text content;

    public enum Pivot
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Left,
        Right,
        LeftBottom,
        RightBottom
    }
}
