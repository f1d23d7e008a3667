using UnityEngine;

// 무한모드 포인트
public class B1ItemInfinityPoint : B1ItemBase
{
    public B1ItemInfinityPoint()
:base()
    { }

    /// <summary>
    /// Each pickup adds one infinity point; the stage end saves them. Nothing is counted without a
    /// score object.
    /// </summary>
    protected override void Apply()
    {
        if (B1GlobalHelper.ScoreObject != null)
            B1GlobalHelper.ScoreObject.InfinityPoint++;
    }
}
