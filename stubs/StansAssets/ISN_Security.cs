// Stand-in for Stan's Assets iOS Native (ISN_Security): the App Store receipt. The device holds no
// receipt (OnReceiptLoaded reports none, at once) and none can be fetched (the refresh fails).
using System;
using SA.Common.Models;
using SA.Common.Pattern;

public class ISN_Security : Singleton<ISN_Security>
{
	public static event Action<ISN_LocalReceiptResult> OnReceiptLoaded;
	public static event Action<Result> OnReceiptRefreshComplete;

	public void RetrieveLocalReceipt()
	{
		if (OnReceiptLoaded != null)
		{
			OnReceiptLoaded(new ISN_LocalReceiptResult());
		}
	}

	public void StartReceiptRefreshRequest()
	{
		if (OnReceiptRefreshComplete != null)
		{
			OnReceiptRefreshComplete(new Result(new Error(1, "No App Store receipt can be fetched here.")));
		}
	}
}
