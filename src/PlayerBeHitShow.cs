using UnityEngine;

/// <summary>
/// Full-screen marks of special hits on the player: claw scratches (melee skill) and a jet splash;
/// each stays showTime seconds.
/// </summary>
public class PlayerBeHitShow : MonoBehaviour
{
	public GameObject claw;
	public GameObject jet;
	public float showTime = 1.5f;

	private float _clawEnd;
	private float _jetEnd;

	public void clawHit()
	{
		claw.SetActive(true);
		_clawEnd = Time.time + showTime;
	}

	public void JetHit()
	{
		jet.SetActive(true);
		_jetEnd = Time.time + showTime;
	}

	void Update()
	{
		if (_clawEnd > 0 && Time.time >= _clawEnd)
		{
			_clawEnd = 0;
			claw.SetActive(false);
		}
		if (_jetEnd > 0 && Time.time >= _jetEnd)
		{
			_jetEnd = 0;
			jet.SetActive(false);
		}
	}

	public void HideAll()
	{
		_clawEnd = _jetEnd = 0;
		claw.SetActive(false);
		jet.SetActive(false);
	}
}
