using UnityEngine;

/// <summary>
/// A summoned spider (FireSpiderEX): it runs along the ground to its target and explodes there, or
/// earlier when it touches cover or a player; after _lifeTime it explodes where it is.
/// </summary>
[RequireComponent(typeof(ExPawn))]
public class SpiderController : Explosive
{
	public float _movSpeed = 4f;
	public float _lifeTime = 8f;
	public float _reachDistance = 0.5f;

	private Vector3 _target;
	private float _timer;

	public void Fire(Vector3 target)
	{
		_target = target;
		_target.y = transform.position.y;
		_timer = 0;
		_isActive = true;
		Vector3 dir = _target - transform.position;
		if (dir.sqrMagnitude > 0.0001f)
		{
			transform.forward = dir;
		}
	}

	void Update()
	{
		if (!_isActive)
		{
			return;
		}
		_timer += Time.deltaTime;
		Vector3 toTarget = _target - transform.position;
		float step = _movSpeed * Time.deltaTime;
		if (toTarget.magnitude <= Mathf.Max(step, _reachDistance) || _timer >= _lifeTime)
		{
			_boomPosition = transform.position;
			Boom();
			return;
		}
		transform.position += toTarget.normalized * step;
	}

	protected void OnTriggerEnter(Collider others)
	{
		int layer = others.gameObject.layer;
		if (_isActive && (layer == 9 || layer == 8))
		{
			_boomPosition = transform.position;
			Boom();
		}
	}
}
