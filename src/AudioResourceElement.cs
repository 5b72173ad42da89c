/*
 * Serializable config entry linking an audio id to its resource path, clip and limit on
 * simultaneous plays.
 */
using UnityEngine;

[System.Serializable]
public class AudioResourceElement
{
    public string id;
    public string path;
    public int order;
    public AudioClip audioClip;
    public int maxTrack = 5;
}
