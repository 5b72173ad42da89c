/*
 * Rebuilds a rank list by destroying every row under _topRt and instantiating 100 row prefabs,
 * resizing the container after each one. Refresh and both tab-click handlers trigger the same
 * rebuild and ignore their arguments.
 */
using UnityEngine;

public class Rank1Widget : MonoBehaviour {

	public RectTransform _topRt;
	public UIAniAgent _aniAgent;

	public void Refresh ()
	{
		RefreshContent ();
	}

	public void OnClickTapbarArea(int idx, UnityEngine.UI.Button target)
	{
		RefreshContent ();
	}

	public void OnClickTapbarType(int idx, UnityEngine.UI.Button target)
	{
		RefreshContent ();
	}

	public void PlayPopAni()
	{
		_aniAgent.Play ("RankPop");
	}

	private void RefreshContent()
	{
		DestoryAllChild (_topRt);
		for (int i = 0; i < 100; i++) {
			AddItem();
		}
	}

	private void AddItem()
	{
		GameObject obj = GameObject.Instantiate (Resources.Load("Prefabs/UI/Widgets/RankItem1Widget")) as GameObject;
		RectTransform rt = obj.GetComponent <RectTransform>();
		rt.SetParent (_topRt, false);
		float height = Ixvovik.UiUtil.GetGridHeight (_topRt);
		_topRt.sizeDelta = new Vector2 (_topRt.sizeDelta.x, height);
	}

	void DestoryAllChild(Transform tf)
	{
		for (int i = 0; i < tf.childCount; i++) {
			GameObject.Destroy(tf.GetChild(i).gameObject);
		}
		// Destroy is deferred to the end of the frame, so the rows are detached now to keep them
		// out of the grid height that AddItem computes.
		tf.DetachChildren();
	}
}
