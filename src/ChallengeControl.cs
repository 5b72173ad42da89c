using UnityEngine;

/// <summary>
/// The challenge mode's part of the battle canvas, set in the prefab.
/// </summary>
public class ChallengeControl : MonoBehaviour
{
}
