using UnityEngine;

/// <summary>
/// The coin counter of the battle overlay for award stages, set in the prefab.
/// </summary>
public class CoinCollecter : MonoBehaviour
{
}
