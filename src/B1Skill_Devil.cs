/*
 * Runs a pulling, multi-hit area attack around its own circle collider. Initialize starts the Fire
 * coroutine, which waits _startAtkTimeSec and then deals _atkCount damage ticks spread over
 * _atkDurationTime. Each tick hits every eligible NPC inside the circle for an equal share of Atk.
 * Once the first tick has run, Update also drags NPCs and NPC bullets toward aqm's position each
 * frame, inside a wider radius and weakened by each NPC's immunity. The two parts share
 * _curAtkCount, and both give up if the collider is not a CircleCollider2D.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class B1Skill_Devil : B1ObjectStatus
{
    /// <summary>
    /// Counts finished damage ticks; Update starts pulling only once this is above zero.
    /// </summary>
    private int _curAtkCount;

    public float _startAtkTimeSec = 1.0f;
    public float _atkDurationTime = 3.0f;
    public int _atkCount = 3;
    public float centrolGravity = 1.0f;
    public float _gravityAffectRadiusRatio = 1.5f;
    public float _gravityCentorLimitLength = 0.5f;

    public float _rangeScaleRate = 1.0f;

    [SerializeField]
    public string HitCameraShakeName = string.Empty;

    /// <summary>
    /// Seconds between ticks, set in Initialize from the duration and the tick count.
    /// </summary>
    float _atkRate = 0.5f;

    internal Vector2 _collictionCenter2D = Vector2.zero;
    internal Vector3 _gravityPos = Vector2.zero;

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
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

        // Fire's first yield is the start delay, so the counter and rate set just below are in
        // place before its loop reads them.
        StartCoroutine("Fire");

        _curAtkCount = 0;
        // With the defaults, 3.0 s / 3 ticks gives one tick per second, so ticks land at 1, 2 and
        // 3 s after Initialize.
        _atkRate = _atkDurationTime / _atkCount;

        // The clamp to at least 1.0 means the scale step below can enlarge the object but never
        // shrink it.
        _rangeScaleRate = Mathf.Max(_rangeScaleRate, 1.0f);
        transform.localScale = transform.localScale * _rangeScaleRate;
    }

    public override void Release(B1Object pureObj = null)
    {
        base.Release(pureObj);
    }
    #endregion Public Method

    #region MonoBehaviour
    protected override void Update()
    {
        base.Update();

        if (_curAtkCount <= 0)
            return;

        CircleCollider2D curCollider = GetComponent<Collider2D>() as CircleCollider2D;
        if (curCollider == null)
            return;

        Transform curTrasnform = curCollider.transform;

        List<B1Object> objs = B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_NPC,
            B1Enums.ObjectTypeDef.OTD_BULLET_NPC);
        for (int i = 0; i < objs.Count; i++)
        {
            B1ObjectStatus obj = objs[i] as B1ObjectStatus;

            if (obj.IsDestroy == true)
                continue;

            if (obj.IsVisible == false)
                continue;

            if (obj.Invincible == true)
                continue;

            float LevelOfImmunity = 0.0f;
            if (obj.IsNPC() == true)
            {
                B1NPC enemy = obj as B1NPC;
                LevelOfImmunity = enemy.LevelOfImmunity;
                // An immunity of 10000 or more makes an NPC immune to the pull.
                if (LevelOfImmunity >= 10000.0f)
                    continue;
            }

            _collictionCenter2D.x = curCollider.offset.x * curTrasnform.localScale.x +
                                    aqm.position.x;
            _collictionCenter2D.y = curCollider.offset.y * curTrasnform.localScale.x +
                                    aqm.position.y;

            // The pull radius is the collider radius times _gravityAffectRadiusRatio times the x
            // scale: radius 1, ratio 1.5 and scale 2 give 3.
            if (B1CollisionHelper.BoxToCircle(_collictionCenter2D, obj.getCurrentBoundingBox(),
                curCollider.radius * _gravityAffectRadiusRatio * curTrasnform.localScale.x) == true)
            {
                // Each immunity point takes 0.01% off the pull: immunity 2500 gives a factor of
                // 0.75, and 10000 or more gives 0.
                float fLevelOfImmunity = Mathf.Max((1.0f - LevelOfImmunity * 0.0001f), 0.0f);
                _gravityPos = aqm.position;
                _gravityPos -= obj.GetCachedTransform().position;
                _gravityPos.z = 0.0f;
                // Targets closer than _gravityCentorLimitLength are left alone, so they settle
                // near the centre instead of passing back and forth across it.
                if (_gravityPos.magnitude < _gravityCentorLimitLength)
                    continue;
                _gravityPos.Normalize();
                // The step is frame-rate independent: centrolGravity units per second along the
                // normalized direction, scaled by immunity.
                obj.GetCachedTransform().position +=
                    ((Vector3)_gravityPos * centrolGravity * Time.deltaTime * fLevelOfImmunity);
            }
        }
    }
    #endregion MonoBehaviour

    #region IEnumerator
    IEnumerator Fire()
    {
        yield return new WaitForSeconds(_startAtkTimeSec);

        while (true)
        {
            CircleCollider2D circleCollider = GetComponent<Collider2D>() as CircleCollider2D;
            if (circleCollider == null)
                break;

            Transform circleColliderTransform = circleCollider.transform;

            bool hitted = false;

            B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_NPC,
                B1GlobalStaticValue.TempObjectList);

            for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; i++)
            {
                B1CharacterBase obj = B1GlobalStaticValue.TempObjectList[i] as B1CharacterBase;

                if (obj.IsDestroy == true)
                    continue;

                if (obj.IsVisible == false)
                    continue;

                if (obj.Invincible == true)
                    continue;

                _collictionCenter2D.x = circleCollider.offset.x +
                                        aqm.position.x;
                _collictionCenter2D.y = circleCollider.offset.y +
                                        aqm.position.y;

                if (B1CollisionHelper.BoxToCircle(_collictionCenter2D, obj.getCurrentBoundingBox(),
                    circleCollider.radius * circleColliderTransform.localScale.x) == true)
                {
                    // Each tick deals Atk divided by the tick count, so all ticks together add up
                    // to Atk.
                    obj.Hitted(Atk / _atkCount, 0.0f, this);
                    B1ObjectHelper.SpawnDamageObject(this, obj);

                    if (obj.HP <= 0)
                        B1GlobalHelper.ScoreObject.MonsterKillBySkillCount++;

                    hitted = true;

                    B1GlobalHelper.ScoreObject.AddDamageTotal(RootParent, obj, (int)Atk / _atkCount, true);
                }
            }

            // The camera shakes at most once per tick, however many targets were hit.
            if (hitted == true &&
                string.IsNullOrEmpty(HitCameraShakeName) == false)
                B1ObjectHelper.gCameraShakeController.Action(HitCameraShakeName);

            _curAtkCount++;
            // The loop stops after _atkCount ticks, without waiting again after the last one.
            if (_curAtkCount >= _atkCount)
                break;

            yield return new WaitForSeconds(_atkRate);
        }
    }
    #endregion IEnumerator
}
