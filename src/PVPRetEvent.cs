/*
 * On Awake it plays the assigned clip and restarts the particle effect if one is set; OnPVPOver
 * passes control to the owner's OnPVPEnd.
 */
using UnityEngine;
using Ixvovik;

public class PVPRetEvent : MonoBehaviour {
    public PVPResult _owner;
    public AudioClip _retClip;
    public ParticleSystem _partcle;

	public PVPRetEvent() {
	
	}

    public void Awake() {
        UIAudioManager.Instance.PlayEffect(_retClip, 1f, false);
        if (_partcle != null) {
            _partcle.Stop(true);
            _partcle.Play(true);
        }
    }

    public void OnPVPOver() {
        _owner.OnPVPEnd();
    }
}
