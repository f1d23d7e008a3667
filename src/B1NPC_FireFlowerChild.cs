/*
 * Spawns a damaging decal when the "spawnComplete" event fires and pulses its size while the NPC
 * lives. The decal's scale swings between its spawned size and _scaleToRadius times that size,
 * changing at _scaleRangePerSec per second. Death or release returns the decal to the pool at its
 * original scale.
 */
using UnityEngine;
using System;

public class B1NPC_FireFlowerChild : B1NPC
{
    [SerializeField]
    private B1ObjectSpawn Decal;

    [SerializeField]
    private float _scaleToRadius = 2.0f;
    [SerializeField]
    private float _scaleRangePerSec = 0.1f;
    [SerializeField]
    private Vector3 _scaleInit;

    [SerializeField]
    private bool _scaleReverse;

    private float _currentScaleRadius = 1.0f;
    private B1Bullet_NPC _decal;
    private Transform _decalCachedTransform;
    private Vector3 _startLocalScale;

    bool _spawned = false;

    void SpawnComplete()
    {
        if (Decal != null && !string.IsNullOrEmpty(Decal.Obj))
        {
            GameObject obj = B1ObjectManager.Instance.InitialObject(Decal.Obj, transform.position + Decal.Offset, Quaternion.identity);
            if (null != obj)
            {
                _decal = B1ObjectHelper.GetSafeComponent<B1Bullet_NPC>(obj);
                _decal.Level = Level;
                _decal.Initialize();
                _decalCachedTransform = obj.transform;
                _spawned = true;
                // Recorded after spawning so the pulse multiplies the decal's own size and
                // ReleaseDecal can restore it.
                _startLocalScale = _decalCachedTransform.localScale;

                _decal.AtkSpeedPerSecond = Bullet[0].AtkSpeed;
                _decal.Atk = Bullet[0].Atk;
            }
        }
    }

    protected override void Awake()
    {
        // Registers the spawn-complete callback before the base Awake runs.
        Handler.Add("spawnComplete", new Action(SpawnComplete));

        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        base.Update();
        // ReleaseDecal sets _decal to null, so frames after death return early below.
        if (HP <= 0.0f && _decal != null)
        {
            ReleaseDecal();
        }
        else
        {
            if (null == _decal)
            {
                return;
            }

            // Ping-pongs the multiplier between 1 and _scaleToRadius: with rate 0.1 and limit 2,
            // it grows for about 10 seconds and then shrinks for about 10.
            if (_currentScaleRadius >= _scaleToRadius)
            {
                _scaleReverse = true;
            }
            else if (_currentScaleRadius <= 1.0f)
            {
                _scaleReverse = false;
            }

            if (_scaleReverse)
            {
                _currentScaleRadius += -_scaleRangePerSec * Time.deltaTime;
            }
            else
            {
                _currentScaleRadius += _scaleRangePerSec * Time.deltaTime;
            }

            _decalCachedTransform.localScale = _startLocalScale * _currentScaleRadius;
        }
    }

    public override void Cache()
    {
        if (Decal != null && !string.IsNullOrEmpty(Decal.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(Decal.Obj, Decal.Path, false);
        }

        base.Cache();
    }

    public override void Initialize()
    {
        _spawned = false;
        // Resets the multiplier so a reused NPC starts its pulse at the decal's original size.
        _currentScaleRadius = 1.0f;
        base.Initialize();
    }

    public override void Release(B1Object pureObj)
    {
        ReleaseDecal();
        base.Release(pureObj);
    }

    public void ReleaseDecal()
    {
        if(_decal != null)
        {
            // Restores the scale and deactivates the decal before handing it back, so a pooled
            // decal is reused at its spawned size.
            _decalCachedTransform.localScale = _startLocalScale;
            _decal.gameObject.SetActive(false);
            B1ObjectManager.Instance.ReleaseObject(_decal);
            _decalCachedTransform = null;
            _decal = null;
        }
    }
}
