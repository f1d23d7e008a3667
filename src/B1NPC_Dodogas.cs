/*
 * Pairs living NPCs of this type with a linking attack stretched between them. Each frame an
 * unlinked NPC that is ready to link searches the NPC list for another unlinked one and becomes
 * its _linkTo side, while the partner records it as _linkFrom. The _linkTo side owns the link
 * bullet: it creates the bullet when the link appears, releases it when the link goes away, and
 * each frame places, rotates and stretches it to span the pair. Death or release calls
 * ReleaseLink, which clears both sides, so the partner drops its own bullet on its next update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class B1NPC_Dodogas : B1NPC
{
    [SerializeField]
    private float _spawnPosYOffsetMin;

    [SerializeField]
    private float _spawnPosYOffsetMax;

    [SerializeField]
    private B1ObjectSpawn _linkAttackBullet;

    Vector3 _temp;

    GameObject _linkAttackObject;
    Transform _linkAttackObjectTransform;

    Quaternion _linkAttackObjectRot = Quaternion.identity;

    /// <summary>
    /// The partner this NPC links to and owns the link bullet for; it is set together with the
    /// partner's _linkFrom.
    /// </summary>
    public B1NPC_Dodogas _linkTo = null;
    public B1NPC_Dodogas _linkFrom = null;

    /// <summary>
    /// Whether a link bullet was active last frame; compared with the current link state so the
    /// bullet is created or released only when that state changes.
    /// </summary>
    bool _prevActive = false;

    B1Move_StageBounce _moveStageBound;

    List<B1Object> _linkCandidates = new List<B1Object>();

    public bool IsStartedBounce()
    {
        if(_moveStageBound != null)
        {
            return _moveStageBound.IsStartedBounce();
        }
        return false;
    }

    /// <summary>
    /// Linking is allowed when there is no stage-bounce mover, or once its bounce has started.
    /// </summary>
    public bool IsPossibleLink()
    {
        return _moveStageBound == null || IsStartedBounce();
    }

    protected override void Awake()
    {
        base.Awake();

        if(_moveStageBound == null)
        {
            _moveStageBound = B1ObjectHelper.GetSafeComponent<B1Move_StageBounce>(this);
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // Shifts the spawn height by a random amount between the two offsets, applied again on
        // every Initialize.
        float randYOffset = UnityEngine.Random.Range(_spawnPosYOffsetMin, _spawnPosYOffsetMax);
        _temp = GetCachedTransform().position;
        _temp.y += randYOffset;
        GetCachedTransform().position = _temp;

        _prevActive = false;
    }


    /// <summary>
    /// Takes the bullet from the manager without its initialisation, sets its level and then
    /// initialises it. It gets a quarter of the first bullet's attack, so Atk 40 gives 10, and a
    /// fixed attack speed of 1 per second.
    /// </summary>
    public GameObject CreateLinkAttackObject()
    {
        GameObject linkBullet = B1ObjectManager.Instance.ObjectWithoutInitial(_linkAttackBullet.Obj, Vector3.zero, Quaternion.identity);
        B1Bullet_NPC bullet = B1ObjectHelper.GetSafeComponent<B1Bullet_NPC>(linkBullet);
        bullet.Level = Level;
        bullet.Initialize();
        bullet.AtkSpeedPerSecond = 1.0f;
        bullet.Atk = Bullet[0].Atk * 0.25f;
        return linkBullet;
    }

    public void ReleaseLinkAtackObject()
    {
        if (_linkAttackObject != null)
        {
            B1ObjectManager.Instance.ReleaseObject(_linkAttackObject);
            _linkAttackObject = null;
        }

        _linkAttackObjectTransform = null;
        _prevActive = false;
    }

    protected override void Update()
    {
        base.Update();

        // Only an NPC with no link in either direction searches, and it accepts only partners with
        // none either, so each NPC belongs to at most one pair.
        if (HP > 0.0f && _linkTo == null && _linkFrom == null && IsPossibleLink())
        {
            B1NPC_Dodogas linkCandidate = null;
            B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_NPC, _linkCandidates);
            for(int i = 0; i < _linkCandidates.Count; ++i)
            {
                B1NPC_Dodogas dodogas = _linkCandidates[i] as B1NPC_Dodogas;
                if(dodogas != null && dodogas != this)
                {
                    if(dodogas.HP > 0.0f && dodogas._linkTo == null && dodogas._linkFrom == null && dodogas.IsPossibleLink())
                    {
                        linkCandidate = dodogas;
                        _linkTo = linkCandidate;
                        linkCandidate._linkFrom = this;
                        break;
                    }
                }
            }
        }

        bool currentActive = _linkTo != null;
        if(_prevActive != currentActive)
        {
            if(currentActive == true)
            {
                if(_linkAttackObject == null)
                {
                    _linkAttackObject = CreateLinkAttackObject();
                    _linkAttackObjectTransform = _linkAttackObject.transform;
                }
            }
            else
            {
                ReleaseLinkAtackObject();
            }
            _prevActive = currentActive;
        }

        if (_linkTo != null && _linkAttackObject != null)
        {
            // Both ends use the link bullet's offset, and the bullet sits at their midpoint.
            Vector3 thisPos = GetCachedTransform().position + _linkAttackBullet.Offset;
            Vector3 linkPos = _linkTo.GetCachedTransform().position + _linkAttackBullet.Offset;

            Vector3 middlePos = (thisPos + linkPos) * 0.5f;
            _linkAttackObjectTransform.position = middlePos;

            _temp.x = 1.0f;
            _temp.y = 0.0f;
            _temp.z = 0.0f;

            Vector3 fromTo = linkPos - thisPos;
            fromTo.z = 0;
            fromTo.Normalize();

            // Rotates the bullet's x axis onto the flattened direction toward the partner.
            _linkAttackObjectRot.SetFromToRotation(_temp, fromTo);

            _linkAttackObjectTransform.rotation = _linkAttackObjectRot;

            float length = (linkPos - thisPos).magnitude;
            Vector3 scale = _linkAttackObjectTransform.localScale;
            // Stretches x with distance: partners 8 units apart give scale.x 2.
            scale.x = length * 0.25f;
            _linkAttackObjectTransform.localScale = scale;
        }

        if (HP <= 0.0f)
        {
            // On death, clears any remaining link so the partner is free to link again.
            if (_linkAttackObject != null || _linkTo != null || _linkFrom != null)
            {
                ReleaseLink();
            }
        }
    }

    public bool IsLinkedTo()
    {
        return _linkTo != null;
    }

    public override void Cache()
    {
        base.Cache();
        if (_linkAttackBullet != null && !string.IsNullOrEmpty(_linkAttackBullet.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(_linkAttackBullet.Obj, _linkAttackBullet.Path, false);
        }
    }

    public void ReleaseLink()
    {
        // Clears the partner's back-reference on each side, so neither partner keeps pointing at
        // this NPC.
        if (_linkTo != null)
        {
            _linkTo._linkFrom = null;
        }

        if (_linkFrom != null)
        {
            _linkFrom._linkTo = null;
        }

        _linkTo = null;
        _linkFrom = null;

        ReleaseLinkAtackObject();
    }

    public override void Release(B1Object pureObj)
    {
        ReleaseLink();

        base.Release(pureObj);
    }
}
