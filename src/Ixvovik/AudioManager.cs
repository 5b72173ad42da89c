/*
 * Plays game sound through one background AudioSource and a fixed pool of effect AudioSources, all
 * added to this GameObject. A caller passes an EffectHandler naming an audio id. PlayEffect
 * resolves that id through tables filled from the Data/AudioConfig asset, caps how many slots the
 * id may hold at once, claims the first free slot and writes its index into the handler. A slot
 * comes back through StopEffect, StopAllEffect, or Update noticing its source has gone idle; each
 * path resets the handler and lowers the id's play count.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Ixvovik
{
    /// <summary>
    /// Caller-owned ticket for one effect play. InstanceId is -1 while it holds no pool slot and
    /// the slot index while it does, so one handler never occupies two slots.
    /// </summary>
    [System.Serializable]
    public class EffectHandler
    {
        public enum EffectTypes
        {
            TypeDefault = -1,
            TypeAudio = 0,
            TypeParticle = 1,
            TypeCamera = 2,
        }

        public string EffectId;
        private int _instanceId = -1;
        public EffectTypes EffectType = EffectTypes.TypeDefault;
        public string Path { get; set; }
        public int InstanceId
        {
            get { return _instanceId;}
            set { _instanceId = value; }
        }

        /// <summary>
        /// AudioManager calls this each time it frees the handler's slot, which makes the handler
        /// playable again.
        /// </summary>
        public void ResetInstance()
        {
            _instanceId = -1;
        }
    }

    public class AudioManager : MonoBehaviour
    {
        public static readonly string playWinEvent = "PlayWin";
        public static readonly string playLoseEvent = "PlayLose";

        private Transform _cameraTransform;
        public AudioResourceDic _resourceDic;
        /// <summary>
        /// Read only in Awake to size the pool; changing it afterwards has no effect.
        /// </summary>
        public int effectTrack = 50;
        public AudioClip _backgroundClip;
        public AudioClip _winClip;
        public AudioClip _loseClip;

        private static AudioManager _instance;
        public static AudioManager Instance
        {
            get
            {
                return _instance;
            }
        }
        private AudioSource _backgroundAudiosource;

        private List<AudioSource> _effectAudiosources;
        /// <summary>
        /// Maps a pool slot index to the handler holding it; a slot counts as free exactly when its
        /// index is absent.
        /// </summary>
        private Dictionary<int, EffectHandler> _usedHandlers;
        /// <summary>
        /// _pathDic, _trackDic and _clipDic are keyed by config audio id; _onPlayDic counts how
        /// many slots each id holds right now.
        /// </summary>
        private Dictionary<string, string> _pathDic;
        private Dictionary<string, int> _trackDic;
        private Dictionary<string, int> _onPlayDic;
        private Dictionary<string, AudioClip> _clipDic;

        void Awake()
        {
            _instance = this;
            _backgroundAudiosource = this.gameObject.AddComponent<AudioSource>();
            _usedHandlers = new Dictionary<int, EffectHandler>();
            // _trackDic has to exist before InitDic runs, because InitDic fills it without
            // creating it.
            _trackDic = new Dictionary<string, int>();
            _onPlayDic = new Dictionary<string, int>();
            _effectAudiosources = new List<AudioSource>();
            for (int i = 0; i < effectTrack; i++)
            {
                AudioSource source = this.gameObject.AddComponent<AudioSource>();
                _effectAudiosources.Add(source);
            }

            InitDic();
            PlayBackground();
        }

        void Start()
        {
            // The camera transform is set only here and PlayWithDistance reads it, so that method
            // must not run before Start.
            _cameraTransform = PVECameraController.Instance.Core.transform;
        }

        private void InitDic()
        {
            _pathDic = new Dictionary<string, string>();
            _clipDic = new Dictionary<string, AudioClip>();
            AudioResourceDic dic = Resources.Load("Data/AudioConfig") as AudioResourceDic;
            // A missing asset or null array leaves the tables empty, and every later play request
            // just logs a warning.
            if (dic && dic.audios != null)
            {
                for (int i = 0; i < dic.audios.Length; i++)
                {
                    // Dictionary.Add throws on a repeated key, so every config id must be unique.
                    _pathDic.Add(dic.audios[i].id, dic.audios[i].path);
                    _trackDic.Add(dic.audios[i].id, dic.audios[i].maxTrack);
                    _clipDic.Add(dic.audios[i].id, dic.audios[i].audioClip);
                }
            }
        }

        /// <summary>
        /// Volume is 400 over the squared distance to the camera: at 40 units (1600) it is 0.25 and
        /// at 20 units (400) it is 1.0. Nearer than 20 units the squared distance is replaced by
        /// 600, giving about 0.67.
        /// </summary>
        public void PlayWithDistance(EffectHandler handler, Transform audio_transform, bool isLoop = false)
        {
            // 最小衰减距离
            float squareDistance = (audio_transform.position - _cameraTransform.position).sqrMagnitude;
            if (squareDistance < 400)
            {
                squareDistance = 600;
            }
            float volumn = 400 / squareDistance;
            PlayEffect(handler, isLoop, volumn);
        }

        public EffectHandler PlayEffect(EffectHandler handler, bool isLoop = false, float volumn = 1)
        {
            // A handler already holding a slot is returned as is, so a repeat call neither
            // restarts nor duplicates the sound.
            if (handler.InstanceId > -1)
            {
                return handler;
            }

            string path = GetPathById(handler.EffectId);
            if (path == null)
            {
                Debug.LogWarning(string.Format("the audio source not exist! id : {0}", handler.EffectId));
                return handler;
            }
            handler.Path = path;

            // 播放控制
            int playCount = 0;
            // Ids never played read as 0. The limit comes from the same config entry as the path,
            // so with maxTrack 5 and five slots already held the request is skipped.
            _onPlayDic.TryGetValue(handler.EffectId, out playCount);
            int maxTrack = 0;
            _trackDic.TryGetValue(handler.EffectId, out maxTrack);
            if (playCount >= maxTrack)
            {
                return handler;
            }
            // The count goes up only when a free source is taken; a Stop call or the Update sweep
            // for a held source brings it back down.
            for (int i = 0; i < _effectAudiosources.Count; i++)
            {
                // Takes the lowest free index; if every slot is held the loop finishes without
                // playing and the handler keeps InstanceId -1.
                if (!CheckOnPlay(i))
                {
                    IncreaseAudioPlayCount(handler.EffectId);
                    handler.InstanceId = i;
                    _usedHandlers.Add(i, handler);
                    // The clip is loaded by path at play time. If that load fails, the slot stays
                    // claimed with a silent source until the next Update releases it.
                    PlayEffectWithFullPath(handler.Path, _effectAudiosources[i], isLoop, volumn);
                    break;
                }
            }
            return handler;
        }

        private bool CheckOnPlay(int index)
        {
            return _usedHandlers.ContainsKey(index);
        }

        private void PlayEffectWithId(string audio_id, AudioSource source, bool isLoop, float volumn)
        {
            AudioClip audioClip;
            _clipDic.TryGetValue(audio_id, out audioClip);
            if (audioClip == null)
            {
                Debug.LogWarning(string.Format("the effect sound not exist {0}", audio_id));
                return;
            }
            if (source != null)
            {
                source.volume = volumn;
                source.clip = audioClip;
                source.loop = isLoop;
                source.Play();
            }
        }

        private int IncreaseAudioPlayCount(string audio_id)
        {
            int count = 1;
            if (!_onPlayDic.ContainsKey(audio_id))
            {
                _onPlayDic.Add(audio_id, count);
            }
            else
            {
                _onPlayDic.TryGetValue(audio_id, out count);
                _onPlayDic[audio_id] = count + 1;
            }
            return _onPlayDic[audio_id];
        }

        /// <summary>
        /// The count is floored at zero, so decrementing an id already at 0 leaves it there.
        /// </summary>
        private int DecAudioPlayCount(string audio_id)
        {
            int count = 0;
            _onPlayDic.TryGetValue(audio_id, out count);
            if (count > 0)
            {
                _onPlayDic[audio_id] = count - 1;
            }
            return _onPlayDic[audio_id];
        }

        private string GetPathById(string audio_id)
        {
            string path;
            _pathDic.TryGetValue(audio_id, out path);
            if (path == null)
            {
                Debug.LogWarning(string.Format("the audio source not exist! id : {0}", audio_id));
            }
            return path;
        }

        public void StopEffect(EffectHandler handler)
        {
            // Only an index inside the pool is acted on. The count drops only while the source
            // object still exists, but the slot is freed and the handler reset either way.
            if (handler.InstanceId > -1 && handler.InstanceId < _effectAudiosources.Count)
            {
                AudioSource source = _effectAudiosources[handler.InstanceId];
                if (source)
                {
                    source.Stop();
                    DecAudioPlayCount(handler.EffectId);
                }
                _usedHandlers.Remove(handler.InstanceId);
                handler.ResetInstance();
            }
        }

        private void PlayEffectWithFullPath(string filepath, AudioSource source, bool isLoop, float volumn)
        {
            AudioClip audioClip = Resources.Load(filepath) as AudioClip;
            if (audioClip == null)
            {
                Debug.LogWarning(string.Format("the effect sound not exist: {0}", filepath));
                return;
            }
            if (source != null)
            {
                source.volume = volumn;
                source.clip = audioClip;
                source.loop = isLoop;
                source.Play();
            }
        }

        public void StopAllEffect()
        {
            // stop the playing part
            for (int i = 0; i < _effectAudiosources.Count; i++)
            {
                if (_effectAudiosources[i] && _effectAudiosources[i].isPlaying)
                {
                    _effectAudiosources[i].Stop();
                }
            }
            // reset the handler and release
            foreach (int instanceId in new List<int>(_usedHandlers.Keys))
            {
                // The keys were copied into a new list above because removing entries while
                // enumerating the dictionary's live key collection throws.
                EffectHandler handler;
                _usedHandlers.TryGetValue(instanceId, out handler);
                if (handler != null)
                {
                    handler.ResetInstance();
                    _usedHandlers.Remove(instanceId);
                    DecAudioPlayCount(handler.EffectId);
                }
            }
        }

        public void PlayBackground(string filepath, bool isLoop = true)
        {
            AudioClip audioClip = Resources.Load(filepath) as AudioClip;
            _backgroundAudiosource.clip = audioClip;
            _backgroundAudiosource.loop = isLoop;
            _backgroundAudiosource.Play();
        }

        /// <summary>
        /// Restores the inspector-assigned clip, which is also the way back after PlayWin or
        /// PlayLose replaced it.
        /// </summary>
        public void PlayBackground(bool isLoop = true)
        {
            _backgroundAudiosource.clip = _backgroundClip;
            _backgroundAudiosource.loop = isLoop;
            _backgroundAudiosource.Play();
        }

        public void StopBackground()
        {
            _backgroundAudiosource.Stop();
        }

        public void PauseBackground()
        {
            if (_backgroundAudiosource.isPlaying)
            {
                _backgroundAudiosource.Pause();
            }
        }

        public void ResumeBackground()
        {
            if (!_backgroundAudiosource.isPlaying)
            {
                _backgroundAudiosource.UnPause();
            }
        }

        /// <summary>
        /// Swaps the background source to the win clip played once; the background music does not
        /// return on its own.
        /// </summary>
        public void PlayWin()
        {
            _backgroundAudiosource.Stop();
            _backgroundAudiosource.clip = _winClip;
            _backgroundAudiosource.loop = false;
            _backgroundAudiosource.Play();
        }

        public void PlayLose()
        {
            _backgroundAudiosource.Stop();
            _backgroundAudiosource.loop = false;
            _backgroundAudiosource.clip = _loseClip;
            _backgroundAudiosource.Play();
        }

        /// <summary>
        /// Each frame, every idle source is released and its clip reference dropped. One-shot
        /// effects free their slot once finished, while looping ones stay held until stopped.
        /// </summary>
        void Update()
        {
            for (int i = 0; i < _effectAudiosources.Count;i++ )
            {
                AudioSource source = _effectAudiosources[i];
                if (source && !source.isPlaying)
                {
                    EffectHandler handler;
                    _usedHandlers.TryGetValue(i, out handler);
                    if (handler != null)
                    {
                        handler.ResetInstance();
                        _usedHandlers.Remove(i);
                        DecAudioPlayCount(handler.EffectId);
                    }
                    if (source.clip != null)
                    {
                        source.clip = null;
                    }
                    
                }
                source = null;
            }
        }

        /// <summary>
        /// Clears and nulls the pool and four of the tables, so methods using them must not run
        /// afterwards.
        /// </summary>
        void OnDestroy()
        {
            _effectAudiosources.Clear();
            _effectAudiosources = null;
            _usedHandlers.Clear();
            _usedHandlers = null;
            _pathDic.Clear();
            _pathDic = null;
            _trackDic.Clear();
            _trackDic = null;
            _onPlayDic.Clear();
            _onPlayDic = null;
        }
    }
}
