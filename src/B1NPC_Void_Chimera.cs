using UnityEngine;

/*
Boss Monster - VoidChimera
*/
public class B1NPC_Void_Chimera : B1NPC
{
    // Use this for initialization
    protected override void Awake ()
    {
        base.Awake ();
    }

    // Use this for initialization
    protected override void OnEnable ()
    {
        base.OnEnable ();
    }

    // Update is called once per frame
    protected override void Update ()
    {
        base.Update ();
    }
    public override void Cache ()
    {
        base.Cache ();
    }

    public override void Initialize ()
    {
        base.Initialize ();
    }

    public override void Release (B1Object pureObj)
    {

        base.Release (pureObj);
    }
}
