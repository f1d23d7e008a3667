/// <summary>
/// Abnormal-state ids for B1PlayerMoveController.AddAbnormal; the numbers are the
/// B1GlobalStaticValue *_abnormalID constants (the poison slow is 4001).
/// </summary>
public enum EAbnormalState : uint
{
	ABNORMAL_STATE_SLOW = B1GlobalStaticValue.obs_pupplepoison_slow_abnormalID,
}
