/*
 * Enters the death action state and, when DestroyTime is zero or more, returns the object to the
 * object manager after that many seconds.
 */
using UnityEngine;
using System.Collections;

public class B1CharacterActionDeath : B1CharacterActionBase
{
    public float DestroyTime = 99999f;

    // Update is called once per frame
    protected override void Update ()
    {
        base.Update ();
    }

    IEnumerator DestroyAction ()
    {
        yield return new WaitForSeconds (DestroyTime);
        B1ObjectManager.Instance.ReleaseObject (gameObject);
    }

    public void Activate ()
    {
        // A negative DestroyTime leaves the object in place indefinitely.
        if (DestroyTime >= 0f)
        {
            StartCoroutine ("DestroyAction");
        }

        Initialize ();
        IsActive = true;
    }
}
