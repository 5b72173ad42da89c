/*
 * Plays lightning particles with a thunder sound delayed by 0.3 seconds when the scene starts, and
 * stops the particles after 3 seconds. ShowLighting replays the effect with an extra clip. Other
 * methods hand rain and chase sounds to PVELevelManager or destroy the lighting object.
 */
using UnityEngine;
using Ixvovik;

public class SceneLighting : MonoBehaviour {

    public GameObject Lighting;
    public ParticleSystem Lighting1;
    public ParticleSystem Lighting2;

    private AudioSource ShowADS;
    private AudioSource RainShound;

    void Start()
    {
        ShowADS = GetComponent<AudioSource>();
        // The audio sources are set before the null checks, so they exist even when Start exits
        // early.
        RainShound = gameObject.AddComponent<AudioSource>() as AudioSource;

        if (Lighting == null)
        {
            return;
        }

        if (Lighting1 == null)
        {
            return;
        }

        if (Lighting2 == null)
        {
            return;
        }

        Lighting1.Play();
        Lighting2.Play();
        Lighting.GetComponent<AudioSource>().PlayDelayed(0.3f);
        // Invoke finds the method by this string, so LightingDisapper must keep this exact name.
        Invoke("LightingDisapper", 3.0f);

    }

    void ShowLighting(AudioClip audio)
    {
        if (Lighting == null)
        {
            return;
        }
        Lighting.GetComponent<AudioSource>().PlayDelayed(0.3f);
        Lighting1.Play();
        Lighting2.Play();
        ShowADS.PlayOneShot(audio);
        ShowADS.volume = 0.5f;
    }

    void LightingDisapper()
    {
        Lighting1.Stop();
        Lighting2.Stop();
    }

    void PlayCheaseSound()
    {
        PVELevelManager.Instance.PlayChase(0f);
    }

    void PlayBaluSound()
    {
    }

    void RainSoundStart()
    {
        PVELevelManager.Instance.PlayRain();
    }

    void DelayDestroy()
    {
        Destroy(Lighting);
    }
}
