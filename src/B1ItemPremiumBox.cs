/*
 * Same effect as the normal box: one more reward box counted, if a score object exists.
 */
using UnityEngine;

// 보상 상자
public class B1ItemPremiumBox : B1ItemBase
{
    public B1ItemPremiumBox()
:base()
    { }

    protected override void Apply()
    {
        if (B1GlobalHelper.ScoreObject != null)
            B1GlobalHelper.ScoreObject.RewardBoxCount++;
    }
}
