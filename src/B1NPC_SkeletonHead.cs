/*
 * A skeleton head that stays in place with its spawn animation until it is first hit. It then
 * plays a wake-up animation with movement stopped. Once that animation's length has passed, it
 * switches to its move animation and resumes movement. _wakeUp lets this sequence run once per
 * spawn, and Release clears it for pooled reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1NPC_SkeletonHead : B1NPC
{
    [SerializeField]
    private string SkelHeadSpawnAnimName;

    [SerializeField]
    private string SkelHeadWakeUPAnimName;

    [SerializeField]
    private string SkelHeadMoveAnimName;

    private bool _wakeUp = false;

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
		SpawnAnimation = string.Empty; // 이미 Void_3에서 재생중이므로, 초기화 도중 재생을 막기 위함. 이후 재등장 시는 정상적으로 플레이되야 하므로 Initialize 단에서 막아 둠.
        MoveAnimation = string.Empty;

		base.Initialize();
		
        // Played after base.Initialize, with movement scripts stopped so the head stays still
        // until it is hit.
        animController.playAnimation(SkelHeadSpawnAnimName, true);
		B1ObjectHelper.stopMoveScripts(gameObject);
	}
	public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker) 
	{
		base.Hitted(nDamage, nPushForce, Attacker);

        if (!this._wakeUp)
        {
            this._wakeUp = true;

            if (actionPush != null)
                actionPush.RestartAfterPushEnd = false; // 피격된 후 넉백 처리 취소.

            this.animController.playAnimation(SkelHeadWakeUPAnimName, false);
            B1ObjectHelper.stopMoveScripts(gameObject);

			// The wait is the wake-up animation's own duration from the skeleton data, so the move
			// animation starts as soon as that duration has elapsed.
			float duration = this.Skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(SkelHeadWakeUPAnimName).Duration;
			StartCoroutine(WakeUpEnd(duration));
        }
    }
	private IEnumerator WakeUpEnd(float duration)
	{
		yield return new WaitForSeconds(duration);

		this.animController.playAnimation(SkelHeadMoveAnimName, true);
		B1ObjectHelper.reStartMoveScripts(this.gameObject);

		if (actionPush != null)
			actionPush.RestartAfterPushEnd = true; // 넉백처리 다시 허용.
    }
	public override void Release(B1Object pureObj)
	{
        this._wakeUp = false;

		base.Release(pureObj);
	}
	#endregion
}
