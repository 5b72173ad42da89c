/*
 * Serializable speech-line data: icon, name, text key, duration and audio clip.
 */
using UnityEngine;

[System.Serializable]
public class SayInfo
{
    public Sprite icon;
    public string name;
    public string sayKey;
    public float duration;
    public AudioClip sayClip;
}
