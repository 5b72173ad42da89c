/*
 * Drives a character's animation through either a legacy Animation component, when one is
 * attached, or an Animator. Play and PlayState record a per-layer request and a two-frame
 * countdown, and Update fires each queued request once its layer's countdown runs out. Update also
 * watches layer 0's normalized time and tells the owning ActionController each time the clip
 * completes a loop. CrossFade can switch to a mirrored "_l" state and swap two hand nodes between
 * their parents. LateUpdate rotates the owner's chest after the animation pose is applied. Init
 * must be called before Play(aniName, aniName1, part), Flip or the chest methods, because they use
 * the owner reference it stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class AniAgent : MonoBehaviour, HLAgent
{
    /// <summary>
    /// Legacy Animation component. When it is present, Update returns early, and the string Play
    /// overloads and Stop use it instead of the Animator.
    /// </summary>
    private Animation _animations;
    private Pawn _objOwner;

    private int _stateID;
    /// <summary>
    /// Set by PlayState and cleared by Play(int). It decides whether PlayAni cross-fades to a
    /// stored hash or only resets the "layer" integer parameter.
    /// </summary>
    private bool _inStateMode;
    public bool needUpdateRotation = false;
    /// <summary>
    /// Extra chest angles in degrees, applied on top of the animated pose each LateUpdate while
    /// needUpdateRotation is set.
    /// </summary>
    [Range(-45, 45)]
    public float AngleVertical;
    [Range(-45, 45)]
    public float AngleHorizontal;
    public Animator animator { get; set; }
    private Vector3 _scale;
    public bool InMirrorMode { get; set; }
    protected ActionController _ac;
    /// <summary>
    /// Right and left attachment nodes. CrossFade swaps them between each other's original parent
    /// and local pose, which Awake records.
    /// </summary>
    public Transform _rightNode;
    public Transform _leftNode;

    protected Transform _currRight = null;
    protected Transform _currLeft = null;

    protected Vector3 _rightPos;
    protected Vector3 _leftPos;

    protected Quaternion _rightR;
    protected Quaternion _leftR;

    protected Transform _rightP;
    protected Transform _leftP;

    /// <summary>
    /// With mirroring on, Flip only records beFlip for CrossFade. With it off, Flip negates the
    /// owner's x scale.
    /// </summary>
    public bool _mirror;
    private float _speed;

    /// <summary>
    /// Layer 0 normalized time from the previous Update, used to detect when a loop completes.
    /// </summary>
    private float _playbackTime;

    private bool beFlip = false;

    /// <summary>
    /// Per-layer countdown, request flag, hash and key. Each array has three entries, so layer
    /// indices must be 0 to 2.
    /// </summary>
    private int[] _frameCount = new int[3];

    private bool[] _needPlay = new bool[3];
    private int[] _aniHashCode = new int[3];

    private string[] _keys = new string[3];

    /// <summary>
    /// Caches, per state name, whether a "_l" mirrored state exists, so each name triggers only one
    /// HasState lookup.
    /// </summary>
    private Dictionary<string, bool> _mirrorDic = new Dictionary<string, bool>();

    private void Awake()
    {
        animator = GetComponent<Animator>();
        _animations = GetComponent<Animation>();

        // Saved so that Pause and Resume can restore the speed.
        _speed = animator.speed;

        _currRight = _rightNode;
        _currLeft = _leftNode;

        // Only _rightNode is checked, so _leftNode must be assigned whenever _rightNode is.
        if (_rightNode != null)
        {

            _rightPos = _rightNode.localPosition;
            _leftPos = _leftNode.localPosition;

            _rightR = _rightNode.localRotation;
            _leftR = _leftNode.localRotation;

            _rightP = _rightNode.parent;
            _leftP = _leftNode.parent;
        }
    }

    public void PlayState(int stateID, int layerID = 0, int weight = 1)
    {
        animator.SetLayerWeight(layerID, weight);
        // The state is chosen through the integer parameter "layer" plus the layer index, for
        // example "layer1" for layer 1.
        animator.SetInteger("layer" + layerID, stateID);

        _needPlay[layerID] = true;
        _aniHashCode[layerID] = stateID;
        _inStateMode = true;
        // Starts the countdown, so a Play call on this layer is held back until Update has counted
        // down two frames that are not in transition.
        _frameCount[layerID] = FRAME_COUNT;

    }

    /// <summary>
    /// Number of frames without a transition that a layer must wait before its queued request is
    /// applied.
    /// </summary>
    private const int FRAME_COUNT = 2;
    public void Disabled()
    {
        animator.enabled = false;
    }
    public void Reable()
    {
        animator.enabled = true;
        // Rebind resets the Animator to its default pose after re-enabling it.
        animator.Rebind();
    }
    public void ApplyRootMotion(bool apply)
    {
        animator.applyRootMotion = apply;
    }
    public void PlayBaseState(string key, int stateID)
    {
       
        PlayState(key, stateID, 0, 1);
    }

    public void PlayState(string key, int stateID, int layerID = 0, int weight = 1)
    {
        // The key is stored per layer, but PlayAni still resets the "layer" plus index parameter
        // and not this key.
        _keys[layerID] = key;
        animator.SetLayerWeight(layerID, weight);
         
        if (key != null)
        {
            animator.SetInteger(key, stateID);
        }
        else
        {
            animator.SetInteger("layer" + layerID, stateID);
        }
      
        _needPlay[layerID] = true;
        _aniHashCode[layerID] = stateID;
        _inStateMode = true;      
        _frameCount[layerID] = FRAME_COUNT;

    }

    public void Play(int stateNameHash, int layerIndex = 0, float weight = 1f)
    {
        _needPlay[layerIndex] = true;
        _aniHashCode[layerIndex] = stateNameHash;
        _inStateMode = false;
        animator.SetLayerWeight(layerIndex, weight);


        // When a countdown is already running, only the request is stored, and Update calls
        // PlayAni for this layer once the count reaches 0.
        if (_frameCount[layerIndex] == 0)
        {
            PlayAni(layerIndex);
        }
    }

    public void Play(string aniName, string layerName)
    {
        // For example, layerName "Base" and aniName "Run" give "Base.Run", which is hashed and
        // played on layer 0.
        string name = string.Format("{0}.{1}", layerName, aniName);
        Play(Animator.StringToHash(name), 0, 1f);
    }

    public void Play(string aniName, string aniName1, string part)
    {
        if (_animations != null)
        {
            string aniName2 = aniName + aniName1;
            if (_animations.GetClip(aniName2) == null)
            {
                // On first use, copies the clip aniName1 under the combined name and limits it to
                // the bone found at path part under the owner. Later calls reuse the cached clip.
                _animations.AddClip(_animations.GetClip(aniName1), aniName2);
                Transform t = _ac.cachedTr.Find(part);

                _animations[aniName2].AddMixingTransform(t);
                _animations[aniName2].wrapMode = _animations.GetClip(aniName1).wrapMode;
            }

            // The partial clip runs on layer 0 above the full-body clip on layer -1, so it
            // overrides only the masked bones. Playing it stops only clips on layer 0, so aniName
            // keeps running.
            _animations[aniName2].layer = 0;
            _animations[aniName].layer = -1;

            _animations.Play(aniName);
            _animations.Play(aniName2);

        }
        else Play(Animator.StringToHash("Base." + aniName), 0, 1f);
    }

    public void Play(string aniName, float fadeTime = 0)
    {
        if (_animations == null)
        {
            Play(Animator.StringToHash("Base." + aniName), 0, 1f);
        }
        else if (fadeTime < 0)
        {
            _animations.CrossFade(aniName);
        }
        else
        {
            _animations[aniName].layer = 0;
            _animations.CrossFade(aniName);
        }
    }

    public void CrossFade(string name, float duration = 0.1f)
    {
        if (_mirror)
        {
            if (!_mirrorDic.ContainsKey(name))
            {
                // State names that contain "Base" are looked up on layer 0 and all others on layer
                // 1.
                if (name.Contains("Base"))
                {
                    if (animator.HasState(0, Animator.StringToHash(name + "_l")))
                        _mirrorDic.Add(name, true);
                    else
                        _mirrorDic.Add(name, false);
                }
                else
                {
                    if (animator.HasState(1, Animator.StringToHash(name + "_l")))
                        _mirrorDic.Add(name, true);
                    else
                        _mirrorDic.Add(name, false);
                }
            }
            // The mirrored state is used only when it exists and Flip(true) has been called.
            if (_mirrorDic[name] && beFlip)
            {
                InMirrorMode = true;
             
                animator.CrossFadeInFixedTime(name + "_l", duration);
                // The swap runs only while the nodes are in their normal places, so repeated
                // mirrored fades do not swap them back.
                if (_currLeft == _leftNode)
                {
                    _currRight.parent = _leftP;
                    _currRight.localPosition = _leftPos;
                    _currRight.localRotation = _leftR;
                    _currLeft.parent = _rightP;
                    _currLeft.localPosition = _rightPos;
                    _currLeft.localRotation = _rightR;
                    _currRight = _leftNode;
                    _currLeft = _rightNode;
                }
            }
            else
            {
                InMirrorMode = false;
                animator.CrossFadeInFixedTime(name, duration);
                // Undoes the mirrored swap: each node goes back to its own parent and pose, and
                // the current references are reset.
                if (_currLeft != _leftNode)
                {
                    _currRight.parent = _leftP;
                    _currRight.localPosition = _leftPos;
                    _currRight.localRotation = _leftR;
                    _currLeft.parent = _rightP;
                    _currLeft.localPosition = _rightPos;
                    _currLeft.localRotation = _rightR;
                    _currRight = _rightNode;
                    _currLeft = _leftNode;
                }
               
            }
        }
        else
        {
            animator.CrossFadeInFixedTime(name, duration);
        }

    }


    public void StopState(int layerID)
    {
        animator.SetLayerWeight(layerID, 0);
        animator.SetInteger(layerID, 65535);
    }

    public void Pause()
    {
        // A second Pause before Resume records speed 0, and Resume then leaves the Animator
        // stopped.
        _speed = animator.speed;
        animator.speed = 0;
    }

    public void Resume()
    {
        animator.speed = _speed;
    }

    public void Stop()
    {
        if (_animations != null)
        {
            _animations.Stop();
            _animations.clip = null;
            _animations.enabled = false;
        }
        else
        {
            animator.StopPlayback();
        }
    }

    public void SetSpeed(float speed)
    {
        animator.speed = speed;
    }

    private void PlayAni(int index = 0)
    {
        if (!_inStateMode)
        {
            // Only Play requests are consumed here. In state mode _needPlay stays set, so the
            // parameter reset repeats each time the countdown expires.
            _needPlay[index] = false;
            animator.CrossFade(_aniHashCode[index], 0.2f, index, 0);
        }
        else
        {
            animator.SetInteger("layer" + index, -1);
        }
        _frameCount[index] = FRAME_COUNT;
        // Resetting to 0 keeps a freshly started base clip from reporting a loop until its time
        // has passed 0.05.
        if (index == 0) _playbackTime = 0f;

    }

    void Update()
    {
        // All countdown and loop tracking applies only to the Animator path.
        if (_animations != null)
            return;

        for (int i = 0; i < animator.layerCount; i++)
        {
            //过度时间
            if (_frameCount[i] > 0 && !animator.IsInTransition(i))
            {
                // Transition frames do not count, so a request waits for two frames in which the
                // layer is not blending.
                _frameCount[i]--;
            }

            if (_needPlay[i] && _frameCount[i] == 0)
            {
                PlayAni(i);
            }
            else
            {
                if (animator.IsInTransition(i))
                {
                    //过度时间，不用执行
                    continue;
                }
                //只针对基本动作
                if (i == 0)
                {
                    //基本动作播放完成后调用偶下一个动作
                    if ((int)animator.GetCurrentAnimatorStateInfo(0).normalizedTime > (int)_playbackTime && _playbackTime > 0.05f
                        && ((_objOwner as ActionController) != null))
                    {
                        (_objOwner as ActionController).OnAniOver();
                    }
                    // The check above compares whole loops. For example, 0.97 followed by 1.02
                    // gives 0 then 1, so OnAniOver is called once as the loop completes.
                    _playbackTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                }
            }
        }
    }

    public float GetPlayTime(int index = 0)
    {
        // Returns 0 while the layer is still counting down, because the current state may not yet
        // be the requested one.
        if (_frameCount[index] != 0)
            return 0;

        return animator.GetCurrentAnimatorStateInfo(index).normalizedTime;
    }

    public void Init(HObject owner)
    {
        _objOwner = owner as Pawn;
        // The owner's scale is captured once here, and Flip mirrors it.
        _scale = _objOwner.transform.localScale;

        _ac = _objOwner as ActionController;
    }

    /// <summary>
    /// Animation event receiver that forwards a FireBullet key frame to the owner's AI agent when
    /// the owner is an ActionController.
    /// </summary>
    public void AniOnFileBullet(AnimationEvent evt)
    {
        ActionController ac = _objOwner as ActionController;
        if (ac != null)
        {
            ac._aiAgent.OnAniKeyFrameEvent(AniKeyFrameEvent.FireBullet);
        }
    }
    #region cameraMove
    public virtual void UpdateChestRotation()
    {
        if (_ac != null)
        {
            // The owner's up and right axes are converted into the chest parent's space, so the
            // angles act about the character's axes and not the bone's own axes.
            Vector3 direction1 = _ac.Chest.parent.transform.InverseTransformDirection(_ac.cachedTr.up);
            Vector3 direction2 = _ac.Chest.parent.transform.InverseTransformDirection(_ac.cachedTr.right);
            // The rotation multiplies the rotation the animation wrote this frame. That is why it
            // runs from LateUpdate, after animation has been evaluated.
            _ac.Chest.localRotation *= Quaternion.AngleAxis(AngleHorizontal, direction1);
            _ac.Chest.localRotation *= Quaternion.AngleAxis(-AngleVertical, direction2);
        }
    }

    public void ResetChestRotation()
    {
        AngleHorizontal = 0;
        AngleVertical = 0;
        // With both angles at 0 the applied rotations are identity, so the call leaves the chest
        // as animated.
        UpdateChestRotation();
    }
    #endregion
    private void LateUpdate()
    {
        if (!animator.enabled)
            return;
        if (!needUpdateRotation)
        {
            return;
        }
        UpdateChestRotation();


    }
    public void Flip(bool flip)
    {
        if (_mirror)
        {
            beFlip = flip;
        }
        else
        {
            if (flip)
            {
                // A negative x scale on the owner mirrors the whole model when Animator mirroring
                // is not used.
                _ac.cachedTr.localScale = new Vector3(-1 * _scale.x, _scale.y, _scale.z);
            }
            else
            {
                _ac.cachedTr.localScale = _scale;
            }
        }
    }
}
