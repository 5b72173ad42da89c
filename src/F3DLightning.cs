using UnityEngine;
using Ixvovik;

/// <summary>
/// One bolt of a lightning gun's beam: aimed like F3DBeam, but drawn as a jagged line of
/// `segments` points whose inner ones jump sideways by up to jitter every shot.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class F3DLightning : MonoBehaviour
{
	public float maxLength = 100f;
	public int segments = 12;
	public float jitter = 0.3f;

	private LineRenderer _line;

	void Awake()
	{
		_line = GetComponent<LineRenderer>();
	}

	public void OnSpawned()
	{
		_line.enabled = true;
	}

	public void OnDespawned()
	{
		_line.enabled = false;
	}

	public void Fire(out RaycastHit hitPoint, out bool ishit, AIAgent owner, Vector3 target)
	{
		Vector3 origin = transform.position;
		Vector3 end = F3DBeam.Cast(origin, owner, target, maxLength, out hitPoint, out ishit);

		int count = Mathf.Max(2, segments);
		_line.SetVertexCount(count);
		for (int i = 0; i < count; i++)
		{
			Vector3 p = Vector3.Lerp(origin, end, i / (float)(count - 1));
			if (i > 0 && i < count - 1)
			{
				p += new Vector3(Random.Range(-jitter, jitter), Random.Range(-jitter, jitter), Random.Range(-jitter, jitter));
			}
			_line.SetPosition(i, p);
		}
	}
}
