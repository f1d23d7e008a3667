/*
 * Item whose Apply does nothing; every other override here only calls the base implementation.
 */
using UnityEngine;

// 버블 드랍
public class B1ItemSkillBubble : B1ItemBase
{
    public int SlotIndex;

    public B1ItemSkillBubble()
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
    /// <summary>
    /// Left empty, so applying this item changes no state in this class.
    /// </summary>
    protected override void Apply()
    {
    }
}
