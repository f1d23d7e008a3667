/*
 * Drives a dropped item. On enable it picks a random landing point near where it appeared, kept
 * inside the play area, and runs Spawn2D. Spawn2D moves the item in two straight legs through a
 * vertex, scaling it up and back down, then sets IsEnter. TrackingPlayer accelerates the item
 * toward TrankingDest and, on contact, plays the obtain sound, calls the overridable Apply and
 * hands the object to B1ObjectManager.ReleaseObject. Both coroutines advance by a fixed step of
 * about 1/48 per yielded frame, not by measured time. Release clears the per-use fields so a
 * reused instance starts fresh.
 */
using UnityEngine;
using System.Collections;

public class B1ItemBase : B1Object 
{
    /// <summary>
    /// Half-width (x) and maximum upward height (y) of the random landing offset chosen in
    /// OnEnable.
    /// </summary>
    public Vector2 SpawnDestOffsetRange = new Vector2(2.0f, 3.0f);
    /// <summary>
    /// Fraction of the start-to-landing path where the vertex sits; 0.5 puts it halfway.
    /// </summary>
    public float SpawnVertexRate;
    /// <summary>
    /// Scale multiplier reached at the vertex, relative to the scale captured on enable.
    /// </summary>
    public float SpawnScaleMagnification;
    public float SpawnReachVetexTime;
    public float SpawnReachLandPointTime;
    public float PlayerTrackingStartSpeed;
    public float PlayerTrackingTime = 1.0f;
    public float PlayerTrackingAccelExponent = 2.0f;

    private Vector2 _startPos = Vector2.zero;
    private Vector2 _endPos = Vector2.zero;
    private Vector2 _vertexPos = Vector2.zero;
    private Vector3 _tempVector2 = Vector2.zero;
    private Vector3 _tempVector3 = Vector3.zero;
    private Vector3 StartPosition;
    private Vector3 EndPosition;
    private Vector3 LocalScale;
    /// <summary>
    /// Tracking time accumulator; only Release resets it.
    /// </summary>
    private float fElpasedTime;
    /// <summary>
    /// Extra height added only to the upper-bound check in OnEnable; SpawnItem in B1LevelOwner sets
    /// it to 0.
    /// </summary>
    private float MoveBackPower;

    public string dropSound;
    public string obtainSound;

    public B1Player TrankingDest;

    public float MoveBackPowerprop
    {
        set { MoveBackPower = value; }
    }

    #region unity callback

    protected override void Awake()
    {
        this.Type = B1Enums.ObjectTypeDef.OTD_ITEM;
        this.IsEnter = false;
        this.TrankingDest = null;
        base.Awake();
    }

    protected override void OnEnable()
	{
        float xLeftOffset = -SpawnDestOffsetRange.x;
        float xRightOffset = SpawnDestOffsetRange.x;
        float yTopOffset = SpawnDestOffsetRange.y;

        // If the range hits the left boundary, the left offset is set so the leftmost landing x is
        // 1; for example, at x 0.5 the offset becomes 0.5, so the item can only move right. The
        // right and top cases clamp landing to x 7 and y 13 the same way.
        if (B1GlobalStaticValue.CollisionLeft(GetCachedTransform().position.x - SpawnDestOffsetRange.x))
        {
            xLeftOffset = 0.0f - GetCachedTransform().position.x + 1.0f;
        }

        if (B1GlobalStaticValue.CollisionRight(GetCachedTransform().position.x + SpawnDestOffsetRange.x))
        {
            xRightOffset = 8.0f - GetCachedTransform().position.x - 1.0f;
        }
        
        if (B1GlobalStaticValue.CollisionUp(GetCachedTransform().position.y + SpawnDestOffsetRange.y + this.MoveBackPower))
        {
            yTopOffset = 14.0f - GetCachedTransform().position.y - 1.0f;
        }

        float x = Random.Range(xLeftOffset, xRightOffset);
        // The vertical offset starts at 0, so the item lands at or above its spawn height unless
        // the top clamp made yTopOffset negative.
        float y = Random.Range(0.0f, yTopOffset);
        this.LocalScale = GetCachedTransform().localScale;

		this.StartPosition = GetCachedTransform().position;
        B1GlobalStaticValue.TempVector3.x = x;
        B1GlobalStaticValue.TempVector3.y = y;
        B1GlobalStaticValue.TempVector3.z = 0.0f;
        this.EndPosition = GetCachedTransform().position + B1GlobalStaticValue.TempVector3;

		//이동연출
		StartCoroutine("Spawn2D");

		base.OnEnable();
	}

	protected override void Update()
	{
        base.Update();
	}

    protected virtual void Apply()
    {
    }

    #endregion

    #region co-routine

    private IEnumerator Spawn2D()
    {
        float reachVertexTime = this.SpawnReachVetexTime;
        float reachLandPointTime = this.SpawnReachLandPointTime;

        _startPos.x = this.StartPosition.x;
        _startPos.y = this.StartPosition.y;
        _endPos.x = this.EndPosition.x;
        _endPos.y = this.EndPosition.y;

        _vertexPos.x = _startPos.x + (_endPos.x - _startPos.x) * this.SpawnVertexRate;
        _vertexPos.y = _startPos.y + (_endPos.y - _startPos.y) * this.SpawnVertexRate;

        Vector2 distVertex = _vertexPos - _startPos;

        Vector3 vertexScale = LocalScale * this.SpawnScaleMagnification;
        Vector3 distScale = vertexScale - LocalScale;

        bool IsReachVertex = false;

        while (true)
        {
            yield return B1GlobalStaticValue.frameWait;

			if (IsReachVertex == false)
			{
                // A zero or negative SpawnReachVetexTime goes straight to the snap branch, so the
                // division below never divides by zero. For example, with 0.25, one frame leaves
                // 0.229 and a ratio of about 0.083.
                if (reachVertexTime >= 0.020833334f)
                {
                    reachVertexTime -= 0.020833334f;

					// Plays dropSound on each frame of this rising leg.
					MonoSingleton<B1SoundManager>.Instance.PlaySound(dropSound);

                    float ratio = 1.0f - Mathf.Max(reachVertexTime / this.SpawnReachVetexTime, 0.0f);
                    Vector2 pos = _startPos + (distVertex * ratio);

                    _tempVector3.x = pos.x;
                    _tempVector3.y = pos.y;
                    _tempVector3.z = GetCachedTransform().position.z;

                    GetCachedTransform().position = _tempVector3;

                    // Only the x component of scale is interpolated, and it is applied to all
                    // three axes, so the item stays uniformly scaled.
                    float scaleValue = LocalScale.x + (distScale.x * ratio);
                    _tempVector3.x = scaleValue;
                    _tempVector3.y = scaleValue;
                    _tempVector3.z = scaleValue;

                    GetCachedTransform().localScale = _tempVector3;
                }
                else
                {
                    _tempVector3.x = _vertexPos.x;
                    _tempVector3.y = _vertexPos.y;
                    _tempVector3.z = GetCachedTransform().position.z;

                    GetCachedTransform().position = _tempVector3;
                    GetCachedTransform().localScale = vertexScale;

                    IsReachVertex = true;

                    // Reuses distVertex and distScale as the vertex-to-landing deltas for the
                    // second leg.
                    distVertex = _endPos - _vertexPos;
                    distScale = LocalScale - vertexScale;
                }
			}
            else
            {
                reachLandPointTime -= 0.020833334f;

                // Checked before the ratio, so a zero SpawnReachLandPointTime lands on the first
                // frame with no division. The snap puts the item exactly on EndPosition and its
                // original scale despite step rounding.
                if (reachLandPointTime <= 0.0f)
                {
                    GetCachedTransform().position = EndPosition;
                    GetCachedTransform().localScale = LocalScale;

                    IsEnter = true;
                    yield break;
                }
                else
                {
                    float ratio = 1.0f - Mathf.Max(reachLandPointTime / this.SpawnReachLandPointTime, 0.0f);
                    Vector2 pos = _vertexPos + (distVertex * ratio);

                    _tempVector3.x = pos.x;
                    _tempVector3.y = pos.y;
                    _tempVector3.z = GetCachedTransform().position.z;

                    GetCachedTransform().position = _tempVector3;

                    float scaleValue = vertexScale.x + (distScale.x * ratio);
                    GetCachedTransform().localScale = new Vector3(scaleValue, scaleValue, scaleValue);
                }
            }
        }
    }

    private IEnumerator TrackingPlayer()
    {
        // With TrankingDest unset or destroyed, it only marks IsEnter and ends.
        if ((null == TrankingDest) || (true == TrankingDest.IsDestroy))
        {
            IsEnter = true;

            yield break;
        }

        IsEnter = false;
        Vector3 v = this.GetCachedTransform().position - this.TrankingDest.GetCachedTransform().position;
        v.z = 0.0f;

        float Speed = PlayerTrackingStartSpeed;

        while (true)
        {
            yield return B1GlobalStaticValue.frameWait;

            fElpasedTime += 0.020833334f;

            if ((null != TrankingDest) && (false == TrankingDest.IsDestroy))
            {
                Vector3 Dir = TrankingDest.GetCachedTransform().position - this.GetCachedTransform().position;
                Dir.z = 0.0f;
                float CurrentDistance = Dir.magnitude;

                Dir.Normalize();

                float accel = 0.0f;
                // Acceleration grows as (elapsed / PlayerTrackingTime) raised to the exponent;
                // with the defaults 1 and 2, at 0.5 elapsed accel is 0.25 and speed rises by about
                // 0.0052 per frame.
                float t = fElpasedTime / PlayerTrackingTime;
                accel += Mathf.Pow(t, PlayerTrackingAccelExponent);

                Speed += (accel * 0.020833334f);

                // Speed is a per-frame distance, so once the gap is smaller than one step the item
                // snaps onto the target instead of overshooting.
                if (CurrentDistance < Speed)
                {
					if(string.IsNullOrEmpty(this.obtainSound) == false)
					{
						MonoSingleton<B1SoundManager>.Instance.PlaySound(this.obtainSound);
					}

                    GetCachedTransform().position = TrankingDest.GetCachedTransform().position;

                    // Apply runs before ReleaseObject, while the item still holds its fields.
                    Apply();

                    B1ObjectManager.Instance.ReleaseObject(gameObject);
                    break;
                }

                GetCachedTransform().position = GetCachedTransform().position + (Dir * Speed);
            }
            else
            {
                // If the target disappears mid-flight, the item stops where it is and is marked
                // IsEnter again.
                IsEnter = true;

                yield break;
            }
        }
    }

    #endregion

    #region B1Object callback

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
        // Resets per-use state before the base release, so a reused instance starts with no
        // elapsed tracking time, no move-back power and no target.
        this.fElpasedTime = 0.0f;
        this.MoveBackPower = 0.0f;
        this.IsEnter = false;
        this.TrankingDest = null;

        base.Release(pureObj);
    }

    #endregion
}
