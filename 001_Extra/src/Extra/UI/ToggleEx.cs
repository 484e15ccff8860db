/*
 * Extends Toggle with an input lock, a startup event and a handle that tweens between two local
 * positions. Awake hooks ChangeTween onto onValueChanged. Start fires onStarted with tweening
 * switched off, so values set there snap the handle. IsOn sets the state from code and always
 * leaves the handle snapped.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Extra.UI
{
    public class ToggleEx : Toggle
    {
        [System.Serializable]
        public class StartedEvent : UnityEvent { }

        public RectTransform syncRect = null;
        /// <summary>
        /// While true, clicks and submit are ignored, but isOn can still be set from code.
        /// </summary>
        public bool ignore = false;
        public AudioSource onValueChangedSE = null;

        [FormerlySerializedAs("onStart"), SerializeField] private StartedEvent m_OnStarted = new StartedEvent();
        public StartedEvent onStarted { get { return m_OnStarted; } set { m_OnStarted = value; } }

        public PositionTween handleTween;
        public Vector3 offPosition;
        public Vector3 onPosition;
        public bool enableTween = true;

        protected override void Awake()
        {
            base.Awake();
            onValueChanged.AddListener(ChangeTween);
        }

        protected override void Start()
        {
            base.Start();
            // Saves and restores enableTween, so onStarted listeners that change isOn move the
            // handle at once instead of animating it.
            bool tmpTween = enableTween;
            enableTween = false;
            m_OnStarted.Invoke();
            enableTween = tmpTween;
        }

        public override void OnPointerClick(PointerEventData _eventData)
        {
            if (!ignore)
            {
                base.OnPointerClick(_eventData);
            }
        }

        public override void OnSubmit(BaseEventData _eventData)
        {
            if (!ignore)
            {
                base.OnSubmit(_eventData);
            }
        }

        /// <summary>syncRect のサイズを自身に同期します。</summary>
        public void SyncRect()
        {
            // Copies sizeDelta as is; the resulting size also depends on each rect's anchors.
            if (syncRect != null)
            {
                ((RectTransform)transform).sizeDelta = syncRect.sizeDelta;
            }
        }

        void ChangeTween(bool _isOn)
        {
            // Does nothing outside play mode, so edit-time changes never move the handle.
            if (!Application.isPlaying) return;

            if (handleTween != null)
            {
                if (enableTween)
                {
                    // Starts from the handle's current position rather than from the opposite end.
                    handleTween.from = handleTween.transform.localPosition;
                    handleTween.to = (_isOn) ? onPosition : offPosition;
                    handleTween.Play();
                }
                else
                {
                    // Snaps: stops any running tween and places the handle at the target for the
                    // current state.
                    handleTween.from = (isOn) ? offPosition : onPosition;
                    handleTween.to = (isOn) ? onPosition : offPosition;
                    handleTween.Stop();
                    handleTween.transform.localPosition = handleTween.to;
                }

                if (onValueChangedSE)
                {
                    // Spawns a new copy of the AudioSource's GameObject on each change, and only
                    // when handleTween is set.
                    GameObject.Instantiate(onValueChangedSE.gameObject);
                }
            }
        }

        public void IsOn(bool _isOn)
        {
            // Setting isOn fires onValueChanged when the value changes, which runs ChangeTween and
            // may start a tween; the lines after it stop the tween and snap the handle.
            isOn = _isOn;
            if (handleTween != null)
            {
                handleTween.from = (isOn) ? offPosition : onPosition;
                handleTween.to = (isOn) ? onPosition : offPosition;
                handleTween.Stop();
                handleTween.transform.localPosition = handleTween.to;
            }
        }

        public void OnStartedSample()
        {
            // Sample onStarted listener: it turns the toggle on at start, and the handle snaps
            // because tweening is off at that point.
            isOn = true;
        }
        public void OnValueChangedSample(bool _isOn)
        {
        }
    }
}
