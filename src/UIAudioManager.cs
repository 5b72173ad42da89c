using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the UI's background music, a second music track and short sound effects from audio
/// sources on GameRoot. Clips are loaded from Resources by path once and kept; nothing plays while
/// the music setting is off.
/// </summary>
public class UIAudioManager : MonoBehaviour
{
	AudioSource _bgSource;
	AudioSource _musicSource;
	List<AudioSource> _effectSources = new List<AudioSource>();
	Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	string _bgName;

	public static UIAudioManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.uiAudioManager : null;
		}
	}

	public void Init()
	{
		_bgSource = gameObject.AddComponent<AudioSource>();
		_bgSource.playOnAwake = false;
		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.playOnAwake = false;
	}

	static bool IsMusicOn
	{
		get { return LocalDataManager.Instance == null || LocalDataManager.Instance.GetSettingMusicState() != 0; }
	}

	AudioClip GetClip(string path)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(path, out clip))
		{
			clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
			_clips[path] = clip;
		}
		return clip;
	}

	/// <summary>
	/// Starts the named background clip; the same clip already playing keeps playing.
	/// </summary>
	public void PlayBgMusic(string name, float volume = 1f, bool loop = true)
	{
		if (!IsMusicOn)
		{
			return;
		}
		if (_bgName == name && _bgSource.isPlaying)
		{
			_bgSource.volume = volume;
			return;
		}
		_bgName = name;
		_bgSource.clip = GetClip(name);
		_bgSource.volume = volume;
		_bgSource.loop = loop;
		_bgSource.Play();
	}

	public void StopBgMusic()
	{
		_bgName = null;
		_bgSource.Stop();
	}

	public void SetBgMusicVolume(float volume)
	{
		_bgSource.volume = volume;
	}

	public void PlayMusic(AudioClip clip, float volume, bool loop = false)
	{
		if (!IsMusicOn || clip == null)
		{
			return;
		}
		_musicSource.clip = clip;
		_musicSource.volume = volume;
		_musicSource.loop = loop;
		_musicSource.Play();
	}

	public void StopMusic()
	{
		_musicSource.Stop();
	}

	public void PlayEffect(string name, float volume = 1f, bool loop = false)
	{
		PlayEffect(GetClip(name), volume, loop);
	}

	/// <summary>
	/// Plays on the first idle effect source, adding one when all are busy.
	/// </summary>
	public void PlayEffect(AudioClip clip, float volume = 1f, bool loop = false)
	{
		if (!IsMusicOn || clip == null)
		{
			return;
		}
		AudioSource source = _effectSources.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			_effectSources.Add(source);
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
	}
}
