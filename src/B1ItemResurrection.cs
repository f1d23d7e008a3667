/*
 * Item whose only effect is to call Resurrection(false) on the player controller; the other
 * overrides just forward to the base class.
 */
using UnityEngine;

// 부활
public class B1ItemResurrection : B1ItemBase
{
    public B1ItemResurrection()
:base()
    { }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void Cache()
    {
        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Release(B1Object pureObj)
    {
        base.Release(pureObj);
    }

    protected override void Apply()
    {
        // The false argument is passed through unchanged to the controller.
        B1ObjectHelper.gPlayerController.Resurrection(false);
    }
}
