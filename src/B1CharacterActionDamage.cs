/*
 * Puts a character into its damaged action state and, for NPCs only, freezes its skeleton
 * animation for RigidityTime seconds before restoring the earlier speed.
 */
using UnityEngine;
using System.Collections;

public class B1CharacterActionDamage : B1CharacterActionBase
{
    private float prevTimeScale;
    public float RigidityTime;

    private B1Object localObj;

    protected override void Awake ()
    {
        localObj = localObj = B1ObjectHelper.GetSafeComponent<B1Object> (this);
        base.Awake ();
    }

    // Update is called once per frame
    protected override void Update ()
    {
        base.Update ();
    }

    public void Activate ()
    {
        Reset ();
        Initialize ();
        IsActive = true;

        if (localObj.IsNPC ())
            StartCoroutine (Rigidity ());
    }

    IEnumerator Rigidity ()
    {
        if (skel != null)
        {
            // A zero scale is stored as 1, so a hit that lands during an ongoing freeze restores
            // normal speed rather than zero.
            prevTimeScale = skel.timeScale == 0f ? 1f : skel.timeScale;
            skel.timeScale = 0f;

            yield return new WaitForSeconds (RigidityTime);
            skel.timeScale = prevTimeScale;
        }
    }
}
