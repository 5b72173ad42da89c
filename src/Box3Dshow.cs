using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

/// <summary>
/// The box on the box-opening pop-up: shows the bought box, plays its drop, and once it has
/// landed lets the pop-up list what came out (StoreGetBoxPopPage.PlayBox).
/// </summary>
public class Box3Dshow : MonoBehaviour
{
	public Image boxImage;
	public Animator boxAnimator;
	public float downTime = 1f;

	public void Init(string icon)
	{
		boxImage.overrideSprite = ResUtil.GetPropIconByIconName(icon);
	}

	public void PlayDown()
	{
		gameObject.SetActive(true);
		boxAnimator.Play("BoxDown");
		StartCoroutine(Landed());
	}

	private IEnumerator Landed()
	{
		yield return new WaitForSeconds(downTime);
		StoreGetBoxPopPage page = GetComponentInParent<StoreGetBoxPopPage>();
		if (page != null)
		{
			page.PlayBox();
		}
	}
}
