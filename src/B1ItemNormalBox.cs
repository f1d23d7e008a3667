/*
 * Applying this box adds one to the score object's reward box count, when present.
 */
using UnityEngine;

// 보상 상자
public class B1ItemNormalBox : B1ItemBase
{
    public B1ItemNormalBox()
:base()
    { }

    protected override void Apply()
    {
        if (B1GlobalHelper.ScoreObject != null)
            B1GlobalHelper.ScoreObject.RewardBoxCount++;
    }
}
