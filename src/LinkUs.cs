/*
 * Collects the StageItem children on Awake and links each one to the previous one with a line
 * image, choosing between two line prefabs at random. Each line starts at the previous item's
 * position, is pivoted at its left edge, stretched to the distance and rotated to face the next
 * item.
 */
using UnityEngine;
using System;
using Ixvovik;
using UnityEngine.UI;


public class LinkUs : MonoBehaviour
{
	public int current = 0;
	public RectTransform currentRt = null;

	public GameObject linePrefab_1;
	public GameObject linePrefab_2;
	public Transform parent;
	public StageItem[] items;

	private GameObject go;

    void Awake()
    {
        items = this.GetComponentsInChildren<StageItem>();
		DrawLine();
    }

	public void DrawLine()
	{
		for(int i = 0; i < items.Length; i++)
		{	
			DrawToNext(i);
		}
	}

	public void DrawToNext(int i)
	{
		RectTransform rt = items[i].gameObject.GetComponent<RectTransform>();
		if(i == 0)
		{
			currentRt = rt;
			current = i;
			return;
		}
		// The integer Random.Range excludes its maximum, so index is 0 to 3; only 1 leaves
		// remainder 1, which makes the second prefab a one-in-four choice.
		int index = UnityEngine.Random.Range(0,4);
		if(index % 3 == 1)
		{
			go = GameObject.Instantiate(linePrefab_2) as GameObject;
		}
		else
		{	
			go = GameObject.Instantiate(linePrefab_1) as GameObject;
		}
		Image image = go.GetComponent<Image>();
        image.transform.localPosition = Vector3.zero;
        image.transform.SetParent(parent,false);
		RectTransform nextRt = rt;
		image.rectTransform.localPosition = currentRt.localPosition;
		image.rectTransform.pivot = new Vector2(0,0.5f);

		Vector3 dir = nextRt.localPosition - currentRt.localPosition;
		// Items 100 units right and 100 up give a line about 141 long at an angle of 45°.
		image.rectTransform.sizeDelta = new Vector2(dir.magnitude,15);
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		image.rectTransform.rotation = Quaternion.Euler(0, 0, angle);

		currentRt = rt;
		current = i;
	}
}
