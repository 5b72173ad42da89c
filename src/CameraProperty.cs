/*
 * Serializable holder of camera range limits and offsets, with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class CameraProperty {

	public float minX;
	public float maxX;

	public float minY;
	public float maxY;

	public float distanceOffset;
	public float horizontalOffset;
	public float VerticalOffset;


	public float standPitchOff;
	public float standYawOff;
}
