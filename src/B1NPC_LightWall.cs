/*
 * Drives an attached beam bullet that can sweep and stretch while the NPC lives. Awake records the
 * beam's starting rotation and length. Initialize reactivates the beam and its spot, registers the
 * beam with the object manager and resets the sweep state. Each Update can rotate the beam, either
 * continuously or back and forth between two angle limits, can stretch its x scale back and forth,
 * and then moves the spot object to the beam's far end. Death or release deactivates both and
 * removes the beam from the manager.
 */
using UnityEngine;

public class B1NPC_LightWall : B1NPC
{
    [SerializeField]
    private B1Bullet_NPC _beam;

    [SerializeField]
    private GameObject _beamSpotObject;

    private Transform _beamSpotObjectCachedTransform;

    [SerializeField]
    private float _rotDegPerSec = 45.0f;

    [SerializeField]
    private bool _rotToCW = true;

    [SerializeField]
    private bool _rotationEnable = false;

    [SerializeField]
    private bool _rotationReverseEnable = false;

    [SerializeField]
    private float _rotationReverseRightDeg = 0.0f;

    [SerializeField]
    private float _rotationReverseLeftDeg = 0.0f;

    /// <summary>
    /// Degrees swept since the last reversal.
    /// </summary>
    private float _accumRotDeg = 0.0f;
    /// <summary>
    /// False until the first reversal; the first sweep goes from the start pose to one limit, and
    /// later sweeps cover the full arc.
    /// </summary>
    private bool _firstReversed = false;

    private Quaternion _startRot;

    private bool _curRotToCW;

    [SerializeField]
    private bool _rangeMoveEnable = false;

    [SerializeField]
    private float _rangeMoveDestRange = 0.0f;

    [SerializeField]
    private float _rangeMovePerSec = 0.0f;

    /// <summary>
    /// Beam x scale captured in Awake; the lower bound for range movement.
    /// </summary>
    private float _startRange;

    private bool _rangeMoveToDest = true;

    private bool _beamActivated = false;

    protected override void Awake()
    {
        base.Awake();

        _beamSpotObjectCachedTransform = _beamSpotObject.transform;

        _startRot = _beam.GetCachedTransform().rotation;

        _curRotToCW = _rotToCW;

        _startRange = _beam.GetCachedTransform().localScale.x;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        base.Update();

        if(HP <= 0.0f && _beamActivated)
        {
            ReleaseBeam();
        }

        if(!_beamActivated)
        {
            return;
        }

        if(_rotationEnable)
        {
            float rotDeg = _rotDegPerSec * Time.deltaTime;

            // Keeps one frame's step under a full turn.
            rotDeg %= 360.0f;

            // Clockwise is a negative z rotation.
            if (_curRotToCW)
            {
                rotDeg = -rotDeg;
            }
            
            if(_rotationReverseEnable)
            {
                _accumRotDeg += Mathf.Abs(rotDeg);

                // After the first reversal both limits become the whole arc. With right 30 and
                // left 60, starting clockwise: 30 degrees clockwise, then 90 back, then 90
                // forward, swinging between -30 and +60 from the start pose.
                float RotationReverseLeftCurDeg = _firstReversed ? _rotationReverseLeftDeg + _rotationReverseRightDeg : _rotationReverseLeftDeg;
                float RotationReverseRightCurDeg = _firstReversed ? _rotationReverseLeftDeg + _rotationReverseRightDeg : _rotationReverseRightDeg ;

                if(_curRotToCW && _accumRotDeg >= RotationReverseRightCurDeg
                   || !_curRotToCW && _accumRotDeg >= RotationReverseLeftCurDeg)
                {
                    _curRotToCW = !_curRotToCW;
                    _accumRotDeg = 0.0f;

                    if(!_firstReversed)
                    {
                        _firstReversed = true;
                    }
                }
            }

            _beam.GetCachedTransform().Rotate(0, 0, rotDeg);
        }

        if(_rangeMoveEnable)
        {
            float rangeMoveMag = _rangeMovePerSec * Time.deltaTime;

            Vector3 beamScale = _beam.GetCachedTransform().localScale;

            // Flips direction when the x scale reaches the destination range or falls back to the
            // starting range, so it moves between the two.
            if (_rangeMoveToDest)
            {
                if(beamScale.x >= _rangeMoveDestRange)
                {
                    _rangeMoveToDest = !_rangeMoveToDest;
                }
            }
            else
            {
                if(beamScale.x <= _startRange)
                {
                    _rangeMoveToDest = !_rangeMoveToDest;
                }
            }

            if(!_rangeMoveToDest)
            {
                rangeMoveMag = -rangeMoveMag;
            }

            beamScale.x = beamScale.x + rangeMoveMag;

            _beam.GetCachedTransform().localScale = beamScale;
        }

        Vector3 beamPos = _beam.GetCachedTransform().localPosition;

        Vector3 beamScaledSized = _beam.GetCachedTransform().localScale;

        // Treats the beam's x scale as its length: the point (length, 0, 0) is rotated by the
        // beam's local rotation and offset by its local position to find the tip.
        Vector3 targetPos = Vector3.zero;
        targetPos.x = beamScaledSized.x;

        targetPos = _beam.GetCachedTransform().localRotation * targetPos;

        targetPos.x += beamPos.x;
        targetPos.y += beamPos.y;
        // Fixed depth for the spot.
        targetPos.z = 4.9f;

        _beamSpotObjectCachedTransform.localPosition = targetPos;
    }

    public override void Cache()
    {
        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();

        _beam.gameObject.SetActive(true);
        _beamSpotObject.SetActive(true);
        _beamActivated = true;
        _beam.Parent = this;

        _beam.AtkSpeedPerSecond = Bullet[0].AtkSpeed;
        _beam.Atk = Bullet[0].Atk;

        // The beam is added again on each Initialize because ReleaseBeam removes it.
        B1ObjectManager.Instance.addObject(_beam);

        _beam.GetCachedTransform().rotation = _startRot;

        _firstReversed = false;

        _accumRotDeg = 0.0f;

        _curRotToCW = _rotToCW;

        _rangeMoveToDest = true;
    }

    public override void Release(B1Object pureObj)
    {
        ReleaseBeam();

        base.Release(pureObj);
    }

    public void ReleaseBeam()
    {
        _beam.gameObject.SetActive(false);
        _beamSpotObject.SetActive(false);
        _beamActivated = false;

        B1ObjectManager.Instance.removeObject(_beam.GameID);
    }
}
