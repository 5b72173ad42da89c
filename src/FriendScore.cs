using UnityEngine;

/// <summary>
/// The friend's score panel of the battle overlay; BattleIndicator switches it on and off.
/// </summary>
public class FriendScore : MonoBehaviour
{
}
