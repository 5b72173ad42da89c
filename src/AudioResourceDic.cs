/*
 * ScriptableObject asset holding the audio entries that AudioManager loads from Data/AudioConfig.
 */
using UnityEngine;


public class AudioResourceDic : ScriptableObject
{
    public AudioResourceElement[] audios;
}
