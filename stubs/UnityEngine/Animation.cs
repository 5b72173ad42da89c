// Stand-in for Unity's engine: Animator and Animation keep their parameters, states and clips and move nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4 }

	/// <summary>The state a layer of an Animator is in.</summary>
	public struct AnimatorStateInfo
	{
		/// <summary>Whole loops plus the fraction of the current one; a state lasts one second here.</summary>
		public float normalizedTime { get; internal set; }
		public int fullPathHash { get; internal set; }
	}

	/// <summary>A state machine of animations: it keeps parameters, layer weights and each layer's state and
	/// the time it started. Its controller's states are the ones a prefab list gives it (Resources), each with its
	/// clip's length and the animation events the clip sends at its end.</summary>
	public class Animator : Behaviour
	{
		internal List<(int hash, float length, string endEvent)> controller = new List<(int, float, string)>();
		/// <summary>The state the base layer starts in (0: none), played when the Animator first runs.</summary>
		internal int defaultState;
		bool entered;
		readonly Dictionary<int, (string endEvent, float due, int frame)> ending = new Dictionary<int, (string, float, int)>();
		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		readonly Dictionary<int, (int hash, float start)> states = new Dictionary<int, (int, float)>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public int layerCount { get { return 0; } }

		/// <summary>A stable number for a state or parameter name (a CRC-32 of its text).</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (var b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { ints[id] = value; }
		public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		/// <summary>A base-layer state, known by its name or its full path ("Base Layer.Name").</summary>
		internal void AddState(string name, float length, string endEvent, bool isDefault = false)
		{
			if (isDefault) defaultState = StringToHash(name);
			controller.Add((StringToHash(name), length, endEvent));
			controller.Add((StringToHash("Base Layer." + name), length, endEvent));
		}
		public bool HasState(int layerIndex, int stateID) { return layerIndex == 0 && controller.Exists(c => c.hash == stateID); }
		public bool IsInTransition(int layerIndex) { return false; }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			states[layer < 0 ? 0 : layer] = (stateNameHash, Time.time - normalizedTime);
			ending.Remove(layer < 0 ? 0 : layer);
			var clip = controller.Find(c => c.hash == stateNameHash);
			// A clip may send several events at its end, one a list row.
			var events = string.Join(",", controller.Where(c => c.hash == stateNameHash && c.endEvent != null).Select(c => c.endEvent).Distinct());
			if (events != "") ending[layer < 0 ? 0 : layer] = (events, Time.time + clip.length * (1f - normalizedTime), Time.frameCount);
		}

		/// <summary>Sends the end event of each layer's clip to the object's scripts once the clip has played out (a
		/// zero-length clip the next frame), as Unity calls an animation event.</summary>
		internal override void Tick()
		{
			if (!entered)
			{
				entered = true;
				if (defaultState != 0 && !states.ContainsKey(0)) Play(defaultState, 0, 0f);
			}
			foreach (var e in ending.ToArray())
				if (e.Value.frame < Time.frameCount && e.Value.due <= Time.time && ending.Remove(e.Key))
					foreach (var name in e.Value.endEvent.Split(',')) gameObject.SendMessage(name);
		}
		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
		{
			Play(stateHashName, layer, normalizedTimeOffset);
		}
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(StringToHash(stateName), -1, 0f); }
		public void CrossFadeInFixedTime(int stateNameHash, float transitionDuration) { Play(stateNameHash, -1, 0f); }
		public void StopPlayback() { }
		/// <summary>Back to the default pose: states, parameters and triggers cleared.</summary>
		public void Rebind()
		{
			states.Clear();
			ending.Clear();
			ints.Clear();
			triggers.Clear();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (!states.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo();
			return new AnimatorStateInfo { fullPathHash = s.hash, normalizedTime = (Time.time - s.start) * speed };
		}
	}

	/// <summary>An animation clip: its name, length and wrap mode.</summary>
	public class AnimationClip : Object
	{
		public WrapMode wrapMode { get; set; }
		public float length { get; set; }
	}

	/// <summary>A clip's playing state inside an Animation component.</summary>
	public class AnimationState
	{
		readonly List<Transform> mixing = new List<Transform>();

		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		/// <summary>Seconds into the clip.</summary>
		public float time { get { return playing ? (Time.time - start) * speed : stopTime; } set { start = Time.time - (speed == 0f ? 0f : value / speed); stopTime = value; } }
		float stopTime;
		internal bool playing;
		internal float start;

		public void AddMixingTransform(Transform mix) { mixing.Add(mix); }
	}

	/// <summary>The legacy animation player: named clips, which one plays and when it ends. Its clips are a prefab's
	/// (a prefab list's "Class Animation Clip Seconds") and go with a copy of it.</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}

		/// <summary>Plays the named clip, stopping the others on its layer; false when there is no such clip.</summary>
		public bool Play(string animation)
		{
			var s = this[animation];
			if (s == null) return false;
			foreach (var o in states)
				if (o.layer == s.layer) o.playing = false;
			s.playing = true;
			s.start = Time.time;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void Stop()
		{
			foreach (var s in states) s.playing = false;
		}
		/// <summary>Playing until its length has passed, or for ever when it loops.</summary>
		public bool IsPlaying(string name)
		{
			var s = this[name];
			if (s == null || !s.playing) return false;
			var length = s.clip != null ? s.clip.length : 0f;
			return s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || Time.time - s.start < length;
		}
	}

	/// <summary>A curve over time set in the inspector; one made in code has no keys and is 0 everywhere.</summary>
	public class AnimationCurve
	{
		public float Evaluate(float time) { return 0f; }
	}

	/// <summary>The event an animation clip fires at a key frame.</summary>
	public class AnimationEvent
	{
	}
}
