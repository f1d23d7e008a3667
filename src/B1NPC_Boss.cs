/*
 * Defines an AI rule record, a timed berserk buff entry, and a boss NPC that adds a jump sequence,
 * a shared boss HP bar, timed buffs and gold drops on top of the base NPC. A jumpable boss that
 * reaches or drops below JumpStartY stops its attack coroutines and runs a chain of coroutines,
 * JumpReady, JumpStart, Flying, JumpLand, JumpLandDelay and JumpEnd, where each one starts the
 * next. In that chain the body rises to JumpMoveEndY and its unparented shadow slides toward the
 * player's x. The body then drops onto the shadow at JumpEndY, and control returns to the move
 * scripts. Damage mirrors HP into the bar, and the game controller's boss count decides when the
 * bar is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AITable
{
    //조건
    public B1Enums.AICONDITIONTYPE conditionType;
    public uint condition;
    public B1Enums.AIACTIVECONDITION activeCondition;
    //패턴 처리
    public B1Enums.AIPATTERNTYPE patternType;
    //인덱스
    public float[] index;
    //확률
    public ushort[] ratio;
}

/// <summary>
/// Serializable so the Berserk list can be edited in the inspector; time is compared against
/// fElapsedTime in Update.
/// </summary>
[System.Serializable]
public class BossBerserkInfo
{
    public float time;
    public float moveSpeed;
    public float atkSpeed;
    public float bulletSpeed;
}

public class B1NPC_Boss : B1NPC
{
    bool Jumping = false;
    bool FixedZState = false;
    bool landedState = false;

    /// <summary>
    /// These runtime seconds are derived in Awake from the matching Frame fields, and the gap
    /// between two consecutive times sets the length of each jump phase.
    /// </summary>
    float JumpStartCorrectionTime;	// 뜨는 중 보정 프레임
    [SerializeField]
    float JumpStartCorrectionFrame;

    float JumpEndCorrectionTime;	// 뜨는 중 종료 보정 프레임
    [SerializeField]
    float JumpEndCorrectionFrame = 20f;

    float JumpLandCorrectionTime;	// 떨어지는 중 보정 프레임
    [SerializeField]
    float JumpLandCorrectionFrame = 25f;

    float JumpLandEndCorrectionTime;// 떨어지는 중 종료 보정 프레임
    [SerializeField]
    float JumpLandEndCorrectionFrame = 35f;

    GameObject ShadowInstance = null;
    [SerializeField]
    B1ObjectSpawn Shadow = null;

    dfControl BossHPControl = null;
    B1UIEventFloatValue BossHPValue = null;

    [SerializeField]
    string SkinName;

    public string GetSkinName() { return SkinName; }

    [SerializeField]
    private bool IsJumpableBoss = false;

    [SerializeField]
    private string JumpAnimation = "Jump";

    [SerializeField]
    float JumpStartY = 1f;            // [벨리알] 그림자 생길 때 위치 : 즉 올라가서 보이지 않게 되는 곳

    [SerializeField]
    float JumpEndY = 11f;             // [벨리알] 올라가는 중 끝나는 위치 : 몸 전체가 보이지 않는 위치

    [SerializeField]
    float FlyingSpeed = 20f;        // [벨리알] 떨어지기 전에 살짝 날아가는 속도

    [SerializeField]
    string LandObject;              // [벨리알] 착지 오브젝트(ex. 착지 주변에 불바람)

    [SerializeField]
    float LandDelayTime = 0.2f;     // [벨리알] 착지하는 시간 bool 처리

    [SerializeField]
    float JumpMoveEndY = 15f;       // [벨리알] 위로 떴다가 떨어지기 시작하는 위치

    [SerializeField]
    int GetBootyRatio;
    [SerializeField]
    int[] ID;
    [SerializeField]
    int[] Ratio;

    /// <summary>
    /// Saves Landed, makes the boss invincible, sets CancelRestore and plays the jump animation,
    /// stops the move scripts, then waits the start correction time. With no jump animation the
    /// boss simply moves to JumpEndY and resumes; otherwise the rise begins.
    /// </summary>
    IEnumerator JumpReady ()
    {
        Jumping = true;

        landedState = Landed;

        LandedObject (true);

        Invincible = true;

        if (animController != null && !string.IsNullOrEmpty (JumpAnimation))
        {
            animController.CancelRestore = true;
            animController.playAnimation (JumpAnimation);
        }


        B1ObjectHelper.stopMoveScripts (gameObject);

        yield return new WaitForSeconds (JumpStartCorrectionTime);

        if (string.IsNullOrEmpty (JumpAnimation))
        {
            if (!IsDestroy)
            {
                float destY = JumpEndY;
                Vector3 destVector = new Vector3 (transform.position.x, destY, transform.position.z);

                transform.position = destVector;

                setupAnimationController ();
                B1ObjectHelper.reStartMoveScripts (gameObject);
            }

            Invincible = false;
            Jumping = false;
        }
        else
        {
            StartCoroutine (JumpStart ());
        }
    }
    IEnumerator JumpStart ()
    {
        FixedZState = IsFixedZ;
        IsFixedZ = false;

        Invincible = false;

        IsVisible = false;

        LandedObject (false);

        HideHealthBar ();

        if (ShadowInstance != null)
        {
            // The shadow is unparented so it can move on its own while the body is in the air.
            ShadowInstance.transform.parent = null;
        }

        // If the end time is not after the start time, JumpTime is 0 and the first frame snaps
        // straight to JumpMoveEndY.
        float JumpTime = Mathf.Max (JumpEndCorrectionTime - JumpStartCorrectionTime, 0f);
        while (true)
        {
            yield return B1GlobalStaticValue.frameWait;

            JumpTime -= Time.deltaTime;
            if (JumpTime <= 0f)
            {
                transform.position = new Vector3 (transform.position.x, JumpMoveEndY, transform.position.z);
                break;
            }
            // The rise is linear: with JumpStartY 1, JumpMoveEndY 15 and half the time left, y = 1
            // + 14*0.5 = 8.
            transform.position = new Vector3 (transform.position.x, JumpStartY + (JumpMoveEndY - JumpStartY) * (1f - JumpTime / (JumpEndCorrectionTime - JumpStartCorrectionTime)), transform.position.z);
        }
        StartCoroutine (Flying ());
    }
    IEnumerator Flying ()
    {
        // The animation stays frozen while the boss is in the air, until JumpLand sets the scale
        // back to 1.
        Skel.timeScale = 0f;

        float X;
        X = B1PlayerHelper.getPosition ().x;

        // Shifts X so the boss box stays within 0..8; X 7.5 with a box max of 1 gives 8.5, which
        // is pulled back to 7.
        if (X + Box.getMin ().x < 0)
        {
            X += 0f - (X + Box.getMin ().x);
        }
        else if (X + Box.getMax ().x > 8f)
        {
            X += 8f - (X + Box.getMax ().x);
        }

        // The target keeps the shadow's z, sits at JumpEndY on the shifted x, and is then moved by
        // the shadow's spawn offset.
        Vector3 JumpDestination = new Vector3 (X, JumpEndY, ShadowInstance.transform.position.z) + Shadow.Offset;

        while (true)
        {
            yield return B1GlobalStaticValue.frameWait;

            if (ShadowInstance != null)
            {
                Vector3 distance = JumpDestination - ShadowInstance.transform.position;
                Vector3 moveV3D = FlyingSpeed * distance.normalized * Time.deltaTime;
                Vector3 destV3D = ShadowInstance.transform.position + moveV3D;

                // Snaps to the target once the remaining distance fits in one step, so the shadow
                // cannot overshoot and oscillate.
                if (distance.magnitude <= moveV3D.magnitude)
                {
                    ShadowInstance.transform.position = new Vector3 (JumpDestination.x, JumpDestination.y, ShadowInstance.transform.position.z);
                    StartCoroutine (JumpLand ());
                    break;
                }

                ShadowInstance.transform.position = new Vector3 (destV3D.x, destV3D.y, ShadowInstance.transform.position.z);
            }
        }

    }
    IEnumerator JumpLand ()
    {
        Skel.timeScale = 1f;
        // The drop lasts the gap between the land and end correction times, which is about 0.833 -
        // 0.667 = 0.167 s with the default frames.
        float landtime = Mathf.Max (JumpLandCorrectionTime - JumpEndCorrectionTime, 0f);
        while (true)
        {
            yield return B1GlobalStaticValue.frameWait;

            if (ShadowInstance != null)
            {
                landtime -= Time.deltaTime;
                if (landtime <= 0f)
                {
                    transform.position = new Vector3 (ShadowInstance.transform.position.x, JumpEndY, transform.position.z);
                    break;
                }

                // The body follows the shadow's x and moves linearly from JumpMoveEndY to
                // JumpEndY.
                transform.position = new Vector3 (ShadowInstance.transform.position.x, JumpMoveEndY + (JumpEndY - JumpMoveEndY) * (1f - landtime / (JumpLandCorrectionTime - JumpEndCorrectionTime)), transform.position.z);
            }
        }

        if (!string.IsNullOrEmpty (LandObject))
            B1ObjectManager.Instance.InitialObject (LandObject, transform.position, Quaternion.identity);

        if (ShadowInstance != null)
        {
            // Re-parents the shadow so it moves with the body again.
            ShadowInstance.transform.parent = transform;
        }
        Jumping = false;
        // Restores the fixed-z and landed flags saved at the start of the jump. Invincible is set
        // again here for the landing delay and cleared in JumpEnd.
        IsFixedZ = FixedZState;

        Invincible = true;

        IsVisible = true;

        LandedObject (landedState);

        StartCoroutine (JumpLandDelay ());
    }

    IEnumerator JumpLandDelay ()
    {
        ShowHealthBar ();

        // Holds the animation for LandDelayTime before the final phase resumes it.
        Skel.timeScale = 0f;
        yield return new WaitForSeconds (LandDelayTime);
        StartCoroutine (JumpEnd ());
    }

    IEnumerator JumpEnd ()
    {
        Skel.timeScale = 1f;

        // Waits the rest of the landing time, (35-25)/30 s, about 0.333 s by default, before
        // giving control back to the move scripts.
        yield return new WaitForSeconds (JumpLandEndCorrectionTime - JumpLandCorrectionTime);

        if (animController != null)
        {
            animController.CancelRestore = false;
        }
        Invincible = false;
        IsPlayAttack = false;
        IsPossibleMoveScript = true;

        B1ObjectHelper.reStartMoveScripts (gameObject);
        setupAnimationController ();
    }

    [SerializeField]
    List<BossBerserkInfo> Berserk = new List<BossBerserkInfo> ();

    private void ActionDeath ()
    {
        // The HP bar comes from the shared value holder, so it is hidden only when AllBossCount is
        // 1.
        if(BossHPControl != null && B1ObjectHelper.gGameController.AllBossCount == 1)
        {
            BossHPControl.IsVisible = false;
        }
        B1ObjectHelper.gGameController.OnBossDeath ();
    }

    protected override void Awake ()
    {
        // Frame counts become seconds by dividing by 30. The defaults 20, 25 and 35 give about
        // 0.667, 0.833 and 1.167 s, and an unset start frame gives 0.
        JumpStartCorrectionTime = JumpStartCorrectionFrame / 30f;
        JumpEndCorrectionTime = JumpEndCorrectionFrame / 30f;
        JumpLandCorrectionTime = JumpLandCorrectionFrame / 30f;
        JumpLandEndCorrectionTime = JumpLandEndCorrectionFrame / 30f;

        if (animController != null && !string.IsNullOrEmpty (JumpAnimation))
        {
            animController.AddAnimation (JumpAnimation);
        }
        Handler.Add ("actionDeath", ActionDeath);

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
        if (IsDestroy == false)
        {
            if (IsJumpableBoss)
            {
                // Reaching JumpStartY starts the jump once, and Jumping blocks further starts
                // until the chain clears it. Attack coroutines are stopped by name first, and
                // base.Update still runs before the early return.
                if (transform.position.y <= JumpStartY && !Jumping)
                {
                    StopCoroutine ("CheckedAttack");
                    StopCoroutine ("AutoAttack");
                    StopCoroutine ("Attack");
                    StopCoroutine ("Fire");
                    StartCoroutine (JumpReady ());

                    if (AttachObject != null)
                    {
                        B1ObjectManager.Instance.ReleaseObject (AttachObject);
                    }

                    base.Update ();
                    return;
                }
            }

            // Applies at most one reached berserk entry per frame and removes it so it fires only
            // once; breaking right after Remove keeps the loop off the shortened list.
            for (int i = 0; i < Berserk.Count; i++)
            {
                BossBerserkInfo BerserkInfo = Berserk[i];
                if (BerserkInfo.time <= fElapsedTime)
                {
                    ApplyBuff (BerserkInfo.moveSpeed, BerserkInfo.atkSpeed, BerserkInfo.bulletSpeed);
                    Berserk.Remove (BerserkInfo);
                    break;
                }
            }
        }

        base.Update ();
    }

    public override void Damage ()
    {
        if(BossHPValue != null)
        {
            // HPRate is scaled by 100 and clamped to 0..100 for the bar, so 0.42 shows 42.
            BossHPValue.fValue = Mathf.Clamp(HPRate * 100f, 0f, 100f);
        }

        base.Damage ();
    }

    public override void Cache ()
    {
        if(Shadow != null && !string.IsNullOrEmpty(Shadow.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(Shadow.Obj, Shadow.Path, true);
        }

        if (!string.IsNullOrEmpty(LandObject))
            B1ObjectHelper.gCacheManager.Load(LandObject, B1Enums.RESOURCEPATH.PATH_EFFECT);

        base.Cache ();
    }

    public override void Initialize ()
    {
        // The shadow is created only when none exists, and Release clears ShadowInstance, so a
        // pooled reuse spawns a fresh one that is also registered as a child B1Object.
        if (!string.IsNullOrEmpty(Shadow.Obj) && ShadowInstance == null)
        {
            ShadowInstance = B1ObjectManager.Instance.InitialObject(Shadow.Obj, this.transform.position + Shadow.Offset, Quaternion.identity);
            if(ShadowInstance != null)
            {
                ShadowInstance.transform.parent = transform;
                this.AddChlid(B1ObjectHelper.GetSafeComponent<B1Object>(ShadowInstance));
            }
        }

        BossHPControl = B1ObjectHelper.gValue.BossHPBar;
        if (BossHPControl != null)
        {
            BossHPControl.IsVisible = true;
            BossHPValue = B1ObjectHelper.GetSafeComponent<B1UIEventFloatValue>(BossHPControl);
            BossHPValue.fValue = 100f;
        }

        // Each Initialize raises the boss count that ActionDeath checks before hiding the bar.
        B1ObjectHelper.gGameController.IncreaseAllBossCount();
        base.Initialize ();
    }

    public override void Release (B1Object pureObj)
    {
        B1ObjectManager.Instance.ReleaseObject (ShadowInstance);
        ShadowInstance = null;

        base.Release (pureObj);
    }
    public override void PrevFire ()
    {

    }
    public override void PostFire (GameObject bullet)
    {

    }

    protected override void DropItem ()
    {
        DropMoney ();
    }

    protected override void DropMoney ()
    {
        if (money > 0)
        {
            // Gold spawns 1.4 along z from the boss and carries the whole money value.
            GameObject obj = SpawnItem (B1ObjectHelper.gValue.DropItem_Gold, transform.position + new Vector3 (0f, 0f, 1.4f));
            B1ItemGold item_comp = B1ObjectHelper.GetSafeComponent<B1ItemGold> (obj);

            item_comp.val = money;
        }
    }
}
