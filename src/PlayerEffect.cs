/*
 * Holds a player's serialized sound and effect assets and plays a random zip sound through the
 * player's AudioSource.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerEffect
{
	public AudioClip[] _zipSounds;
	public AudioClip _rpgZipSounds;
	public GameObject _rebornEffect;
	public GameObject _invisibleEffect;
	private AudioSource _source;
	private AIPlayerBase _player;

	public void Init(AIPlayerBase player)
	{
		_player = player;
		_source = player.GetComponent<AudioSource>();
	}
	public void PlayZipSound()
	{
		// An empty array plays nothing; the int Range upper bound is exclusive, and Init must have
		// set _source first.
		if (_zipSounds.Length > 0)
		{
			int index = UnityEngine.Random.Range(0, _zipSounds.Length);
			_source.PlayOneShot(_zipSounds[index]);
		}
	}

	public void PlayReborn()
	{
	}

	public void PlayInvisible()
	{
	}
}
