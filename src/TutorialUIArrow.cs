/*
 * Shows a tutorial arrow at a world position or centred on a target UI element, turned about Z,
 * and hides it by deactivating it. Both Show paths activate the arrow and move it last among its
 * siblings so it draws on top, unless an active SignPage exists, which is then moved after it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUIArrow : MonoBehaviour
{
    public Image arrow;
    public Image circle;

    public void Show(Vector3 position, float rotation = 0)
    {
        GameObject obj = GameObject.Find("MainUIRoot/SignPage");
        gameObject.SetActive(true);
        if (obj != null && obj.activeInHierarchy)
        {
            transform.SetAsLastSibling();
            obj.transform.SetAsLastSibling();
        }
        else
        { 
            transform.SetAsLastSibling();
        }
        transform.position = position;
        // Resetting first makes the angle absolute, so repeated calls don't add up.
        transform.rotation = Quaternion.identity;
        transform.Rotate(new Vector3(0, 0, rotation));
    }

    public void Show(Transform parent, float rotation = 0) { Show(parent.gameObject, rotation); }

    public void Show(GameObject parent, float rotation = 0)
    {
        GameObject obj = GameObject.Find("MainUIRoot/SignPage");
        gameObject.SetActive(true);
        if (obj != null && obj.activeInHierarchy)
        {
            transform.SetAsLastSibling();
            obj.transform.SetAsLastSibling();
        }
        else
        {
            transform.SetAsLastSibling();
        }

        transform.SetParent(parent.transform, false);
        var rt = parent.transform.GetComponent<RectTransform>();
        if (rt != null)
            transform.localPosition = new Vector3((0.5f - rt.pivot.x) * rt.sizeDelta.x, (0.5f - rt.pivot.y) * rt.sizeDelta.y, 0);
        else
            transform.localPosition = new Vector3(0, 0, 0);
           
        transform.rotation = Quaternion.identity;
        transform.Rotate(new Vector3(0, 0, rotation));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
