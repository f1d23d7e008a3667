/*
 * Fires a timed fan of bullets when the parent raises a "parentAlarm" event. ActivateSkill reads
 * the parent's playback rate and starts one ChimeraSkill coroutine for each FireTiming entry. Each
 * coroutine waits for its frame delay, then spawns a bullet along that entry's angle and hands it
 * this skill's parent and combat values.
 */
using UnityEngine;
using System;
using System.Collections;

public class B1Skill_Chimera : B1Bullet_NPC
{
    [SerializeField]
    B1ObjectSpawn Bullet;

    [SerializeField]
    SkillChimeraInfo[] FireTiming;

    float playBack = 0;
    Vector3 axis = Vector3.forward;
    protected override void Awake()
    {
        // Nothing fires from Initialize; firing starts only when the "parentAlarm" event reaches
        // ActivateSkill.
        Handler.Add("parentAlarm", ActivateSkill);
        base.Awake();
    }

    #region Public Method
    public override void Cache()
    {
        if (Bullet != null && !string.IsNullOrEmpty(Bullet.Obj))
            B1ObjectHelper.gCacheManager.Load(Bullet.Obj, Bullet.Path);

        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Release(B1Object pureObj = null)
    {
        base.Release(pureObj);
    }

    void ActivateSkill()
    {
        if (Parent != null)
        {
            B1CharacterBase character = B1ObjectHelper.GetSafeComponent<B1CharacterBase>(Parent);
            if (character != null)
            {
                // If Parent has no B1CharacterBase, playBack keeps whatever value it held before.
                playBack = character.PlayBackRate;
            }
        }

        if (FireTiming != null)
        {
            foreach (SkillChimeraInfo info in FireTiming)
            {
                // The coroutines run side by side, so each entry's delay counts from the same
                // moment rather than from the previous shot.
                StartCoroutine("ChimeraSkill", info);
            }
        }
    }

    #endregion Public Method

    IEnumerator ChimeraSkill(SkillChimeraInfo info)
    {
        Quaternion q = Quaternion.AngleAxis(info.Angle, axis);
        Vector3 newOffset = q * Bullet.Offset;
        // Frames are counted at 30 per second and scaled by the parent's playback rate: Frame 15
        // with playBack 1 waits 0.5 s, and with playBack 2 it waits 0.25 s.
        float delayTime = (info.Frame / 30f) / playBack;
        yield return new WaitForSeconds(delayTime);

        GameObject bullet = B1ObjectManager.Instance.InitialObject(Bullet.Obj, transform.position + newOffset, q);

        if (bullet != null)
        {
            B1MoveBase moveBase = B1ObjectHelper.GetSafeComponent<B1MoveBase>(bullet);
            B1Bullet_NPC bulletNpcData = B1ObjectHelper.GetSafeComponent<B1Bullet_NPC>(bullet);
            if (moveBase != null)
            {
                // The bullet travels straight out along the rotated spawn offset, away from this
                // object's centre.
                moveBase.MoveDir = newOffset.normalized;
                if (bulletNpcData != null)
                    moveBase.MoveSpeed += bulletNpcData.LinkMoveSpeed;
            }

            if (bulletNpcData != null)
            {
                bulletNpcData.Parent = Parent;
                bulletNpcData.Atk = Atk;
                bulletNpcData.PushForce = PushForce;
                bulletNpcData.PushForceRatio = PushForceRatio;
            }
        }
    }
}
