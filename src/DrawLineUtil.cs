/*
 * Draws connector lines between the CoopLevelStageWidget items found under a given parent, joining
 * each item to the next one in the order they are returned. DrawLine collects the widgets. Draw
 * then removes this object's existing children before instantiating new line images under it, so
 * each call replaces the previous drawing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawLineUtil : MonoBehaviour
{
    public float height;
    public GameObject linePrefab;

    int current = 0;
    RectTransform currentRt;
    CoopLevelStageWidget[] items;

    public void DrawLine(RectTransform parent)
    {
        items = null;
        // Widgets come back in hierarchy traversal order, and that order decides which items get
        // joined. This overload skips inactive widgets.
        items = parent.GetComponentsInChildren<CoopLevelStageWidget>() as CoopLevelStageWidget[];

        Draw();
    }
    void Draw()
    {
        DestoryAllChild(this.GetComponent<RectTransform>());

        // With zero widgets no line is created. A single widget only records a start point.
        for (int i = 0; i < items.Length; ++i)
        {
            DrawToNext(i);
        }
    }
    
    // i 划出 i - 1 到 i 的线
    void DrawToNext(int i)
    {
        RectTransform item = items[i].gameObject.GetComponent<RectTransform>();

        // The first item only becomes the start point. Each later index draws from the previously
        // recorded item to itself, so n items give n - 1 lines.
        if (i == 0)
        {
            currentRt = item;
            current = i;
            return;
        }
        
        GameObject obj = GameObject.Instantiate(linePrefab);
        Image line = obj.GetComponent<Image>() as Image;
        line.transform.localPosition = Vector3.zero;
        // Passing false keeps the line's local values instead of converting them to keep its world
        // position.
        line.transform.SetParent(this.transform, false);

        RectTransform target = item;

        // Worked example: previous item at (0,0), next at (30,40). The pivot sits on the left
        // edge, so the line starts at the previous item, is 50 wide and is rotated atan2(40,30) ≈
        // 53.13 degrees. Item local positions are reused in this object's space, so the lines
        // match the items only when both share a coordinate frame.
        line.rectTransform.localPosition = currentRt.localPosition;
        line.rectTransform.pivot = new Vector2(0, 0.5f);
        Vector3 lgth =  target.localPosition- currentRt.localPosition;
        line.rectTransform.sizeDelta = new Vector2(lgth.magnitude, height);

        float angel = Mathf.Atan2(lgth.y, lgth.x) * Mathf.Rad2Deg;
        line.rectTransform.rotation = Quaternion.Euler(0, 0, angel);

        currentRt = item;
        current = i;
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays stable during the loop.
    /// DetachChildren unparents the children at once, so the new lines are not mixed with the old
    /// ones.
    /// </summary>
    void DestoryAllChild(RectTransform tf)
    {
        for (int i = 0; i < tf.childCount; ++i)
        {
            GameObject.Destroy(tf.GetChild(i).gameObject);
        }

        tf.DetachChildren();
    }
}
