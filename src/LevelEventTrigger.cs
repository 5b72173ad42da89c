using UnityEngine;

/// <summary>
/// Base of the scene objects that raise level events (wave killed, hit points low, close-up).
/// </summary>
public class LevelEventTrigger : MonoBehaviour
{
	protected virtual void Start()
	{
	}
}
