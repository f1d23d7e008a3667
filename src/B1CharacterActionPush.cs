/*
 * Raises a character along y by Distance with an ease-out curve. Activate fixes the target height
 * and duration, and Update advances the motion each frame while the action is active. When the
 * time runs out, Update ends the action, optionally restarts the move scripts and passes the root
 * object to gValue.NpcDeathDespawn. SetEnablePush can switch the whole action off.
 */
using UnityEngine;

public class B1CharacterActionPush : B1CharacterActionBase
{
    public Vector3 PushDir = new Vector3 (0f, 0f, 1f);
    public float Distance;
    public float PushTimePerCell = 0.2f;
    private float PushEndTime;

    private float endY;
    private float elapsedTime;

    private bool enableActionPush = true;
    public bool RestartAfterPushEnd = true;

    private B1Object rootObj;

    // Pre-cache - start
    internal Transform _thisTransform;
    // Pre-cache - end

    protected override void Awake ()
    {
        _thisTransform = transform;
        base.Awake ();
        rootObj = B1ObjectHelper.GetSafeComponent<B1Object> (this);
    }

    // Update is called once per frame
    protected override void Update ()
    {
        if (!enableActionPush)
            return;

        if (!IsActive)
            return;

        elapsedTime += Time.deltaTime;
        if (elapsedTime > PushEndTime)
        {
            elapsedTime = PushEndTime;
            IsActive = false;
            if (RestartAfterPushEnd)
            {
                B1ObjectHelper.reStartMoveScripts (gameObject);
            }
            // 회전하면서 밀리는 게임 오브젝트들이 있어서 죽는 처리는 이 곳에 둔다.
            B1ObjectHelper.gValue.NpcDeathDespawn (rootObj);
        }

        // This is a quadratic ease-out where the remaining offset is Distance*(1-t/T)^2; with
        // Distance 2, T 0.4 and 0.2 s elapsed, 2*0.25 = 0.5 remains below endY.
        float lerpFrcValue = Mathf.Pow ((1f - elapsedTime / PushEndTime), 2f);
        float yOffset = Mathf.Min (Distance * lerpFrcValue, Distance);

        float curY = endY - yOffset;


        B1GlobalStaticValue.TempVector3 = _thisTransform.position;
        B1GlobalStaticValue.TempVector3.y = curY;
        _thisTransform.position = B1GlobalStaticValue.TempVector3;
    }

    public void Activate ()
    {
        if (!enableActionPush)
        {
            // While pushing is disabled, Distance is zeroed and the action never becomes active.
            Distance = 0f;
            return;
        }

        IsActive = true;

        endY = _thisTransform.position.y + Distance;

        elapsedTime = 0f;
        // Duration scales with distance: 3 cells at 0.2 s per cell take 0.6 s.
        PushEndTime = Distance * PushTimePerCell;



        if (gameObject.activeSelf)
        {
            Initialize ();
        }

    }

    public void SetEnablePush (bool enable)
    {
        enableActionPush = enable;
    }
}
