using Ixvovik;
using UnityEngine;

/// <summary>
/// An arrow round the screen centre pointing to where the last hit on the player came from; it
/// fades after showTime seconds.
/// </summary>
public class DamageFromIndicator : MonoBehaviour
{
	public RectTransform arrow;
	public float showTime = 1f;

	private float _hideTime;

	/// <summary>
	/// Points the arrow at attacker as seen from player along the camera's view: straight up is in
	/// front, a quarter turn left or right is to that side.
	/// </summary>
	public void Show(Pawn attacker, ActionController player)
	{
		if (attacker == null || player == null)
		{
			return;
		}
		Vector3 toAttacker = attacker.transform.position - player.transform.position;
		float viewYaw = PVECameraController.Instance != null ? PVECameraController.Instance.EyeAngles().y : player.transform.eulerAngles.y;
		float angle = Mathf.Atan2(toAttacker.x, toAttacker.z) * Mathf.Rad2Deg - viewYaw;
		arrow.localEulerAngles = new Vector3(0, 0, -angle);
		arrow.gameObject.SetActive(true);
		_hideTime = Time.time + showTime;
	}

	void Update()
	{
		if (_hideTime > 0 && Time.time >= _hideTime)
		{
			_hideTime = 0;
			arrow.gameObject.SetActive(false);
		}
	}
}
