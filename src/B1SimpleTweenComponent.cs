/*
 * Plays a keyframed animation on one dfControl: uniform scale, opacity and Z rotation each come
 * from their own array of time/value keys and are interpolated linearly every frame. Play sets the
 * state to Started and shows the control. The next Update turns Started into Playing and zeroes
 * the clock, and later frames advance it by Time.deltaTime or by real time since that start. With
 * looping, each track wraps the clock at its own last key time. A non-looping tween stops once no
 * track is between two keys, then onCompleted applies the configured disable and deactivate
 * options and raises CompletedNotification.
 */
using UnityEngine;
using System;

// dfTuiwtCmponent.cs 에서 가져옴.

public class B1SimpleTweenComponent : MonoBehaviour
{
    /// <summary>
    /// Scale key: at time seconds on the tween clock the control's X, Y and Z scale all equal
    /// value.
    /// </summary>
    [Serializable]
    public class B1TextScaleKey
    {
        public float time;
        public float value;
    }

    /// <summary>
    /// Opacity key: value is written to the control's Opacity.
    /// </summary>
    [Serializable]
    public class B1TextAlphaKey
    {
        public float time;
        public float value;
    }

    /// <summary>
    /// Rotation key: valueZ is the Z Euler angle in degrees; X and Y keep the transform's current
    /// angles.
    /// </summary>
    [Serializable]
    public class B1RotationKey
    {
        public float time;
        public float valueZ;
    }

    public delegate void Notification();

    

    [SerializeField()]
    private bool _autoPlay = false;

    [SerializeField()]
    private bool _loop = false;

    // Disable this component after the tween completes
    [SerializeField()]
    private bool _disableOnCompleted = false;

    /// <summary>
    /// On completion calls Deactive, which hides and disables the control.
    /// </summary>
    [SerializeField()]
    private bool _deactiveOnCompleted = false;

    /// <summary>
    /// Read by Deactive: when true, the target's GameObject is also set inactive.
    /// </summary>
    [SerializeField()]
    bool _deactiveTargetControlGameObject = true;

    [SerializeField()]
    private bool _disableTargetcontrolOnCompleted = false;

    // Scaled by Time.deltaTime each frame, or Time.realtimeSinceStartup
    [SerializeField()]
    private bool _useTimeDelta = false;

    // object required
    [SerializeField()]
    private dfControl _targetControl;

    [SerializeField]
    private B1TextScaleKey[] _scaleKeys;

    [SerializeField]
    private B1TextAlphaKey[] _alphaKeys;

    [SerializeField]
    private B1RotationKey[] _rotKeys;

    /// <summary>
    /// Started lasts only until the next Update, which starts the clock and switches to Playing.
    /// </summary>
    private dfTweenState _tweenState = dfTweenState.Stopped;
    protected dfEasingFunctions.EasingFunction easingFunction;
    private float _elapsedTime = 0f;
    /// <summary>
    /// Real time at which Playing began; only read when _useTimeDelta is false.
    /// </summary>
    private float _startTime = 0f;


    private int _curTweenIndex = -1;
    public bool Loop { get { return _loop; } set { _loop = value; } } // To access Inspector's Loop setting before Start() function.

    /// <summary>
    /// Transform of _targetControl cached in Awake; scale and rotation are written here, not to
    /// this component's own transform.
    /// </summary>
    private Transform _cachingTransform;

    /// <summary>
    ///	Triggered when the tween has completed
    /// </summary>
    /// <remarks>
    ///	Unlike the other event triggers, this trigger is "live", meaning
    ///	that new trigger subscribers that are added while the tween is 
    ///	playing will still be executed once the tween has completed
    /// </remarks>
    public event Notification CompletedNotification;

    void Awake()
    {
        // _targetControl must be assigned before Awake, since its transform is read here and
        // autoplay shows it.
        _cachingTransform = _targetControl.transform;

        if (_autoPlay)
            Play();
    }

    public bool IsPlaying()
    {
        return _tweenState == dfTweenState.Playing;
    }


    /// <summary>
    ///	Begin tweening from the starting position to the ending position
    /// </summary>
    public void Play()
    {
        // Stop first if we are already in tween
        if (_tweenState != dfTweenState.Stopped)
            Stop();

        // Re-enabling the component lets Update run again after Deactive or a completion that
        // disabled it.
        enabled = true;
        _tweenState = dfTweenState.Started;

        _targetControl.gameObject.SetActive(true);
        _targetControl.Enable();
        _targetControl.IsVisible = true;
    }


    /// <summary>
    ///	Stop tweening and leave the target control in its current position.
    /// </summary>
    public void Stop()
    {
        _tweenState = dfTweenState.Stopped;
        // Leaves the control's scale, opacity and rotation at their last values.
        _elapsedTime = 0f;
        easingFunction = null;
    }

    void Update()
    {
        if (_tweenState == dfTweenState.Stopped)
            return;

        if (enabled == false || gameObject.activeSelf == false || gameObject.activeInHierarchy == false)
            return;

        if (_targetControl == null)
            throw new NullReferenceException("Tween target is NULL");
        
        // First frame after Play: resets the clock and records the real start time.
        if( _tweenState == dfTweenState.Started )
        {
            _elapsedTime = 0;
            _tweenState = dfTweenState.Playing;
            
            _startTime = Time.realtimeSinceStartup;
        }

        // Delta mode follows Time.deltaTime and so Time.timeScale; otherwise elapsed time is real
        // seconds since the first Playing frame.
        if (_useTimeDelta)
        {
            _elapsedTime += Time.deltaTime;
        }
        else
        {
            _elapsedTime = Time.realtimeSinceStartup - _startTime;
        }

        // Stays true when the scale track has fewer than two keys or has reached its last key, so
        // a missing track never holds the tween open.
        bool isTargetCompleted = true;

        if (_scaleKeys != null && _scaleKeys.Length >= 2)
        {
            B1TextScaleKey curScaleKey = null;
            B1TextScaleKey nextScaleKey = null;

            float targetTime = _elapsedTime;

            // 반복 동작일 경우.
            if( _loop && _elapsedTime > _scaleKeys[_scaleKeys.Length - 1].time )
            {
                // Wraps the clock at the last key time; e.g. last key at 2 s and 2.5 s elapsed
                // gives 0.5 s.
                targetTime = _elapsedTime % _scaleKeys[_scaleKeys.Length - 1].time;
            }
            
            // Keys must be sorted by time: the loop keeps the last key at or before targetTime as
            // current and stops at the first later key. Since next.time > targetTime >= cur.time,
            // the range below is always positive.
            for (int i = 0; i < _scaleKeys.Length; ++i)
            {
                if (_scaleKeys[i].time <= targetTime)
                    curScaleKey = _scaleKeys[i];
                else
                {
                    nextScaleKey = _scaleKeys[i];
                    break;
                }
            }
            
            if (curScaleKey != null && nextScaleKey != null)
            {
                float range = nextScaleKey.time - curScaleKey.time;
                float proportion = targetTime - curScaleKey.time;
                proportion /= range;

                // Linear blend; e.g. keys (0 s, 1.0) and (0.5 s, 1.5) at 0.25 s give proportion
                // 0.5 and scale 1.25.
                float newScale = curScaleKey.value + (nextScaleKey.value - curScaleKey.value) * proportion;

                // TempVector3 is a shared scratch vector; localScale receives a copy since Vector3
                // is a struct.
                B1GlobalStaticValue.TempVector3.x = newScale;
                B1GlobalStaticValue.TempVector3.y = newScale;
                B1GlobalStaticValue.TempVector3.z = newScale;
                
                _cachingTransform.localScale = B1GlobalStaticValue.TempVector3;

                isTargetCompleted = false;
            }
            else if( curScaleKey != null )
            {
                // Past the last key the final value is held and the track counts as finished.
                float newScale = curScaleKey.value;

                B1GlobalStaticValue.TempVector3.x = newScale;
                B1GlobalStaticValue.TempVector3.y = newScale;
                B1GlobalStaticValue.TempVector3.z = newScale;

                _cachingTransform.localScale = B1GlobalStaticValue.TempVector3;
            }
            else
            {
                // 사이값이 없으므로 하고자하는 일이 끝나지 않음.
            }
        }

        bool isAlphaCompleted = true;

        // The opacity track uses the same wrap, key search and blend as the scale track.
        if (_alphaKeys != null && _alphaKeys.Length >= 2)
        {
            B1TextAlphaKey curAlphaKey = null;
            B1TextAlphaKey nextAlphaKey = null;

            float targetTime = _elapsedTime;

            // 반복 동작일 경우.
            if (_loop && _elapsedTime > _alphaKeys[_alphaKeys.Length - 1].time)
            {
                targetTime = (_elapsedTime % _alphaKeys[_alphaKeys.Length - 1].time);
            }

            for (int i = 0; i < _alphaKeys.Length; ++i)
            {
                if (_alphaKeys[i].time <= targetTime)
                    curAlphaKey = _alphaKeys[i];
                else
                {
                    nextAlphaKey = _alphaKeys[i];
                    break;
                }
            }

            if (curAlphaKey != null && nextAlphaKey != null)
            {
                float range = nextAlphaKey.time - curAlphaKey.time;
                float proportion = targetTime - curAlphaKey.time;
                proportion /= range;

                float newAlpha = curAlphaKey.value + (nextAlphaKey.value - curAlphaKey.value) * proportion;

                // Opacity is only assigned when it changes.
                if (_targetControl.Opacity != newAlpha)
                    _targetControl.Opacity = newAlpha;

                isAlphaCompleted = false;
            }
            else if (curAlphaKey != null)
            {
                float newAlpha = curAlphaKey.value;

                if (_targetControl.Opacity != newAlpha)
                    _targetControl.Opacity = newAlpha;
            }
            else
            {
                // 사이값이 없으므로 하고자하는 일이 끝나지 않음.
            }
        }

        bool isRotCompleted = true;

        // The rotation track uses the same search and blend, applied to the Z angle.
        if (_rotKeys != null && _rotKeys.Length >= 2)
        {
            B1RotationKey curRotKey = null;
            B1RotationKey nextRotKey = null;

            float targetTime = _elapsedTime;

            // 반복 동작일 경우.
            if (_loop && _elapsedTime > _rotKeys[_rotKeys.Length - 1].time)
            {
                targetTime = (_elapsedTime % _rotKeys[_rotKeys.Length - 1].time);
            }

            for (int i = 0; i < _rotKeys.Length; ++i)
            {
                if (_rotKeys[i].time <= targetTime)
                    curRotKey = _rotKeys[i];
                else
                {
                    nextRotKey = _rotKeys[i];
                    break;
                }
            }

            if (curRotKey != null && nextRotKey != null)
            {
                float range = nextRotKey.time - curRotKey.time;
                float proportion = targetTime - curRotKey.time;
                proportion /= range;

                float newRot = curRotKey.valueZ + (nextRotKey.valueZ - curRotKey.valueZ) * proportion;

                // Reads the current Euler angles so only Z is replaced and X and Y stay as they
                // are.
                Quaternion qr = _cachingTransform.rotation;
                Vector3 v3 = qr.eulerAngles;
                v3.z = newRot;
                qr = Quaternion.Euler(v3);
                _cachingTransform.rotation = qr;

                isRotCompleted = false;
            }
            else if (curRotKey != null)
            {
                float newRot = curRotKey.valueZ;
                Quaternion qr = _cachingTransform.rotation;
                Vector3 v3 = qr.eulerAngles;
                v3.z = newRot;
                qr = Quaternion.Euler(v3);
                _cachingTransform.rotation = qr;
            }
            else
            {
                // 사이값이 없으므로 하고자하는 일이 끝나지 않음.
            }
        }
        

        // 반복하지 않는 Tween이고 모든 Tween이 완료된 상태,,
        if (isTargetCompleted && isAlphaCompleted && isRotCompleted && _loop == false )
        {
            // Stop runs before onCompleted, so CompletedNotification handlers see the tween
            // stopped and may call Play again.
            Stop();
            onCompleted();
        }
    }

    /// <summary>
    /// Stops the tween, disables this component, hides and disables the target and, by default,
    /// sets the target's GameObject inactive.
    /// </summary>
    public void Deactive()
    {
        Stop();
        enabled = false;
        _targetControl.IsVisible = false;
        _targetControl.Disable();

        if( _deactiveTargetControlGameObject )
            _targetControl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies the completion options in order (disable the target, Deactive, disable this
    /// component) and raises the event last.
    /// </summary>
    protected internal void onCompleted()
    {
        if (_disableTargetcontrolOnCompleted)
            _targetControl.Disable();

        if (_deactiveOnCompleted)
            Deactive();

        if (_disableOnCompleted)
            enabled = false;

        if (CompletedNotification != null)
            CompletedNotification();
    }
}
