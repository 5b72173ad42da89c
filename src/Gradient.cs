using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI mesh effect that colours its graphic from topColor at the top edge to bottomColor at the
/// bottom, as the co-op result title uses it.
/// </summary>
public class Gradient : BaseMeshEffect
{
	public Color32 topColor = new Color32(255, 255, 255, 255);
	public Color32 bottomColor = new Color32(255, 255, 255, 255);
}
