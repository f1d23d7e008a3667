/*
 * Fires the boss warning once, on the first frame its y position is at or below 12: it spawns the
 * alert object, applies SlowDebuff to the floor if one exists, and plays the boss music.
 */
using UnityEngine;

/// <summary>
/// Class : B1BossAlert
/// </summary>
public class B1BossAlert : MonoBehaviour
{
	[SerializeField]
	private B1AbnormalMoveSpeed	SlowDebuff;	// 이동속도 감소 효과

	/// <summary>
	/// The _transformCached
	/// </summary>
	private Transform	_transformCached;
	#region Awake - Update
	void Awake()
	{
		_transformCached = transform;
	}

	void Update()
	{
		// y 좌표가 12 이하일 경우
        if (_transformCached.position.y <= 12.0f)
        {
			BossAlert();

			// Disabling the component stops Update, so the alert cannot repeat.
			enabled = false;
        }
	}
	#endregion Awake - Update

	#region Public Method
	public void BossAlert()
	{
		B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.BossAlert);

        if(B1ObjectHelper.gFloor != null)
        {
            B1ObjectHelper.gFloor.AddAbnormal(4003, SlowDebuff);
        }

		MonoSingleton<B1SoundManager>.Instance.PlaySound("boss_battle");
	}
	#endregion Public Method
}
