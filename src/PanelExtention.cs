using UnityEngine;
using UnityEngine.UI;

public class PanelExtention : Image {

    private Rect _clickRect = new Rect();

    public void InitClickRect(Vector2 center, float width, float height) {
        // Width and height are set before Rect.center, so the rect is centred at its final size,
        // on later calls too.
        this._clickRect.width  = width;
        this._clickRect.height = height;
        this._clickRect.center = center;
    }

    /// <summary>
    /// Returning false inside the rect lets clicks pass through the mask there; everywhere else the
    /// image blocks raycasts.
    /// </summary>
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
        if (this._clickRect.Contains(screenPoint)) return false;
        return true;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            Vector3 v = Input.mousePosition;
            Debug.Log(this._clickRect.center);
            Debug.Log(v);
            Debug.Log(this._clickRect.Contains(v));
        }
    }
}
