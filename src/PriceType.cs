/// <summary>
/// Gacha table PriceType: 1 is paid in cash and 3 has an ads cool time (B1GameClient,
/// B1GachaData); Gold takes the number between them.
/// </summary>
public enum PriceType
{
	CashPoint = 1,
	Gold = 2,
	Ads = 3,
}
