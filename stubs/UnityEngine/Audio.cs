// Stand-in for Unity's engine: AudioSource keeps its clip, settings and playing state and sounds nothing.
namespace UnityEngine
{
	public enum AudioRolloffMode { Linear = 1 }

	/// <summary>Plays clips: here it records what plays, from when, and for how long.</summary>
	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float start, pausedAt;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		/// <summary>The last clip given to PlayOneShot.</summary>
		public AudioClip lastOneShot { get; private set; }

		/// <summary>Playing from Play until the clip's length has passed, or for ever when looping.</summary>
		public bool isPlaying
		{
			get
			{
				if (!playing || paused || clip == null || Time.time < start) return false;
				return loop || Time.time - start < clip.length / (pitch == 0f ? 1f : System.Math.Abs(pitch));
			}
		}

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			playing = true;
			paused = false;
			start = Time.time + delay;
		}
		public void Stop() { playing = paused = false; }
		public void Pause()
		{
			if (!playing || paused) return;
			paused = true;
			pausedAt = Time.time;
		}
		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			start += Time.time - pausedAt;
		}
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}
}
