/*
 * When this object falls below ResetY, it is moved to ResetFriendY above Friend, keeping its x and
 * z.
 */
using UnityEngine;

public class B1GameFloorChild : MonoBehaviour
{
    public Transform Friend;

    internal Transform _thisTransform;

    public float ResetY = -6f;
    public float ResetFriendY = 12f;

    private void Awake()
    {
        _thisTransform = transform;
    }

    private void Update()
    {
        if (_thisTransform.position.y < ResetY)
        {
            B1GlobalStaticValue.TempVector3 = _thisTransform.position;
            // With the defaults and Friend at y -4, this object jumps to y 8.
            B1GlobalStaticValue.TempVector3.y = Friend.position.y + ResetFriendY;
            _thisTransform.position = B1GlobalStaticValue.TempVector3;
        }
    }
}
