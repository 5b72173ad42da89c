using UnityEngine;

/// <summary>
/// While enabled, fades its line's colour from fromColor to toColor over _changeDuration seconds
/// and back again, so a drawn path pulses.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LineRenderUtil : MonoBehaviour
{
	public float _changeDuration = 1f;
	public Color fromColor = Color.white;
	public Color toColor = new Color(1f, 1f, 1f, 0.2f);

	private LineRenderer _line;
	private float _startTime;

	void Awake()
	{
		_line = GetComponent<LineRenderer>();
	}

	void OnEnable()
	{
		_startTime = Time.time;
	}

	void Update()
	{
		float t = 1f;
		if (_changeDuration > 0)
		{
			t = (Time.time - _startTime) / _changeDuration % 2f;
			t = t > 1f ? 2f - t : t;
		}
		Color c = new Color(Mathf.Lerp(fromColor.r, toColor.r, t), Mathf.Lerp(fromColor.g, toColor.g, t),
			Mathf.Lerp(fromColor.b, toColor.b, t), Mathf.Lerp(fromColor.a, toColor.a, t));
		_line.SetColors(c, c);
	}
}
