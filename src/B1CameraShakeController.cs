/*
 * Moves a camera through named sequences of target points and then returns it to where it stood in
 * Awake. Action finds an event by name and starts the CameraShake coroutine by its string name,
 * which is what lets a forced call stop it by that name. For each target, the coroutine
 * interpolates x and y from the camera's current position over the value's ActiveTime, snaps to
 * the exact target, and repeats the whole list LoopCount times. IsShake is shared between the
 * coroutine and Action and tells a forced call whether a shake is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShakeValue
{
    /// <summary>
    /// When true, Value is added to the position recorded in Awake; when false, Value is an
    /// absolute world position.
    /// </summary>
    public bool ValueIsOffset;
    public float ActiveTime;
    public Vector3 Value;
}
[System.Serializable]
public class ShakeData
{
    public string Name;
    public int LoopCount;
    public ShakeValue[] Values;
}

public class B1CameraShakeController : MonoBehaviour
{    
    [SerializeField]
    Camera shakeCamera;
    [SerializeField]
    ShakeData[] Events;

    Transform _shakeCameraCachedTransform;
    Vector3 CameraShakeStartPos;
    bool IsShake;

    void Awake()
    {
        // The start position is read once here, so every offset target and the final reset use
        // where the camera was at Awake.
        _shakeCameraCachedTransform = shakeCamera.transform;
        CameraShakeStartPos = _shakeCameraCachedTransform.position;
    }    

    IEnumerator CameraShake(int nIndex)
    {
        IsShake = true;

        int LoopCount = Events[nIndex].LoopCount;
        ShakeValue[] Values = Events[nIndex].Values;

        // A LoopCount of zero or less skips all movement, but the camera is still set back to the
        // start position.
        while (LoopCount > 0)
        {
            for (int i = 0; i < Values.Length; ++i)
            {
                float ActiveTime = Values[i].ActiveTime;
                // Start is read again for each segment, so a segment begins wherever the last one
                // ended.
                Vector3 Start = _shakeCameraCachedTransform.position;
                Vector3 Dest = Values[i].ValueIsOffset ? CameraShakeStartPos + Values[i].Value : Values[i].Value;

                B1GlobalStaticValue.TempVector3.x = Dest.x - Start.x;
                B1GlobalStaticValue.TempVector3.y = Dest.y - Start.y;
                // Only x and y are interpolated; z stays at Start.z during the segment and jumps
                // to Dest.z at the snap below.
                B1GlobalStaticValue.TempVector3.z = 0;

                Vector3 Dist = B1GlobalStaticValue.TempVector3;

                while (ActiveTime > 0)
                {
                    yield return B1GlobalStaticValue.frameWait;
                    ActiveTime -= Time.deltaTime;
                    // Progress is 1 minus the remaining fraction. For example, with ActiveTime 0.2
                    // and a 0.05 frame, 0.15 remains, so the camera sits 25% of the way along
                    // Dist.
                    _shakeCameraCachedTransform.position = Start + (Dist * (1f - Mathf.Clamp(ActiveTime / Values[i].ActiveTime, 0f, 1f)));
                }

                // The snap covers any overshoot from the clamp. It also handles an ActiveTime of
                // zero or less, where the loop above never runs.
                _shakeCameraCachedTransform.position = Dest;
            }
            --LoopCount;
        }
        
        IsShake = false;
        _shakeCameraCachedTransform.position = CameraShakeStartPos;
    }

    public void Action(string Name, bool Forced = false)
    {
        if (Events == null) return;

        if (Events.Length == 0) return;
        
        if (string.IsNullOrEmpty(Name)) return;

        for (int i = 0; i < Events.Length; ++i)
        {
            if (string.Equals(Events[i].Name, Name))
            {
				// Without Forced, a second coroutine starts next to any running one, and both
				// write the position.
				if (Forced && IsShake)
				{
					this._shakeCameraCachedTransform.position = CameraShakeStartPos;
					// Stopping by name ends every CameraShake coroutine on this behaviour. IsShake
					// stays true, and the new coroutine sets it again anyway.
					this.StopCoroutine ("CameraShake");
				}
                this.StartCoroutine("CameraShake", i);
                break;
            }
        }
    }
}
