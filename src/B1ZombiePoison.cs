/*
 * A thrown poison blob that flies from where it appears to a random point at or below its start
 * height. When the player hits it, it slows the player's movement. OnEnable picks the landing
 * offset, narrowed near the borders that B1GlobalStaticValue reports, and starts Spawn2D. Spawn2D
 * moves the blob along two straight legs through a vertex while its uniform scale grows and then
 * shrinks. Landing sets IsEnter and IsFixedZ, and Release resets IsEnter and MoveBackPower for
 * pooled reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1ZombiePoison : B1NPC
{
    public Vector2 SpawnDestOffsetRange = new Vector2(2f, 3f); // for Main Spawn
    public float SpawnVertexRate;
    public float SpawnScaleMagnification; // for Main Spawn but deciding Bullet Size in Game
    public float SpawnReachVetexTime; // for Main Spawn
    public float SpawnReachLandPointTime; // for Main Spawn

	[SerializeField]
	private B1AbnormalMoveSpeed SlowDebuff;

    private Vector3 StartPosition;
    private Vector3 EndPosition;
    private Vector3 LocalScale;

    public string dropSound;

    private float fElpasedTime;
    /// <summary>
    /// The zombie passes in the hit's push force through MoveBackPowerprop; only the upward border
    /// check in OnEnable reads it.
    /// </summary>
    private float MoveBackPower = 0f;

    public float MoveBackPowerprop
    {
        set
        {
            MoveBackPower = value;
        }
    }

    #region Override Methods
    internal Vector2 _startPos = Vector2.zero;
    internal Vector2 _endPos = Vector2.zero;
    internal Vector2 _vertexPos = Vector2.zero;
    internal Vector3 _tempVector2 = Vector2.zero;
    internal Vector3 _tempVector3 = Vector3.zero;
    protected override void Awake()
    {
        IsEnter = false;
        base.Awake();
    }
    protected override void OnEnable()
    {
        float _offsetMinX = -SpawnDestOffsetRange.x;
        float _offsetMaxX = SpawnDestOffsetRange.x;
        float _offsetMinY = -SpawnDestOffsetRange.y;
        float _offsetMaxY = SpawnDestOffsetRange.y;
        // limit right and left
        if (B1GlobalStaticValue.CollisionLeft(transform.position.x - SpawnDestOffsetRange.x)) _offsetMinX = -transform.position.x + 1f;
        if (B1GlobalStaticValue.CollisionRight(transform.position.x + SpawnDestOffsetRange.x)) _offsetMaxX = 8f - transform.position.x - 1f;
        // limit up and down
        if (B1GlobalStaticValue.CollisionUp(transform.position.y + SpawnDestOffsetRange.y + MoveBackPower)) _offsetMaxY = 14f - transform.position.y - 1f;
        if (B1GlobalStaticValue.CollisionDown(transform.position.y - SpawnDestOffsetRange.y)) _offsetMinY = -transform.position.y;

        float _x = UnityEngine.Random.Range(_offsetMinX, _offsetMaxX);
        // The upper bound is 0, so the blob never lands above its start. Only the bottom border
        // check changes this range, and it keeps landing y at 0 or above.
        float _y = UnityEngine.Random.Range(_offsetMinY, 0f);

        LocalScale = transform.localScale;
        StartPosition = transform.position;

        B1GlobalStaticValue.TempVector3.x = _x;
        B1GlobalStaticValue.TempVector3.y = _y;
        B1GlobalStaticValue.TempVector3.z = 0f;

        EndPosition = transform.position + B1GlobalStaticValue.TempVector3;

        StartCoroutine("Spawn2D");

        base.OnEnable();
    }
    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region Sub Methods
    protected virtual void Apply() { }
    #endregion

    #region SubRoutine
    IEnumerator Spawn2D()
    {
        float reachVertexTime = SpawnReachVetexTime;
        float reachLandPointTime = SpawnReachLandPointTime;

        _startPos.x = StartPosition.x;
        _startPos.y = StartPosition.y;

        _endPos.x = EndPosition.x;
        _endPos.y = EndPosition.y;

        // The vertex lies on the straight line from start to end, SpawnVertexRate of the way
        // along; rate 0.3 from (0,0) to (1,-2) gives (0.3,-0.6).
        _vertexPos.x = _startPos.x + (_endPos.x - _startPos.x) * SpawnVertexRate;
        _vertexPos.y = _startPos.y + (_endPos.y - _startPos.y) * SpawnVertexRate;

        Vector2 distVertex = _vertexPos - _startPos;
        Vector3 vertexScale = LocalScale * SpawnScaleMagnification;
        Vector3 distScale = vertexScale - LocalScale;

        bool IsReachVertex = false;

        while (true)
        {
            yield return B1GlobalStaticValue.frameWait;

            if (!IsReachVertex)
            {
                // Steps a fixed 0.020833334 s per pass, whatever the real frame time, and plays
                // dropSound on each pass. A vertex time below one step, including 0, goes straight
                // to the vertex branch.
                if (reachVertexTime >= 0.020833334f)
                {
                    reachVertexTime -= 0.020833334f;

                    MonoSingleton<B1SoundManager>.Instance.PlaySound(dropSound);

                    // Fraction of the first leg that is done; with a 0.5 s leg and 0.25 s left,
                    // fRate is 0.5.
                    float fRate = 1 - Mathf.Max((reachVertexTime / (SpawnReachVetexTime)), 0f);
                    Vector2 calcPos = _startPos + distVertex * fRate;

                    _tempVector3.x = calcPos.x;
                    _tempVector3.y = calcPos.y;
                    _tempVector3.z = transform.position.z;

                    transform.position = _tempVector3;

                    // Only the x component of the scale is interpolated, and it is copied to every
                    // axis.
                    float s = LocalScale.x + distScale.x * fRate;

                    _tempVector3.x = s;
                    _tempVector3.y = s;
                    _tempVector3.z = s;

                    transform.localScale = _tempVector3;

                    continue;
                }
                else
                {
                    _tempVector3.x = _vertexPos.x;
                    _tempVector3.y = _vertexPos.y;
                    _tempVector3.z = transform.position.z;

                    transform.position = _tempVector3;
                    transform.localScale = vertexScale;

                    IsReachVertex = true;

                    // Switches the deltas to the second leg, so the same interpolation runs from
                    // the vertex to the landing point and back to the original scale.
                    distVertex = _endPos - _vertexPos;
                    distScale = LocalScale - vertexScale;

                    continue;
                }
            }
            else
            {
                reachLandPointTime -= 0.020833334f;

                // On landing, the exact end position and scale replace the stepped values, which
                // can stop short of them.
                if (reachLandPointTime <= 0)
                {
                    transform.position = EndPosition;
                    transform.localScale = LocalScale;

                    IsEnter = true;
                    IsFixedZ = true;

                    yield break;
                }

                float fRate = 1 - Mathf.Max((reachLandPointTime / (SpawnReachLandPointTime)), 0f);
                Vector2 calcPos = _vertexPos + distVertex * fRate;

                _tempVector3.x = calcPos.x;
                _tempVector3.y = calcPos.y;
                _tempVector3.z = transform.position.z;

                transform.position = _tempVector3;

                float s = vertexScale.x + distScale.x * fRate;
                B1GlobalStaticValue.TempVector3.x = s;
                B1GlobalStaticValue.TempVector3.y = s;
                B1GlobalStaticValue.TempVector3.z = s;
            }

            // Only the landing leg reaches this line, because the other branches continue first.
            transform.localScale = B1GlobalStaticValue.TempVector3;
        }
    }
    #endregion
    #region Overrided Object ( IPoolObjectUser )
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
        fElpasedTime = 0;

        MoveBackPower = 0;

        IsEnter = false;

        base.Release(pureObj);
    }
    #endregion

	/// <summary>
	/// base.Hitted is not called, so none of the inherited hit handling runs here. A hit by a
	/// player who is not invincible adds SlowDebuff as a slow state on the global move controller.
	/// </summary>
	public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
	{
		if (SlowDebuff != null)
		{
			if (Attacker.IsPlayer() && !Attacker.Invincible)
			{
				if (B1ObjectHelper.gMoveController != null)
				{
					B1ObjectHelper.gMoveController.AddAbnormal((uint)EAbnormalState.ABNORMAL_STATE_SLOW, SlowDebuff);
				}
			}
		}
	}
}
