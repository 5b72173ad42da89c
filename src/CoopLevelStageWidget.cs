using UnityEngine;

/// <summary>
/// One level node on the co-op stage map; DrawLineUtil joins the nodes in hierarchy order.
/// </summary>
public class CoopLevelStageWidget : MonoBehaviour
{
}
