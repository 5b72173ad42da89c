/*
 * An Image that rejects every raycast, so UI raycasts pass through it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageWithoutEvent : Image
{
	public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		return false;
	}
}
