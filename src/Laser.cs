using UnityEngine;

/// <summary>
/// A sniper's aiming beam: a line from the muzzle to what it points at.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class Laser : MonoBehaviour
{
	private LineRenderer _line;

	void Awake()
	{
		_line = GetComponent<LineRenderer>();
	}

	public bool IsLineRenderEnable()
	{
		return _line.enabled;
	}

	public void SetLineRenderEnable(bool enable)
	{
		_line.enabled = enable;
	}

	public void SetPosition(int index, Vector3 position)
	{
		_line.SetPosition(index, position);
	}
}
