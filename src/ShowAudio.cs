using UnityEngine;

public class ShowAudio : MonoBehaviour {
    public AudioClip[] ShowAD;
    AudioSource ShowADS;
    
    public float AudioVolume;
	// Use this for initialization
	void Start () {
        ShowADS = GetComponent<AudioSource>();
	}
    
    public void AudioShow(int i)
    {
        // Assigns the clip and plays it at the configured volume.
        ShowADS.clip = ShowAD[i];
        ShowADS.PlayOneShot(ShowAD[i], AudioVolume);
    }

    public void AudioShowSecond(AudioClip ads)
    {
        ShowADS.PlayOneShot(ads);
    }
	
    public void PlayBaLu()
    {
        PVELevelManager.Instance.PlayBalu(15f);
    }
	// Update is called once per frame
	void Update () {
	    
	}
}
