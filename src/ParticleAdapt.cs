using UnityEngine;

/// <summary>
/// 特效自适应屏幕
/// </summary>
public class ParticleAdapt : MonoBehaviour {

// Use this for initialization
    void Start () {
        // Scales each particle start size once by the UI canvas scale factor, which needs
        // PageManager's UI root.
        ParticleSystem[] pss = transform.GetComponentsInChildren<ParticleSystem>();
        for(int i = 0;i < pss.Length;i++)
        {
            pss[i].startSize *= PageManager.Instance.GetScaleFactor();
        }
	}

	// Update is called once per frame
	void Update () {

	}

}
