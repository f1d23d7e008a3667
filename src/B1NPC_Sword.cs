/*
 * Moves a sword NPC to a point above the player's bounding box during its attack and back again
 * afterward. PrevFire converts attackMoveFrame to seconds and starts AutoAttackMove, which records
 * moveStartPos. PostFire starts ReturnMove, which waits, stops the outbound move and travels back
 * to that recorded point. Both moves take their progress from track 0's time in the Spine
 * animation state, not from counted frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1NPC_Sword : B1NPC
{
    [SerializeField]
    private bool isTargeting = false; // 플레이어를 향해 공격할 것인가.

    [SerializeField]
    private float destPlayerBoxMaxYOffset = 0f; // 플레이어의 Box Max + destPlayerBoxMaxYOffset 지점을 향해 이동.

    [SerializeField]
    private float attackMoveFrame = 0f;

    [SerializeField]
    private float returnFrameOffset = 0f;

	private float attackMoveTime = 0f;
	private float returnFrameOffsetTime = 0f;

    private Vector3 moveStartPos = Vector3.zero;

    #region Override Methods
    protected override void Awake()
    {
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
        base.Release(pureObj);
    }
    #endregion

    private IEnumerator AutoAttackMove()
    {
        B1BoundingBox playerBox = B1PlayerHelper.getCurrentBoundingBox();
		
        if (playerBox == null)
            yield break;

        float fTime = 0f;

        // When isTargeting is false, only the height follows the player and x stays where the
        // sword is.
        float destX = this.isTargeting ? playerBox.getCenter().x : transform.position.x;
        float destY = playerBox.getMax().y + this.destPlayerBoxMaxYOffset;

        this.moveStartPos = transform.position;

        B1GlobalStaticValue.TempVector3.x = destX;
        B1GlobalStaticValue.TempVector3.y = destY;
        B1GlobalStaticValue.TempVector3.z = this.moveStartPos.z;
        // Vector3 is a struct, so destPos is a copy and later writes to the shared static do not
        // move the target.
        Vector3 destPos = B1GlobalStaticValue.TempVector3;

        Vector3 dir = destPos - this.moveStartPos;

		float len = dir.magnitude;
		
		dir /= len;

		while (fTime < attackMoveTime)
		{
			if (IsDestroy)
				yield break;

			float time = Skel.state.GetCurrent(0).TrackTime;
			// Track time wrapped by attackAnimDuration keeps the movement in step with the attack
			// animation.
			fTime = time % this.attackAnimDuration;

			// Within 0.020833334 s of the end the move counts as finished, so it ends on an exact
			// snap to destPos.
			if ((attackMoveTime - fTime) < 0.020833334f) fTime = attackMoveTime;

        	float timeRate = Mathf.Clamp(fTime / attackMoveTime, 0f, 1f);

			if (timeRate == 1)
			{
				transform.position = destPos;

				yield break;
			}
			else
			{
                // dir is normalized, so dir * len * timeRate is the full offset scaled by
                // timeRate; at 0.5 the sword sits halfway.
                transform.position = this.moveStartPos + (dir * len * timeRate);
			}

			yield return B1GlobalStaticValue.frameWait;
		}
    }

    private IEnumerator ReturnMove()
    {
        yield return new WaitForSeconds(returnFrameOffsetTime);
		
		// Stopping by name works because AutoAttackMove was started by name, and it keeps the
		// outbound move from writing the position at the same time.
		StopCoroutine("AutoAttackMove");
		
		float fTime = 0f;

        // The return target is read before moveStartPos is overwritten with the current position,
        // which becomes the start of this leg.
        float destX = moveStartPos.x;
        float destY = moveStartPos.y;

        this.moveStartPos = transform.position;

        B1GlobalStaticValue.TempVector3.x = destX;
        B1GlobalStaticValue.TempVector3.y = destY;
        B1GlobalStaticValue.TempVector3.z = this.moveStartPos.z;
        Vector3 destPos = B1GlobalStaticValue.TempVector3;

        Vector3 dir = destPos - this.moveStartPos;

        float len = dir.magnitude;

        dir /= len;
        
		while (fTime < attackMoveTime)
		{
			if (IsDestroy)
				yield break;

			float time = Skel.state.GetCurrent(0).TrackTime;
			fTime = time % this.attackAnimDuration;

			if ((attackMoveTime - fTime) < 0.020833334f) fTime = attackMoveTime;

        	float timeRate = Mathf.Clamp(fTime / attackMoveTime, 0f, 1f);

			// If the track time is already at or past attackMoveTime, the first pass snaps
			// straight to destPos.
			if (timeRate == 1)
			{
                transform.position = destPos;				

				yield break;
			}
			else
			{
                transform.position = this.moveStartPos + (dir * len * timeRate);
			}

			yield return B1GlobalStaticValue.frameWait;
		}
	}

	public override void PrevFire() 
	{
		// Frames at 30 per second, divided by the playback rate: 15 frames at PlayBack 1.5 gives
		// 15 / 30 / 1.5 ≈ 0.333 s.
		attackMoveTime = attackMoveFrame / 30 / PlayBack;

        StartCoroutine("AutoAttackMove");
	}

    public override void PostFire(GameObject bullet)
    {
		returnFrameOffsetTime = returnFrameOffset / 30 / PlayBack;

        StartCoroutine("ReturnMove");
    }
}
