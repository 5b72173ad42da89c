/*
 * Applies a fixed sorting order once at Start, either through an overriding Canvas for UI objects
 * or onto every Renderer in the children otherwise.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public  int order;
    public bool isUI = true;

	// Use this for initialization
	void Start()
    {
        if (isUI)
        {
            Canvas can = GetComponent<Canvas>();
            if(can ==null)
            {
                can = gameObject.AddComponent<Canvas>();
            }
            // Without overrideSorting the Canvas keeps its parent's order and sortingOrder has no
            // effect.
            can.overrideSorting = true;
            can.sortingOrder = order;
        }
        else
        {
            Renderer[] renders = GetComponentsInChildren<Renderer>();
            foreach(Renderer r in renders)
            {
                r.sortingOrder = order;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
