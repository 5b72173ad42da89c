/*
 * Draws a fill bar by resizing a mask child so that it clips a fill child, and can animate the
 * fill over time. Awake pins the mask and the fill to the start edge chosen by ProgressType. It
 * also records the mask's full size. Public setters and the animation coroutine turn a raw value
 * into a drawn fraction through SetRealProgress, which marks the bar dirty. Update then resizes
 * the mask once per change. Raw values above 1 count whole laps: the bar wraps, and Full fires
 * each time a lap is reached during an upward animation.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
namespace Ixvovik
{
    public class ProgressBar : MonoBehaviour
    {
        //进度条的样式
        public enum EProgressType
        {
            LeftToRight = 1,
            RightToLeft = 2,
            DownToUp = 3,
            UpToDown = 4,
        }

        /// <summary>
        /// Decides what a whole-number value above zero draws. Normal draws a full bar (2.0 shows
        /// as 1), and Special draws it empty (2.0 shows as 0). A value of zero or less always draws
        /// empty, whichever type is set.
        /// </summary>
        public enum EFullType
        {
            Normal = 0,//回收1，才是空
            Special = 1,//回收1，已经空
        }

        /// <summary>
        /// Seconds the animation takes per whole unit of progress. With 3, moving from 0.2 to 0.8
        /// takes 1.8 seconds.
        /// </summary>
        public float ProgressSpeed = 3f;
        public bool IsNeedAnimation;
        public EProgressType ProgressType = EProgressType.LeftToRight;

        /// <summary>
        /// Receives the drawn fraction, not the raw value: finishing an animation at 2.3 passes
        /// 0.3.
        /// </summary>
        public Action<float> Completed;
        /// <summary>
        /// Raised only while animating upward, each time the raw value reaches the next whole
        /// number above _fullCount.
        /// </summary>
        public Action Full;

        private RectTransform _maskTransform;
        [HideInInspector]
        public RectTransform _progressTransform;
        [HideInInspector]
        public RectTransform _progressAnimation;
        /// <summary>
        /// The fraction in 0..1 that Update draws. _curProgress is the raw value, which may exceed
        /// 1 to count laps, and _toProgress is the animation target.
        /// </summary>
        private float _progress;
        private float _curProgress;
        private float _toProgress;
        private bool _isIncrease = true;
        /// <summary>
        /// Starts true so that SetProgress can skip a repeated value before any animation has run.
        /// </summary>
        private bool _isCompleted = true;
        private IEnumerator _coroutine;
        private Vector2 _offsetBase;
        private Vector2 _rectBase;
        private int _fullCount;
        private Boolean _isDirty;//是否有变化
        private EFullType _fullType;

        void Awake()
        {
            // Both children are required. Find returns null when a child is missing, and the
            // GetComponent call on it then throws.
            _maskTransform = this.transform.Find("progress_mask").GetComponent<RectTransform>();
            _progressTransform = this.transform.Find("progress_mask/progress").GetComponent<RectTransform>();
            if (this.transform.Find("Image") != null)
            {
                _progressAnimation = this.transform.Find("Image").GetComponent<RectTransform>();
                _progressAnimation.gameObject.SetActive(false);
            }
            Vector2 anchor;
            // Anchor and pivot sit on the start edge, so shrinking sizeDelta pulls the mask back
            // toward that edge. _offsetBase holds the full length on the fill axis only, and zero
            // on the other axis.
            switch (ProgressType)
            {
                case EProgressType.LeftToRight:
                    anchor = new Vector2(0, 0.5f);
                    _offsetBase = new Vector2(_maskTransform.rect.width, 0);
                    break;
                case EProgressType.RightToLeft:
                    anchor = new Vector2(1, 0.5f);
                    _offsetBase = new Vector2(_maskTransform.rect.width, 0);
                    break;
                case EProgressType.DownToUp:
                    anchor = new Vector2(0, 0);
                    _offsetBase = new Vector2(0, _maskTransform.rect.height);
                    break;
                case EProgressType.UpToDown:
                    anchor = new Vector2(0, 1);
                    _offsetBase = new Vector2(0, _maskTransform.rect.height);
                    break;
                default:
                    anchor = new Vector2(0, 0.5f);
                    _offsetBase = new Vector2(_maskTransform.rect.width, 0);
                    break;
            }
            // The mask's size is read only once, here, so later layout changes to the mask are not
            // picked up.
            _rectBase = _maskTransform.rect.size;

            _maskTransform.anchorMax = anchor;
            _maskTransform.anchorMin = anchor;
            _maskTransform.pivot = anchor;

            _progressTransform.anchorMax = anchor;
            _progressTransform.anchorMin = anchor;
            _progressTransform.pivot = anchor;

            // Starts with zero width so the bar looks empty until the first dirty Update draws the
            // real value.
            _maskTransform.sizeDelta = new Vector2(0, _rectBase.y);
        }

        void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
            if (_isDirty && _maskTransform != null)
            {
                // Example: a LeftToRight mask 200 wide with _progress 0.25 gives an offset of
                // (150,0), so the mask becomes 50 wide and shows the left quarter of the fill.
                var offset = _offsetBase * (1.0f - _progress);
                _maskTransform.sizeDelta = _rectBase - offset;
                _isDirty = false;
            }
        }

        #region public method
        public void SetInitProgress(float initValue)
        {
            _curProgress = initValue;
            // Truncating records the laps already done. With 1.4, the next Full is raised at 2.0,
            // not at 1.0.
            _fullCount = (int)initValue;
            SetRealProgress(initValue);
        }

        public void SetFullType(EFullType type)
        {
            _fullType = type;
        }

        /// <summary>
        /// 设置进度条进度
        /// </summary>
        /// <param name="to"></param>
        public void SetProgress(float to)
        {
            // Skips only when idle and already at the target. During an animation, a call with any
            // target restarts the animation.
            if (_isCompleted && Mathf.Abs(to - _curProgress) <= float.Epsilon)
            {
                return;
            }

            if (IsNeedAnimation)
            {
                UpdateToProgress(to);
            }
            else
            {
                // This direct path raises neither Completed nor Full.
                _curProgress = to;
                SetRealProgress(_curProgress);
            }
        }

        public void UpdateToProgress(float to)
        {
            // Direction is fixed here from the current value. The previous coroutine is stopped
            // first so that only one loop moves _curProgress.
            _isIncrease = to > _curProgress;
            _isCompleted = false;
            _toProgress = to;
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            _coroutine = PlayAnimation();
            StartCoroutine(_coroutine);
        }

        public IEnumerator PlayAnimation()
        {
            while (!_isCompleted)
            {
                if (!_isIncrease)
                {
                    // Each frame moves deltaTime / ProgressSpeed, and the value is clamped to the
                    // target so it never overshoots.
                    _curProgress -= Time.deltaTime / ProgressSpeed;
                    if (_curProgress <= _toProgress)
                    {
                        _curProgress = _toProgress;
                        _isCompleted = true;
                    }
                }
                else
                {
                    _curProgress += Time.deltaTime / ProgressSpeed;
                    if (_curProgress >= _toProgress)
                    {
                        _curProgress = _toProgress;
                        _isCompleted = true;
                    }

                    // Checked once per frame, so crossing several whole numbers in one frame
                    // raises at most one Full in that frame. Going down never raises it.
                    if (Full != null && _curProgress >= 1.0f * (_fullCount + 1))
                    {
                        _fullCount++;
                        Full();
                    }
                }
                SetRealProgress(_curProgress);
                if (_isCompleted && Completed != null)
                {
                    Completed(_progress);
                }
                // Waits one frame between steps.
                yield return 0;
            }
        }

        private void SetRealProgress(float p)
        {
            // Zero or a negative value draws empty, whatever the full type.
            if (p <= float.Epsilon)
            {
                _progress = 0f;
                _isDirty = true;
                return;
            }

            // Keeps the fractional part: 2.3 gives 0.3. An exact 2.0 gives 0 and is then settled
            // by the full type checks below.
            _progress = p - Mathf.Floor(p);
            if (_progress <= float.Epsilon && _fullType == EFullType.Special)
            {
                _progress = 0f;
            }
            if (_progress <= float.Epsilon && _fullType == EFullType.Normal)
            {
                _progress = 1f;
            }
            _isDirty = true;
        }

        public void StopAnimationToEnd()
        {
            // Does nothing unless animation is enabled. Otherwise it snaps to the last target and
            // raises Completed even when no coroutine was running. Full is not raised for any laps
            // skipped this way.
            if (IsNeedAnimation)
            {
                if (_coroutine != null)
                {
                    StopCoroutine(_coroutine);
                    _coroutine = null;
                }
                _isCompleted = true;
                _curProgress = _toProgress;
                SetRealProgress(_curProgress);
                if (Completed != null)
                {
                    Completed(_progress);
                }
            }
        }
        #endregion
    }
}
