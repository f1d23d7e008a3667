/*
 * On Awake, sets the attached dfControl's Position to the inspector value position, if such a
 * control is present.
 */
using UnityEngine;

public class B1RemoteFixedPosition : MonoBehaviour
{
    public Vector2 position;

    void Awake()
    {
        dfControl _thisControl = B1ObjectHelper.GetSafeComponent<dfControl>(this);
        if (_thisControl != null)
            _thisControl.Position = position;
    }
}
