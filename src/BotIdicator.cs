/*
 * Keeps a tutorial indicator floating above this object's pawn on the UI layer. Start creates it
 * hidden under the PVE UI root. Each frame it is shown and moved while the pawn is alive, and
 * hidden otherwise.
 */
using UnityEngine;
using Ixvovik;

public class BotIdicator : MonoBehaviour {

    GameObject _indicator;
    Pawn pawn;
    Transform mTrs;
    // Use this for initialization
    void Start () {
        pawn = GetComponent<Pawn>();
        mTrs = transform;
        _indicator = Instantiate(Resources.Load("Prefabs/Tutorial/indicate")) as GameObject;
        // Passing false keeps the prefab's local layout under the UI root rather than its world
        // position.
        _indicator.transform.SetParent(PVEUIManager.Instance.gameObject.transform, false);
        _indicator.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        if (pawn != null && pawn.IsAlived && _indicator != null)
        {
            if (!_indicator.activeSelf)
            {
                _indicator.SetActive(true);
            }
            // Projects a point 1.8 units above the pawn to screen space with the gameplay camera,
            // then back into the UI camera's world space, so the indicator lines up with the
            // pawn's head on the UI layer.
            Vector3 pos1 = PVECameraController.Instance.Core.WorldToScreenPoint(mTrs.position + new Vector3(0, 1.8f, 0));
            pos1 = PVECameraController.Instance.UICamera.ScreenToWorldPoint(pos1);
            _indicator.transform.position = pos1;
        }
        else if (_indicator != null && _indicator.activeSelf)
        {
            _indicator.SetActive(false);
        }
	}
}
