/*
 * Keeps the shop state that persists between sessions: when each rewarded-video item was last
 * watched, how many times each shop item was bought, and when it was last bought. Per-item
 * cooldown lengths come from the shop table through LoadFromTable. Saved wall-clock view times are
 * turned into end times on Unity's realtimeSinceStartup clock, and the remaining-cooldown queries
 * read only those end times. SaveData and the BinaryReader constructor must keep their three
 * sections in the same order. The save format carries no version of its own and relies on
 * B1GameData.CurrentGameDataVersion.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 상점/과금 데이터
/// </summary>
public class B1ShopData {
	#region 상수
	/// <summary>
	/// Kind, TakeGoodsType and PriceType values are plain strings, so they must match the text used
	/// in the shop table exactly.
	/// </summary>
	public const string Kind_Cash = "Cash";
	public const string Kind_StarterPackage = "StarterPackage";
	public const string Kind_HeroPackage = "HeroPackage";
	public const string Kind_GoldPackage = "GoldPackage";

	public const string TakeGoodsType_Cash = "Cash";
	public const string TakeGoodsType_Gold = "Gold";
	public const string TakeGoodsType_Shield = "Shield";
	public const string TakeGoodsType_GoldBuff = "GoldBuff";

	public const string PriceType_Cash = "Cash";
	public const string PriceType_Currency = "Currency";
	public const string PriceType_Ads_Video = "Ads_Video";
	public const string PriceType_Ads_Offerwall_TNK = "Ads_Offerwall_TNK";

	/// <summary>
	/// 구매한 횟수 무제한
	/// </summary>
	public const string BuyLimitType_Infinity = "Infinity";

	/// <summary>
	/// 구매한 횟수만큼 매일 자정에 초기화
	/// </summary>
	public const string BuyLimitType_DailyReset = "DailyReset";

	/// <summary>
	/// 구매한 횟수만큼 무제한. 고정되어 있음.
	/// </summary>
	public const string BuyLimitType_LimitCount = "LimitCount";

	/// <summary>
	/// 무적 쉴드 패키지 table ID
	/// 게임 데이터에 이 아이템 구매 횟수를 바탕으로 유료판 검사
	/// </summary>
	public const uint InfinityShieldPackageTableId = 50016;

	/// <summary>
	/// 첫 구입 스타터 패키지
	/// </summary>
	public const uint FirstPackageTableId = 50012;

	/// <summary>
	/// 광고삭제 패키지
	/// </summary>
	public const uint RemoveRewardAdsPackageTableId = 50017;
	#endregion

	#region 멤버변수

	/// <summary>
	/// Ticks of the last view, taken from UnbiasedTime's UTC clock and keyed by shop table ID; they
	/// are saved and loaded.
	/// </summary>
	private Dictionary<uint, long> _adsVideoLastViewTimeUtcs = null;
	/// <summary>
	/// Cooldown seconds per item, filled only from the table and never saved, so an item is on
	/// cooldown only if the table gives it a positive RefreshTimeSec.
	/// </summary>
	private Dictionary<uint, int> _adsVideoRefreshTimeSecs = null;
	/// <summary>
	/// End times on the realtimeSinceStartup clock, kept only in memory; they are rebuilt from the
	/// saved view times after loading.
	/// </summary>
	private Dictionary<uint, float> _adsVideoRealTimesEndTimes = null;

	/// <summary>
	/// Purchase counts and last purchase ticks, both keyed by shop table ID and both saved.
	/// </summary>
	private Dictionary<uint, int> _shopBuyCounts = null;
	private Dictionary<uint, long> _shopBuyLastTimeUTC = null;

	/// <summary>
	/// 타이틀 화면에서 스타터 패키지 팝업창을 한번이라도 열었었는지 여부
	/// </summary>
	public bool StarterPackagePopuped = false;
	#endregion

	#region 생성자
	public B1ShopData() {
		_adsVideoRefreshTimeSecs = new Dictionary<uint, int>();
		_adsVideoRealTimesEndTimes = new Dictionary<uint, float>();
		_adsVideoLastViewTimeUtcs = new Dictionary<uint, long>();
		_shopBuyCounts = new Dictionary<uint, int>();
		_shopBuyLastTimeUTC = new Dictionary<uint, long>();

		// The table must be read here too, or no item would ever have a cooldown.
		LoadFromTable();
	}

	public B1ShopData (BinaryReader reader) {
		_adsVideoRefreshTimeSecs = new Dictionary<uint, int>();
		_adsVideoRealTimesEndTimes = new Dictionary<uint, float>();

		_adsVideoLastViewTimeUtcs = new Dictionary<uint, long>();
		// Section 1 holds the count, then the ID and view ticks for each entry, in the same order
		// SaveData writes them.
		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i) {
			uint tableID = reader.ReadUInt32();
			long utcticks = reader.ReadInt64();
			_adsVideoLastViewTimeUtcs.Add(tableID, utcticks);
		}

		// Must run before the loop below, which walks the refresh table and needs view times that
		// are already loaded.
		LoadFromTable();

		//데이터 로딩에 의한 상대적인 시간 계산
		Dictionary<uint, int>.Enumerator enumerator = _adsVideoRefreshTimeSecs.GetEnumerator();
		while (enumerator.MoveNext()) {
			uint tableID = enumerator.Current.Key;
			UpdateAdsRealTimeCoolTime(tableID);
		}

		_shopBuyCounts = new Dictionary<uint, int>();
		_shopBuyLastTimeUTC = new Dictionary<uint, long>();
		// Data from before version 3 has no purchase sections, so the dictionaries stay empty;
		// SaveData always writes both sections.
		if (B1GameData.CurrentGameDataVersion >= 3) {
			int count2 = reader.ReadInt32();
			for (int i = 0; i < count2; ++i) {
				uint tableID = reader.ReadUInt32();
				int buyCount = reader.ReadInt32();
				_shopBuyCounts.Add(tableID, buyCount);
			}

			int count3 = reader.ReadInt32();
			for (int i = 0; i < count3; ++i) {
				uint tableID = reader.ReadUInt32();
				long timeUTCTicks = reader.ReadInt64();
				_shopBuyLastTimeUTC.Add(tableID, timeUTCTicks);
			}
		}
	}
	#endregion

	#region public 함수

	/// <summary>
	/// Writes three sections, each a count followed by its entries: view times, buy counts, then
	/// last buy times.
	/// </summary>
	public void SaveData (BinaryWriter writer) {
		int count = _adsVideoLastViewTimeUtcs.Count;
		writer.Write(count);

		Dictionary<uint, long>.Enumerator enumerator = _adsVideoLastViewTimeUtcs.GetEnumerator();
		while (enumerator.MoveNext()) {
			uint tableID = enumerator.Current.Key;
			long timeUtc = enumerator.Current.Value;
			writer.Write(tableID);
			writer.Write(timeUtc);
		}
		writer.Write(_shopBuyCounts.Count);
		Dictionary<uint, int>.Enumerator shopbuyCountEnumerator = _shopBuyCounts.GetEnumerator();
		while (shopbuyCountEnumerator.MoveNext()) {
			uint tableID = shopbuyCountEnumerator.Current.Key;
			int buyCount = shopbuyCountEnumerator.Current.Value;
			writer.Write(tableID);
			writer.Write(buyCount);
		}
		writer.Write(_shopBuyLastTimeUTC.Count);
		Dictionary<uint, long>.Enumerator shopbuyLastTimeUTCEnumerator = _shopBuyLastTimeUTC.GetEnumerator();
		while (shopbuyLastTimeUTCEnumerator.MoveNext()) {
			uint tableID = shopbuyLastTimeUTCEnumerator.Current.Key;
			long timeUTC = shopbuyLastTimeUTCEnumerator.Current.Value;
			writer.Write(tableID);
			writer.Write(timeUTC);
		}
	}

	/// <summary>
	/// Only positive RefreshTimeSec values are stored. Calling it again overwrites existing entries
	/// but never removes one whose table value has dropped to zero.
	/// </summary>
	public void LoadFromTable () {
		B1DataNode shopTableNode = B1DataNodeHelper.GetShopTableNode();
		for (int i = 0; i < shopTableNode.GetChildNodeCount(); ++i) {
			B1DataNode childNode = shopTableNode.GetNode(i);
			uint tableID = B1DataNodeHelper.GetUIntAttribute(childNode, "ID");
			int refreshTimeSec = B1DataNodeHelper.GetIntAttribute(childNode, "RefreshTimeSec");
			if (refreshTimeSec > 0) {
				if (_adsVideoRefreshTimeSecs.ContainsKey(tableID)) {
					_adsVideoRefreshTimeSecs[tableID] = refreshTimeSec;
				} else {
					_adsVideoRefreshTimeSecs.Add(tableID, refreshTimeSec);
				}
			}
		}
	}

	/// <summary>
	/// 광고보기 무료지급 아이템의 리프레시 시간을 초 단위 정수로 반환
	/// </summary>
	public int GetRemainCoolTimeSecsAdsVideo (uint shopTableId) {
		// Returns 0 (ready) when the item has no cooldown, has never been watched, or has no end
		// time computed.
		if (_adsVideoRefreshTimeSecs.ContainsKey(shopTableId) == false) {
			return 0;
		}
		if (_adsVideoLastViewTimeUtcs.ContainsKey(shopTableId) == false) {
			return 0;
		}
		if (_adsVideoRealTimesEndTimes.ContainsKey(shopTableId) == false) {
			return 0;
		}
		float endTime = _adsVideoRealTimesEndTimes[shopTableId];
		float currentTime = Time.realtimeSinceStartup;
		if (currentTime >= endTime) {
			return 0;
		}

		// Rounds up so that any fraction of a second still left shows as at least 1. With end
		// 100.0 and now 97.3, floor(2.7)+1 gives 3.
		int ret = Mathf.FloorToInt(endTime - currentTime) + 1;
		return ret;
	}

	public string GetRemainCoolTimeSecsStringAdsVideo (uint shopTableId) {
		return "12:34";
	}

	/// <summary>
	/// Succeeds only when no cooldown remains. An item with no refresh time still has its view
	/// recorded and returns true, but it gets no cooldown.
	/// </summary>
	public bool ConsumeAdsVideoSupply (uint shopTableId) {
		if (GetRemainCoolTimeSecsAdsVideo(shopTableId) == 0) {
			long now = UnbiasedTime.Instance.UtcNow().Ticks;
			if (_adsVideoLastViewTimeUtcs.ContainsKey(shopTableId)) {
				_adsVideoLastViewTimeUtcs[shopTableId] = now;
			} else {
				_adsVideoLastViewTimeUtcs.Add(shopTableId, now);
			}
			// The old end time must be removed first, because UpdateAdsRealTimeCoolTime returns
			// early when one exists.
			_adsVideoRealTimesEndTimes.Remove(shopTableId);

			UpdateAdsRealTimeCoolTime(shopTableId);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing if an end time is already cached or the item was never watched. Example: with a
	/// refresh of 600 s and a view 200 s ago, the end is now plus 400 s of realtime.
	/// </summary>
	public void UpdateAdsRealTimeCoolTime (uint shopTableId) {
		if (_adsVideoRefreshTimeSecs.ContainsKey(shopTableId) == false) {
			return;
		}
		if (_adsVideoRealTimesEndTimes.ContainsKey(shopTableId)) {
			return;
		}

		if (_adsVideoLastViewTimeUtcs.ContainsKey(shopTableId)) {
			long lastUtcTicks = _adsVideoLastViewTimeUtcs[shopTableId];
			System.DateTime lastTime = new System.DateTime(lastUtcTicks);
			System.DateTime now = UnbiasedTime.Instance.UtcNow();
			System.TimeSpan deltaTime = now - lastTime;
			int refreshSeconds = _adsVideoRefreshTimeSecs[shopTableId];
			bool refreshed = deltaTime.TotalSeconds >= refreshSeconds;

			// If the cooldown has already elapsed, no end time is stored, and the remaining-time
			// query then returns 0.
			if (refreshed) {
				_adsVideoRealTimesEndTimes.Remove(shopTableId);
			} else {
				float realTimeEnd = Time.realtimeSinceStartup + Mathf.Max(0, (float)(refreshSeconds - deltaTime.TotalSeconds));
				_adsVideoRealTimesEndTimes.Add(shopTableId, realTimeEnd);
			}
		}
	}

	/// <summary>
	/// An item with no record counts as 0, since TryGetValue leaves the default in place. In the
	/// paid build the shield package reports at least 1 even when it was never bought.
	/// </summary>
	public int GetBuyCount (uint shopTableId) {
		int ret = 0;
		_shopBuyCounts.TryGetValue(shopTableId, out ret);
		//유료판은 무적쉴드 무조건 구매함
		if (B1GameDebugOption.IsPaidVersion && shopTableId == B1ShopData.InfinityShieldPackageTableId && ret == 0) {
			ret = 1;
		}
		return ret;
	}

	public bool HasInfinityShieldPackage () {
		int buyCount = GetBuyCount(InfinityShieldPackageTableId);
		return buyCount > 0;
	}

	/// <summary>
	/// Returns false and leaves timeUTC at 0 when the item has never been bought.
	/// </summary>
	public bool GetBuyLastTimeUTC (uint shopTableId, out long timeUTC) {
		timeUTC = 0;
		if (_shopBuyLastTimeUTC.TryGetValue(shopTableId, out timeUTC)) {
			return true;
		}
		return false;
	}

	public void IncreaseBuyCount (uint shopTableId) {
		int originalCount = 0;
		if (_shopBuyCounts.TryGetValue(shopTableId, out originalCount)) {
			//딕셔너리에 값이 있으면 1증가
			originalCount++;
			_shopBuyCounts[shopTableId] = originalCount;
		} else {
			//딕셔너리에 처음 추가 하는 경우 기본값은 1
			_shopBuyCounts.Add(shopTableId, 1);
		}

		// Both branches store the current UnbiasedTime ticks, so the last buy time always becomes
		// now.
		long buyUTC = 0;
		if (_shopBuyLastTimeUTC.TryGetValue(shopTableId, out buyUTC)) {
			//딕셔너리에 값이 있으면 현재시간으로 대체
			buyUTC = UnbiasedTime.Instance.UtcNow().Ticks;
			_shopBuyLastTimeUTC[shopTableId] = buyUTC;
		} else {
			//딕셔너리에 처음 추가 시 현재시간으로 대체
			buyUTC = UnbiasedTime.Instance.UtcNow().Ticks;
			_shopBuyLastTimeUTC.Add(shopTableId, buyUTC);
		}
	}

	/// <summary>
	/// 상품의 해당 소모일이 남아있는지 여부
	/// </summary>
	public bool IsRemainDayRefresh (uint tableId) {
		// Returns true while fewer days than the item's day-refresh count have passed since its
		// last purchase. Example: with a count of 1, a purchase 0.5 days ago gives true and one a
		// full day ago gives false.
		long buyTime = 0;
		//구입 이력 없으면 소모되지 않은 상태
		if (_shopBuyLastTimeUTC.TryGetValue(tableId, out buyTime) == false) {
			return false;
		}
		
		B1DataNode node = B1DataNodeHelper.GetShopNode((uint)tableId);
		double dayRefresh = B1DataNodeHelper.GetShopTableDayRefreshCount(node);
		long utcSrc = UnbiasedTime.Instance.UtcNow().Ticks;
		long offset = utcSrc - buyTime;
		System.TimeSpan timeGap = System.TimeSpan.FromTicks(offset);
		//초과
		double daysAfterBuy = (double)timeGap.TotalDays;
		if (daysAfterBuy >= dayRefresh) {
			return false;
		}
		return true;
	}

	public bool ChangedBannerAdsState () {
		bool isNew = true;
		return isNew;
	}

	public bool GetBannerAdsEnabled () {
		//유료판은 광고 구매 상관없이 OFF
		if (B1GameDebugOption.IsPaidVersion) {
			return false;
		}

		//최초 스타터 패키지를 구매했는지 여부에 따라서
		int buyCount = GetBuyCount(FirstPackageTableId);
		if (buyCount >= 1) {
			return false;
		}
		return true;
	}

	public bool GetRewardAdsRemoveEnabled () {
		// Becomes true after one purchase of the ad-removal package. Unlike the shield package,
		// the paid build gives this item no extra count.
		int buyCount = GetBuyCount(RemoveRewardAdsPackageTableId);
		if (buyCount >= 1) {
			return true;
		}
		return false;
	}

	#endregion
}
