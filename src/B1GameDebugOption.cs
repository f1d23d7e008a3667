/// <summary>
/// Build switches read by B1GameClient and the screens: the live, free build. The cheat
/// switches are constants: they would pass the store's and the coupon server's checks, so no
/// setting turns them on.
/// </summary>
public static class B1GameDebugOption
{
	public static readonly bool LiveBuild = true;

	// The free build, with its ads and the remove-ads item.
	public static readonly bool IsPaidVersion = false;

	const bool CheatEnabled = false;
	const bool CheatPurchase = false;
	const bool CheatCouponCode = false;

	public static bool IsEnabledDamageAnalitics()
	{
		return true;
	}

	public static bool FrameVisible()
	{
		return false;
	}

	public static bool LogEnabled()
	{
		return true;
	}

	public static bool PassStory()
	{
		return false;
	}

	public static bool PassTutorial()
	{
		return false;
	}

	public static bool IsAnalRecordEnabled()
	{
		return true;
	}

	public static bool IsPurchaseSandbox()
	{
		return false;
	}

	public static bool IsCheatEnabled()
	{
		return CheatEnabled;
	}

	public static bool IsCheatPurchase()
	{
		return CheatPurchase;
	}

	public static bool IsCheatCouponCode()
	{
		return CheatCouponCode;
	}
}
