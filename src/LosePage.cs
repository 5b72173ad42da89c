using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result page of a lost single-player stage: why it was lost, and the ways to get stronger or try
/// again.
/// </summary>
public class LosePage : MonoBehaviour
{
	public Text _reasonText;

	public void Show(string reason)
	{
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
		_reasonText.text = reason;
	}

	public void OnClickRetry()
	{
		PVEUIManager.Instance.RestartGame();
	}

	public void OnClickBack()
	{
		PVEUIManager.Instance.GoSelectLevelPage();
	}

	public void OnClickWeapon()
	{
		PVEUIManager.Instance.GoWeaponInfoPage();
	}

	public void OnClickCommando()
	{
		PVEUIManager.Instance.GoCommandoPage();
	}

	public void OnClickStore()
	{
		PVEUIManager.Instance.GoStoragePage();
	}
}
