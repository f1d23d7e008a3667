/*
 * Charges and then lands one ghost-blade slash on every overlapping NPC. Initialize scales the
 * child slash effect by AttackSizeRate and, when this object has a BoxCollider, fits the effect's
 * bounding box to its collider. It then hides the effect and starts GhostAccum. GhostAccum waits
 * GhostAccumTime and starts Fire. Fire waits EnergyCollectTime, plays the effect's first
 * animation, shows it and runs CheckCollision once. CheckCollision damages and knocks back NPCs,
 * with the push weakening toward the edges of the slash box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class B1Skill_GhostSlash : B1ObjectStatus
{
    public GameObject SlashEffectObject = null;

    public SkeletonAnimation _slashEffectSkelAnim;
    B1ObjectStatus _slashEffectObjectStatus;

    public float _rangeRatio = 0.0f;

    float FireRateCorrectionTime;

    public float FireRateCorrectionFrame = 8; // 8프레임 주기마다 보정.
    public float EnergyCollectTime = 3.0f; // 칼 발사 차징 시간
    public float PushForce = 10.0f; // LevlOfImmunity의 0의 경우 충격력 계수.
    public float PushDelayTime = 0.3f;
    public float AffectForceMinX = 0.1f; // X축중심에서 PushForce가 줄어드는 최소 계수.
    public float AffectForceMinY = 0.25f; // Y축중심에서 PushForce가 줄어드는 최소 계수
    public float GhostAccumTime = 0.5f;

    public Vector3 _slashEffectObjectOriginScale = Vector3.one;
    public Vector3 _slashEffectObjectCurScale = Vector3.one;

    public Vector2 _SlashCollisionMin = Vector2.zero;
    public Vector2 _SlashCollisionMax = Vector2.zero;

    [HideInInspector]
    public float AttackSizeRate = 1.0f;

    #region MonoBehaviour
    protected override void Awake()
    {
        _slashEffectObjectStatus = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(SlashEffectObject);
        // The original scale is captured once in Awake, so repeated Initialize calls scale from it
        // and do not compound.
        _slashEffectObjectOriginScale = _slashEffectObjectStatus.GetCachedTransform().localScale;

        // Frames are converted at 30 per second: 8 frames gives about 0.267 s.
        FireRateCorrectionTime = FireRateCorrectionFrame / 30.0f;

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
    #endregion MonoBehaviour

    #region Public Method
    public override void Cache()
    {
        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();

        // Only x and y follow AttackSizeRate; z keeps its original value.
        _slashEffectObjectCurScale.x = _slashEffectObjectOriginScale.x * AttackSizeRate;
        _slashEffectObjectCurScale.y = _slashEffectObjectOriginScale.y * AttackSizeRate;
        _slashEffectObjectCurScale.z = _slashEffectObjectOriginScale.z;
        _slashEffectObjectStatus.GetCachedTransform().localScale = _slashEffectObjectCurScale;

        if (GetComponent<Collider>() != null &&
            GetComponent<Collider>() as BoxCollider)
        {
            // The box is stored relative to the effect's own position, so centerOffset shifts it
            // when the collider is off-centre.
            Vector3 centerOffset = SlashEffectObject.GetComponent<Collider>().bounds.center -
                _slashEffectObjectStatus.GetCachedTransform().position;

            _SlashCollisionMin.x = -SlashEffectObject.GetComponent<Collider>().bounds.size.x * 0.5f + centerOffset.x;
            _SlashCollisionMin.y = -SlashEffectObject.GetComponent<Collider>().bounds.size.y * 0.5f + centerOffset.y;

            _SlashCollisionMax.x = SlashEffectObject.GetComponent<Collider>().bounds.size.x * 0.5f + centerOffset.x;
            _SlashCollisionMax.y = SlashEffectObject.GetComponent<Collider>().bounds.size.y * 0.5f + centerOffset.y;

            // This box is what getCurrentBoundingBox returns to CheckCollision.
            _slashEffectObjectStatus.Box.setBox(_SlashCollisionMin, _SlashCollisionMax);
        }

        // The effect stays hidden during the whole charge; Fire shows it again.
        SlashEffectObject.SetActive(false);
        StartCoroutine("GhostAccum");
    }

    public override void Release(B1Object pureObj = null)
    {
        base.Release(pureObj);
    }
    #endregion Public Method

    #region IEnumerator
    /// <summary>
    /// With the defaults, the slash lands 0.5 + 3.0 = 3.5 s after Initialize.
    /// </summary>
    IEnumerator GhostAccum()
    {
        yield return new WaitForSeconds(GhostAccumTime);
        StartCoroutine("Fire");
    }

    IEnumerator Fire()
    {
        yield return new WaitForSeconds(EnergyCollectTime);

        // Index 0 of the skeleton's animation list is played once, without looping.
        _slashEffectSkelAnim.state.SetAnimation(0, _slashEffectSkelAnim.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0], false);

        SlashEffectObject.SetActive(true);

        CheckCollision();
    }
    #endregion IEnumerator

    void CheckCollision()
    {
        B1BoundingBox slashBoundingBox = _slashEffectObjectStatus.getCurrentBoundingBox();

        if (slashBoundingBox == null)
            return;

        // Box 중앙값.
        float mapScopeX = Mathf.Abs(slashBoundingBox.getMax().x - slashBoundingBox.getMin().x) * 0.5f;
        // X uses half the box width, measured from the centre; Y uses the full height, because it
        // is measured from the bottom edge set just below.
        float mapScopeY = Mathf.Abs(slashBoundingBox.getMax().y - slashBoundingBox.getMin().y);
        // The force origin is moved to the bottom middle of the box.
        Vector2 curAttackForceCenter = slashBoundingBox.getCenter();

        // Box 하단값.
        curAttackForceCenter.y -= mapScopeY * 0.5f;

        B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_NPC, B1GlobalStaticValue.TempObjectList);

        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; i++)
        {
            B1CharacterBase obj = B1GlobalStaticValue.TempObjectList[i] as B1CharacterBase;

            if (obj.IsDestroy == true)
                continue;

            if (obj.IsVisible == false)
                continue;

            if (B1CollisionHelper.BoxToBox(slashBoundingBox, obj.getCurrentBoundingBox()) == true)
            {
                Vector2 center = new Vector2(obj.transform.position.x, obj.transform.position.y);

                // Push falls off linearly, down to AffectForceMinX at the side edges and
                // AffectForceMinY at the top. With PushForce 10, an NPC halfway to the side edge
                // on the bottom line gets 10 × (1 − 0.5 × 0.9) × 1 = 5.5.
                float pushForce = PushForce * (1.0f - Mathf.Min(Mathf.Abs((center.x - curAttackForceCenter.x) / mapScopeX), 1.0f) * (1.0f - AffectForceMinX));
                pushForce *= (1.0f - Mathf.Min(Mathf.Abs((center.y - curAttackForceCenter.y) / mapScopeY), 1.0f) * (1.0f - AffectForceMinY));

                // Invincible NPCs inside the box take no damage and no push.
                if (obj.Invincible == false)
                {
                    obj.Hitted(Atk, 0.0f, this);
                    B1ObjectHelper.SpawnDamageObject(_slashEffectObjectStatus, obj);

                    B1NPC enemy = obj as B1NPC;
                    if (enemy != null)
                    {
                        // Immunity subtracts 0.01% per point, clamped to 0–100%, so immunity 5000
                        // halves the push. The last argument is PushDelayTime divided by the raw
                        // push: 0.3 / 5.5 ≈ 0.055.
                        obj.MoveBack(pushForce - (pushForce * (Mathf.Clamp(enemy.LevelOfImmunity * 0.0001f, 0.0f, 1.0f))), Vector3.zero, null, PushDelayTime / pushForce);
                    }

                    // HP is checked after the hit, so only a kill from this slash is counted.
                    if (obj.HP <= 0)
                        B1GlobalHelper.ScoreObject.MonsterKillBySkillCount++;

                    B1GlobalHelper.ScoreObject.AddDamageTotal(RootParent, obj, (int)Atk, true);
                }
            }
        }
    }
}
