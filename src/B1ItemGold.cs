/*
 * A gold pickup whose only behavior beyond B1ItemBase is Apply. Apply adds its value to the score
 * object's gold, raised by the player's gold acquire percentage.
 */
using UnityEngine;

public class B1ItemGold : B1ItemBase
{
    public float val;

    #region unity callback

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        base.Update();
    }

    #endregion

    #region B1Object callback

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

    #endregion

    protected override void Apply()
    {
        // For example, val 100 with GoldAcquireIncPercent 20 adds 100 + 100 × 20 × 0.01 = 120;
        // nothing is added when ScoreObject is null.
        if (null != B1GlobalHelper.ScoreObject)
        {
			B1GlobalHelper.ScoreObject.goldprop += val + val * B1ObjectHelper.gPlayerController.GoldAcquireIncPercent * 0.01f;
        }
    }
}
