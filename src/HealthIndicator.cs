using UnityEngine;

/// <summary>
/// Screen-edge blood: a flash on every hit, and a lasting glow while health is below lowHpPercent.
/// </summary>
public class HealthIndicator : MonoBehaviour
{
	public GameObject hurtFlash;
	public GameObject lowHealth;
	public float lowHpPercent = 0.3f;
	public float flashTime = 0.3f;

	private float _flashEnd;

	public void OnPlayerHpChange(float curHp, int totalHp, int deltaHp)
	{
		if (deltaHp < 0)
		{
			hurtFlash.SetActive(true);
			_flashEnd = Time.time + flashTime;
		}
		lowHealth.SetActive(curHp > 0 && totalHp > 0 && curHp / totalHp < lowHpPercent);
	}

	void Update()
	{
		if (_flashEnd > 0 && Time.time >= _flashEnd)
		{
			_flashEnd = 0;
			hurtFlash.SetActive(false);
		}
	}

	public void HideAll()
	{
		_flashEnd = 0;
		hurtFlash.SetActive(false);
		lowHealth.SetActive(false);
	}
}
