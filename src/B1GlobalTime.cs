/// <summary>
/// The game's source of the current UTC time, asked before each change of saved state. No time
/// server is named anywhere, so it answers at once with the device clock (UnbiasedTime), in
/// ticks, and Success; callers keep their NetworkError branches.
/// </summary>
public class B1GlobalTime
{
	public delegate void CallbackRequestUTCNow(B1GameResultCode result, long timeNowUtc);

	public void RequestUTCNow(CallbackRequestUTCNow callback)
	{
		long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		if (callback != null)
		{
			callback(B1GameResultCode.Success, timeNowUtc);
		}
	}
}
