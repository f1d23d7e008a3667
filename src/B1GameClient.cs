/*
 * Holds the loaded save as GameData and carries out every player action against it. Each Try
 * method checks table data from B1DataNodeHelper and the current state, then changes currency,
 * inventory, characters, modes and quests, calls Save to write save.sav, and reports a
 * B1GameResultCode through its callback. Most Try methods first call GlobalTime.RequestUTCNow and
 * do all their work inside its callback with the returned UTC ticks; a few read UnbiasedTime or
 * use no time at all. Result lists such as _gachaItems and _rewardItems are shared fields that
 * each operation refills. GameData must come from InitializeNewGame or Load before any Try call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using SA.Common.Pattern;
using System;

/// <summary>
/// Callers reach this component through MonoSingleton&lt;B1GameClient&gt;.Instance, and its own
/// methods do the same for most state while using this for a few fields such as _gachaItems and
/// _rewardItems. Both paths must point at one object for a callback's result list to be the list
/// the method filled.
/// </summary>
public class B1GameClient : MonoSingleton<B1GameClient>
{
	public int popupStackCount;
	public const int DailyResetHr = 0;
	public const int DailyResetMin = 0;
	public const int DailyResetSec = 0;
	public bool KamcordEventPopuped = false;
	public bool KamcordEventPopupTime = false;
	/// <summary>
	/// Null until InitializeNewGame or Load sets it. Each section property below returns null while
	/// it is null, but the Try methods call members on those properties without checks, so calling
	/// them before a game exists throws NullReferenceException. Load replaces the reference
	/// outright, so any section object a caller kept from before still points at the old save.
	/// </summary>
	public B1GameData GameData = null;

	/// <summary>
	/// Random source for new stackable items that the attendance reward methods create when no
	/// stack exists yet. Non-stackable rewards there use GameData.GetFixedRandomData() instead, and
	/// the other methods use GameData's or a mode's own random data.
	/// </summary>
	public B1FixedRandomData FixedRandomData = new B1FixedRandomData();
	/// <summary>
	/// Its RequestUTCNow supplies the UTC tick count that most Try methods use. Their work runs in
	/// the callback they hand to it, so the result callback reaches the caller only after that
	/// request answers, and a failed request skips the work entirely.
	/// </summary>
	public B1GlobalTime GlobalTime = new B1GlobalTime();
	public string ClientVersion = string.Empty;
	public int ClientRevision = 0;
	public int VersionCode = 0;
	/// <summary>
	/// Each section property here hands back the matching member of GameData, or null while no game
	/// has been created or loaded. The names of a few differ from the GameData member they read,
	/// such as ConquestMode reading ConquestModeData and Attendance reading AttendanceData.
	/// </summary>
	public B1UserData User
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.User;
			}
			return null;
		}
	}

	public B1AdventureModeData AdventureMode
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.AdventureMode;
			}
			return null;
		}
	}

	public B1ConquestModeData ConquestMode
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.ConquestModeData;
			}
			return null;
		}
	}

	public B1DailyModeData DailyMode
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.DailyModeData;
			}
			return null;
		}
	}

	public B1InfinityModeData InfinityMode
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.InfinityModeData;
			}
			return null;
		}
	}

	public B1PlayerData Player
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.Player;
			}
			return null;
		}
	}

	public B1PlayerStatisticData PlayerStatisticData
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.PlayerStatisticData;
			}
			return null;
		}
	}

	public B1CharacterInvenData CharInven
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.CharInven;
			}
			return null;
		}
	}

	public B1ItemInvenData ItemInven
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.ItemInven;
			}
			return null;
		}
	}

	public B1QuestData Quest
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.Quest;
			}
			return null;
		}
	}

	public B1TutorialData Tutorial
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.Tutorial;
			}
			return null;
		}
	}

	public B1GachaData Gacha
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.Gacha;
			}
			return null;
		}
	}

	public B1ShopData Shop
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.Shop;
			}
			return null;
		}
	}

	public B1AttendanceData Attendance
	{
		get
		{
			if (this.GameData != null)
			{
				return this.GameData.AttendanceData;
			}
			return null;
		}
	}

	public void Init()
	{
	}

	/// <summary>
	/// These wrappers forward to the static B1GameDebugOption check of the same name, so code
	/// holding the client can ask about build options. TryDailyModeStageStart uses IsCheatEnabled
	/// to skip its day-of-week check.
	/// </summary>
	public bool IsEnabledDamageAnalitics()
	{
		return B1GameDebugOption.IsEnabledDamageAnalitics();
	}

	public bool FrameVisible()
	{
		return B1GameDebugOption.FrameVisible();
	}

	public bool LogEnabled()
	{
		return B1GameDebugOption.LogEnabled();
	}

	public bool PassStory()
	{
		return B1GameDebugOption.PassStory();
	}

	public bool PassTutorial()
	{
		return B1GameDebugOption.PassTutorial();
	}

	public bool IsCheatEnabled()
	{
		return B1GameDebugOption.IsCheatEnabled();
	}

	public bool IsAnalRecordEnabled()
	{
		return B1GameDebugOption.IsAnalRecordEnabled();
	}

	public bool IsCheatPurchase()
	{
		return B1GameDebugOption.IsCheatPurchase();
	}

	public bool IsCheatCouponCode()
	{
		return B1GameDebugOption.IsCheatCouponCode();
	}

	public bool IsPurchaseSandbox()
	{
		return B1GameDebugOption.IsPurchaseSandbox();
	}

	/// <summary>
	/// Labels Unity's Application.version with "Version : " on a live build and "DevVersion : "
	/// otherwise, built through the shared B1StringHelper.StrBuilder. It does not read
	/// ClientVersion or the other version fields.
	/// </summary>
	public string GetVersionString()
	{
		string versionString = string.Empty;
		if (B1GameDebugOption.LiveBuild)
		{
			versionString = B1StringHelper.StrBuilder.Append("Version : ").Append(Application.version).ToString();
		}
		else
		{
			versionString = B1StringHelper.StrBuilder.Append("DevVersion : ").Append(Application.version).ToString();
		}
		return versionString;
	}

	/// <summary>
	/// Dot-joins ClientVersion, ClientRevision and VersionCode after the "Version : " label, so it
	/// reflects the fields set on this object rather than Application.version.
	/// </summary>
	public string GetVersionFullString()
	{
		string versionString = B1StringHelper.StrBuilder.Append("Version : ").Append(ClientVersion).Append(".").Append(ClientRevision).Append(".").Append(VersionCode).ToString();
		return versionString;
	}

	/// <summary>
	/// Replaces any loaded GameData with a new one and runs its Initialize. Nothing is written
	/// here; save.sav keeps the earlier state until Save is called.
	/// </summary>
	public void InitializeNewGame()
	{
		this.GameData = new B1GameData();
		this.GameData.Initialize();
	}

	/// <summary>
	/// Reads save.sav under GetSaveFilePath into a byte array sized from the file length. It
	/// returns null when the file is absent. An exception while opening or reading is swallowed and
	/// whatever buffer exists at that moment is returned, so a failed open also yields null.
	/// </summary>
	public byte[] GetSaveFileBinary()
	{
		string saveFilePath = this.GetSaveFilePath();
		string savePath = B1StringHelper.StrBuilder.Append(saveFilePath).Append("/save.sav").ToString();
		string saveFileName = "save.sav";
		DirectoryInfo directoryInfo = new DirectoryInfo(saveFilePath);
		// GetFiles with the exact file name serves as the existence test: it gives an empty array
		// when nothing matches, which returns null before any stream is opened.
		FileInfo[] array = directoryInfo.GetFiles(saveFileName);
		if (array == null || array.Length == 0)
		{
			return null;
		}
		byte[] buffer = null;
		try
		{
			using (FileStream fs = new FileStream(savePath, FileMode.Open))
			{
				buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);
			}
		}
		catch (Exception)
		{
		}
		return buffer;
	}

	/// <summary>
	/// Writes the whole GameData through SaveTo to save.sav. The Try methods that change state call
	/// this before reporting success, so the file matches memory after each completed action;
	/// GameData must be set.
	/// </summary>
	public void Save()
	{
		string saveFilePath = this.GetSaveFilePath();
		saveFilePath = B1StringHelper.StrBuilder.Append(saveFilePath).Append("/save.sav").ToString();
		this.GameData.SaveTo(saveFilePath);
	}

	/// <summary>
	/// Checks only that save.sav exists; it does not test whether the file can be read or loaded.
	/// </summary>
	public bool IsExistSaveFile()
	{
		string saveFilePath = this.GetSaveFilePath();
		string savePath = B1StringHelper.StrBuilder.Append(saveFilePath).Append("/save.sav").ToString();
		bool isExist = File.Exists(savePath);
		return isExist;
	}

	/// <summary>
	/// Replaces GameData with whatever B1GameData.LoadFrom builds from save.sav.
	/// RequestCloudLoadGame and RequestCloudLoadGame_iCloud only overwrite that file, so this is
	/// the step that brings downloaded data into memory.
	/// </summary>
	public void Load()
	{
		string saveFilePath = this.GetSaveFilePath();
		string savePath = B1StringHelper.StrBuilder.Append(saveFilePath).Append("/save.sav").ToString();
		this.GameData = B1GameData.LoadFrom(savePath);
	}

	/// <summary>
	/// Returns the live list, not a copy: the next TryGacha or TryInfinityModeRewardBoxOpen clears
	/// and refills it, and GetLastGachaItemCounts holds the count added for each entry at the same
	/// index.
	/// </summary>
	public List<B1ItemData> GetLastGachaItems()
	{
		return this._gachaItems;
	}

	public List<int> GetLastGachaItemCounts()
	{
		return this._gachaItemCounts;
	}

	/// <summary>
	/// _selectedRewardItemTableIdList and _selectedRewardItemCountList hold, index for index, the
	/// candidates of one TryGacha draw. They are created on first use and cleared at the start of
	/// each draw's candidate search.
	/// </summary>
	private List<uint> _selectedRewardItemTableIdList;
	private List<int> _selectedRewardItemRatioList;
	private List<int> _selectedRewardItemCountList;
	/// <summary>
	/// _gachaItems and _gachaItemCounts run in parallel: entry i is an item touched by a draw or
	/// box open and the amount added to it. A stackable item can appear several times when several
	/// draws land on the same stack.
	/// </summary>
	private List<B1ItemData> _gachaItems = new List<B1ItemData>();
	public List<int> _gachaItemCounts = new List<int>();
	/// <summary>
	/// Scratch list that TryCheatEquipmentChange refills for each equipment index before taking its
	/// first node.
	/// </summary>
	private List<B1DataNode> _itemTableNodes = new List<B1DataNode>();
	/// <summary>
	/// Item and amount pairs handed to the stage-end style callbacks. TryAdventureModeStageEnd,
	/// TryAdventureModeStageClearAutoTicket, the conquest, daily and infinity stage ends and
	/// TryAdventureModeRankRewardAcquire all clear and refill this one list, so a caller must copy
	/// it before starting another such action.
	/// </summary>
	public List<KeyValuePair<B1ItemData, int>> _rewardItems = new List<KeyValuePair<B1ItemData, int>>();
	/// <summary>
	/// Parallel reward box lists for adventure stages: entry i is an item id, its count and its
	/// drop weight. The helper calls fill them per stage, and random draws remove the drawn entry
	/// from all three so the indices stay aligned.
	/// </summary>
	private List<uint> _rewardBoxItemTableIdList = new List<uint>();
	private List<uint> _rewardBoxItemCountList = new List<uint>();
	private List<uint> _rewardBoxDropRatioList = new List<uint>();


	/// <summary>
	/// Draws gachaCount items from gacha table gachaTableId once the time request succeeds. It
	/// checks inventory space unless passInvenMax is set, decides payment by free-ticket item or
	/// table price, rolls each draw with the table's saved random data, puts the items into
	/// inventory, then pays, stamps the gacha time and saves. Success returns the shared
	/// _gachaItems list; every refusal passes null.
	/// </summary>
	public void TryGacha(uint gachaTableId, bool passInvenMax, CallbackTryGacha callback)
	{
		// Everything runs inside this callback; a failed time request reaches only the final else
		// branch, which changes nothing and passes the failure code on.
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long utcTime)
		{
			if (result == B1GameResultCode.Success)
			{
				// Rejects the draw before anything is cleared, so the result of the last draw
				// stays readable after a full-inventory refusal. passInvenMax (a reward's draw)
				// skips the check.
				if (!passInvenMax && MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
				{
					callback(B1GameResultCode.Gacha_ItemInvenMax, null);
					return;
				}
				this._gachaItems.Clear();
				this._gachaItemCounts.Clear();
				MonoSingleton<B1GameClient>.Instance.Gacha.UpdateTime(utcTime);
				B1DataNode gachaTableNode = B1DataNodeHelper.GetGachaTableNode(gachaTableId);
				// When the table names a free item and the player holds at least one of it, the
				// price check below is skipped; that item is spent after the draws in place of the
				// price.
				uint gachaFreeItemTableId = B1DataNodeHelper.GetGachaTableFreeGachaItemTableId(gachaTableNode);
				B1ItemData freeItem = null;
				if (gachaFreeItemTableId > 0u)
				{
					freeItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(gachaFreeItemTableId);
				}
				if (freeItem == null || freeItem.GetStackCount() <= 0)
				{
					// Price type 1 needs enough cash; type 3 passes with no check; any other type
					// is refused as Player_CashShortage. No currency moves until every draw is
					// done.
					int priceType = B1DataNodeHelper.GetGachaTablePriceType(gachaTableNode);
					int price = B1DataNodeHelper.GetGachaTablePrice(gachaTableNode);
					if (priceType == 1)
					{
						if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < price)
						{
							callback(B1GameResultCode.Player_CashShortage, null);
							return;
						}
					}
					else if (priceType != 3)
					{
						callback(B1GameResultCode.Player_CashShortage, null);
						return;
					}
				}
				// Table settings for grade guarantees: a per-call guarantee on the final draw, a
				// try-count section guarantee, the guarantee grade threshold and the two grade
				// ratio lists. A ratio list slot k stands for grade k + 1.
				bool sectionEnable = B1DataNodeHelper.GetGachaTableTryCountGuaranteeEnable(gachaTableNode);
				bool guaranteeGradeEnable = B1DataNodeHelper.GetGachaTableGuaranteeGradeEnable(gachaTableNode);
				int gachaGuaranteeGrade = B1DataNodeHelper.GetGachaTableGuaranteeGrade(gachaTableNode);
				int[] itemGradeRatioList = B1DataNodeHelper.GetGachaTableItemGradeRatioList(gachaTableNode);
				int[] gachaGuaranteeGradeRatioList = B1DataNodeHelper.GetGachaTableGuaranteeGradeRatioList(gachaTableNode);
				// Becomes true once any draw in this call reaches gachaGuaranteeGrade, or when the
				// final-draw guarantee fires, and keeps the final draw from rolling on the
				// guarantee ratios a second time.
				bool alreadyGuaranteeGradeItem = false;
				int gachaCount = B1DataNodeHelper.GetGachaTableGachaCount(gachaTableNode);
				// Fixed items override the random roll for the first entries of the table's
				// lifetime try count; their ids and counts come from two parallel lists read from
				// the table.
				bool fixedItemEnable = B1DataNodeHelper.GetGachaTableFixedItemEnable(gachaTableNode);
				uint[] fixedItemTableIdList = null;
				int[] fixedItemCountList = null;
				if (fixedItemEnable)
				{
					fixedItemTableIdList = B1DataNodeHelper.GetGachaTableFixedItemTableIdList(gachaTableNode);
					fixedItemCountList = B1DataNodeHelper.GetGachaTableFixedItemCountList(gachaTableNode);
				}
				int[] itemTypeRatioList = B1DataNodeHelper.GetGachaTableRewardItemIndexRatioList(gachaTableNode);
				// Every roll of this call, from reward list to grade to candidate and new-item
				// creation, advances this per-table random data, so the outcome depends on the
				// state saved with the player's data.
				B1FixedRandomData fixedRandomData = MonoSingleton<B1GameClient>.Instance.Gacha.GetGachaSectionFixedRandomData(gachaTableId);
				for (int i = 0; i < gachaCount; i++)
				{
					// Read fresh on each draw because it is incremented at the end of every draw.
					// Example: a fixed list of three ids gives them to tries 0, 1 and 2 in order;
					// from try 3 onward the draw goes random.
					int gachaTryCount = MonoSingleton<B1GameClient>.Instance.Gacha.GetGachaTryCount(gachaTableId);
					uint addItemTableId = 0u;
					int addItemCount = 0;
					bool addItemStackEnable = false;
					// A fixed item keeps addItemCount at 0 unless it stacks, in which case the
					// count comes from the fixed count list at the same index.
					if (fixedItemEnable && gachaTryCount < fixedItemTableIdList.Length)
					{
						addItemTableId = fixedItemTableIdList[gachaTryCount];
						addItemStackEnable = B1DataNodeHelper.GetItemStackEnable(addItemTableId);
						if (addItemStackEnable)
						{
							addItemCount = fixedItemCountList[gachaTryCount];
						}
					}
					else
					{
						// Picks which of the table's reward item lists this draw uses, by weight,
						// before the grade is chosen.
						int selectedRewardItemIndex = B1GlobalHelper.SelectIndexByProbability(itemTypeRatioList, fixedRandomData);
						int selectedItemGrade = 1;
						// Final-draw guarantee: when this is the last draw (i + 1 >= gachaCount)
						// and no earlier draw reached the guarantee grade, the grade is rolled on
						// the guarantee ratios. Example: gachaCount 10 with draws 0 to 8 all below
						// it, so draw 9 uses them.
						if (guaranteeGradeEnable && !alreadyGuaranteeGradeItem && i + 1 >= gachaCount)
						{
							int gachaGradeIndex = B1GlobalHelper.SelectIndexByProbability(gachaGuaranteeGradeRatioList, fixedRandomData);
							selectedItemGrade = gachaGradeIndex + 1;
							alreadyGuaranteeGradeItem = true;
						}
						else if (sectionEnable)
						{
							// Section guarantee: the last try of every block of sectionCount
							// lifetime tries rolls on the guarantee ratios. Example: sectionCount
							// 10 and try count 19 give 19 % 10 = 9 and 10 - 9 = 1, so that try is
							// the guaranteed one; tries 10 to 18 use the normal ratios.
							int sectionCount = B1DataNodeHelper.GetGachaTableTryCountGuaranteeCount(gachaTableNode);
							int countSectionIndex = gachaTryCount % sectionCount;
							if (sectionCount - countSectionIndex == 1)
							{
								int gradeIndex = B1GlobalHelper.SelectIndexByProbability(gachaGuaranteeGradeRatioList, fixedRandomData);
								selectedItemGrade = gradeIndex + 1;
								if (selectedItemGrade >= gachaGuaranteeGrade)
								{
									alreadyGuaranteeGradeItem = true;
								}
							}
							else
							{
								int gradeIndex = B1GlobalHelper.SelectIndexByProbability(itemGradeRatioList, fixedRandomData);
								selectedItemGrade = gradeIndex + 1;
								if (selectedItemGrade >= gachaGuaranteeGrade)
								{
									alreadyGuaranteeGradeItem = true;
								}
							}
						}
						else
						{
							// Normal roll on the table's grade ratios; reaching the guarantee
							// grade here also spends the final-draw guarantee for the rest of this
							// call.
							int gradeIndex = B1GlobalHelper.SelectIndexByProbability(itemGradeRatioList, fixedRandomData);
							selectedItemGrade = gradeIndex + 1;
							if (selectedItemGrade >= gachaGuaranteeGrade)
							{
								alreadyGuaranteeGradeItem = true;
							}
						}
						// Created lazily by the first draw that reaches the random branch, then
						// reused by every later draw.
						if (this._selectedRewardItemTableIdList == null)
						{
							this._selectedRewardItemTableIdList = new List<uint>();
						}
						if (this._selectedRewardItemCountList == null)
						{
							this._selectedRewardItemCountList = new List<int>();
						}
						this._selectedRewardItemTableIdList.Clear();
						this._selectedRewardItemCountList.Clear();
						uint[] rewardItemTableIdList = B1DataNodeHelper.GetGachaTableRewardItemTableIdList(gachaTableNode, selectedRewardItemIndex);
						int[] rewardItemCountList = B1DataNodeHelper.GetGachaTableRewardItemCountList(gachaTableNode, selectedRewardItemIndex);
						// Builds the candidate list for the chosen grade: items of grade 0 always
						// qualify, others must match the selected grade and either need no
						// character (id 0) or a character the player owns. Stackable candidates
						// carry the table count, others a count of 1.
						for (int j = 0; j < rewardItemTableIdList.Length; j++)
						{
							uint tableId = rewardItemTableIdList[j];
							B1DataNode itemNode = B1DataNodeHelper.GetItemNode(tableId);
							uint requireCharId = B1DataNodeHelper.GetItemTableEquipCharacterID(itemNode);
							int itemGrade = B1DataNodeHelper.GetItemTableGrade(itemNode);
							if (itemGrade == 0 || (itemGrade == selectedItemGrade && (requireCharId == 0u || MonoSingleton<B1GameClient>.Instance.CharInven.HasCharacter(requireCharId))))
							{
								this._selectedRewardItemTableIdList.Add(tableId);
								// Overwrites the flag for each candidate, so after the loop it
								// holds the last candidate's value, not the chosen item's. The
								// flag is set again for the chosen item further down.
								addItemStackEnable = B1DataNodeHelper.GetItemStackEnable(tableId);
								if (addItemStackEnable)
								{
									this._selectedRewardItemCountList.Add(rewardItemCountList[j]);
								}
								else
								{
									this._selectedRewardItemCountList.Add(1);
								}
							}
						}
						// Picks one candidate index with the same random data; the table id and
						// count are taken from the two scratch lists at that index.
						int randomIndex = fixedRandomData.GetRandom(0, this._selectedRewardItemTableIdList.Count - 1);
						addItemTableId = this._selectedRewardItemTableIdList[randomIndex];
						addItemCount = this._selectedRewardItemCountList[randomIndex];
						addItemStackEnable = B1DataNodeHelper.GetItemStackEnable(addItemTableId);
					}
					// Stackable results merge into an existing inventory stack; otherwise a new
					// item is built from the random data and added. The count is added afterward
					// only when the item stacks, so a non-stackable item is recorded with its
					// count but gains no stack.
					B1ItemData addItem = null;
					if (addItemStackEnable)
					{
						addItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(addItemTableId);
					}
					if (addItem == null)
					{
						addItem = new B1ItemData(addItemTableId, fixedRandomData);
						MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(addItem, true);
					}
					if (addItem.GetStackEnable())
					{
						addItem.IncreaseStackCount(addItemCount);
					}
					// Counted per draw, so the next iteration reads the next fixed-list slot or
					// section position.
					MonoSingleton<B1GameClient>.Instance.Gacha.IncreaseGachaTryCount(gachaTableId);
					this._gachaItems.Add(addItem);
					this._gachaItemCounts.Add(addItemCount);
				}
				// Payment comes after all draws. The free item held before drawing is spent first,
				// one per call whatever gachaCount is, and recorded as a free gacha.
				if (freeItem != null && freeItem.GetStackCount() > 0)
				{
					freeItem.DecreaseStackCount(1, true);
					MonoSingleton<B1AnalyticsManager>.Instance.RecordFreeGacha(gachaTableId);
				}
				else
				{
					// Re-reads the price from the table: type 1 deducts cash; type 3 deducts
					// nothing yet is still recorded as a paid gacha.
					int priceType2 = B1DataNodeHelper.GetGachaTablePriceType(gachaTableNode);
					int num = B1DataNodeHelper.GetGachaTablePrice(gachaTableNode);
					if (priceType2 == 1)
					{
						MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(num);
					}
					else if (priceType2 != 3)
					{
						callback(B1GameResultCode.Player_CashShortage, null);
						return;
					}
					MonoSingleton<B1AnalyticsManager>.Instance.RecordGacha(gachaTableId);
				}
				// Stamps the draw with the server time, flags the gacha and upgrade notices for
				// refresh and saves before returning the items.
				MonoSingleton<B1GameClient>.Instance.Gacha.SetLastGachaTimeUtc(gachaTableId, utcTime);
				MonoSingleton<B1GameClient>.Instance.Gacha.SetNeedUpdateNotice(true);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				callback(result, this._gachaItems);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Completes quest questTableId at the server time. CompleteQuest reports only a bool, so every
	/// refusal it makes comes back as Quest_NotOpenTimeSection; the save happens only on success.
	/// </summary>
	public void TryQuestComplete(uint questTableId, CallbackTryQuestComplete callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long utcTime)
		{
			if (result == B1GameResultCode.Success)
			{
				bool success = this.Quest.CompleteQuest(questTableId, utcTime);
				if (success)
				{
					MonoSingleton<B1GameClient>.Instance.Save();
					callback(B1GameResultCode.Success);
				}
				else
				{
					callback(B1GameResultCode.Quest_NotOpenTimeSection);
				}
			}
			else
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Equips equipItem on character characterTableId without a time request. It checks the item's
	/// character restriction, that it is not already equipped and that it can be equipped, then
	/// either swaps it with the item in the same equip slot or adds it to a free slot, moving items
	/// between inventory and character.
	/// </summary>
	public void TryItemEquip(uint characterTableId, B1ItemData equipItem, CallbackTryItemEquip callback)
	{
		uint requireCharId = B1DataNodeHelper.GetItemEquipCharacterID(equipItem.GetTableId());
		// An item bound to a character (non-zero id) can go only to that character; id 0 means any
		// character may use it.
		if (requireCharId != 0u && requireCharId != characterTableId)
		{
			callback(B1GameResultCode.Item_Equip_UnableCharClass);
			return;
		}
		B1CharacterData character = this.CharInven.GetCharacter(characterTableId);
		if (equipItem.GetEquipped())
		{
			callback(B1GameResultCode.Item_AreadyEquipped);
			return;
		}
		if (!equipItem.GetEquipEnable())
		{
			callback(B1GameResultCode.Item_Equip_NotEequipEnable);
			return;
		}
		uint requireTableId = B1DataNodeHelper.GetItemEquipCharacterID(equipItem.GetTableId());
		if (requireTableId != character.GetTableId() && requireTableId != 0u)
		{
			callback(B1GameResultCode.Item_Equip_UnableCharClass);
			return;
		}
		int findIndex = -1;
		B1ItemData swapItem = null;
		// Looks for an equipped item using the same equip slot index; with several matches the
		// last one wins.
		for (int i = 0; i < character.GetEquippedItems().Count; i++)
		{
			B1ItemData temp = character.GetEquippedItem(i);
			if (equipItem.GetEquipSlotIndex() == temp.GetEquipSlotIndex())
			{
				findIndex = i;
				swapItem = temp;
			}
		}
		// Swap case: the character takes the new item at the found position, and inventory is
		// updated through ChangeItem with both items. Otherwise the item is added to the character
		// and leaves inventory.
		if (swapItem != null)
		{
			B1ItemData prevItem = character.ChangeEquipItem(findIndex, equipItem);
			bool isChange = this.ItemInven.ChangeItem(equipItem, swapItem);
		}
		else
		{
			bool isAddEquip = character.AddEquipItem(equipItem);
			this.ItemInven.RemoveItem(equipItem);
		}
		MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
		MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Moves unequipItem from character characterTableId back into inventory. It refuses when the
	/// item is not equipped or when inventory is full, because the item needs a free inventory
	/// slot; there is no time request.
	/// </summary>
	public void TryItemUnEquip(uint characterTableId, B1ItemData unequipItem, CallbackTryItemUnEquip callback)
	{
		B1CharacterData character = this.CharInven.GetCharacter(characterTableId);
		if (!unequipItem.GetEquipped())
		{
			callback(B1GameResultCode.Item_AreadyUnquipped);
			return;
		}
		if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
		{
			callback(B1GameResultCode.Item_Unequip_InvenMax);
			return;
		}
		bool isRemoved = character.RemoveEquipItem(unequipItem);
		MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(unequipItem, false);
		MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
		MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Sells one unequipped item: it leaves inventory and the player gains its GetSellPriceTotal in
	/// gold, read from the item after removal.
	/// </summary>
	public void TryItemSell(B1ItemData sellItem, CallbackGameResultCode callback)
	{
		if (sellItem.GetEquipped())
		{
			callback(B1GameResultCode.Item_Sell_ImpossibleEquippedItem);
			return;
		}
		MonoSingleton<B1GameClient>.Instance.ItemInven.RemoveItem(sellItem);
		int gold = sellItem.GetSellPriceTotal();
		MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(gold);
		MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
		MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// When the item's sell-by-below flag is set, RemoveItemSellByBelow removes items by the item's
	/// type and grade and returns the gold they are worth, credited in one step; only the item
	/// passed in is checked for being equipped. Without the flag it is an ordinary single sale.
	/// </summary>
	public void TryItemSellByBelow(B1ItemData sellItem, CallbackGameResultCode callback)
	{
		bool sellingByBelow = sellItem.IsSellByBelow();
		if (sellingByBelow)
		{
			if (sellItem.GetEquipped())
			{
				callback(B1GameResultCode.Item_Sell_ImpossibleEquippedItem);
				return;
			}
			int gold = MonoSingleton<B1GameClient>.Instance.ItemInven.RemoveItemSellByBelow(sellItem.GetItemType(), sellItem.GetGrade());
			MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(gold);
			MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
			MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.Success);
		}
		else
		{
			this.TryItemSell(sellItem, callback);
		}
	}

	/// <summary>
	/// Raises one skill by a level once the time request succeeds. Checks run in order: skill
	/// already at table max, required character level for the next level, at least one skill point,
	/// then the price. The price can be gold, cash or a stackable item, told apart by comparing its
	/// item id with the player info table's gold and cash item ids.
	/// </summary>
	public void TryCharacterSkillLevelUp(uint characterTableId, uint skillTableId, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long utcTime)
		{
			if (result == B1GameResultCode.Success)
			{
				B1CharacterData targetChar = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(characterTableId);
				int currLevel = targetChar.GetSkillLevel(skillTableId);
				int nextSkillLevel = currLevel + 1;
				B1DataNode skillNode = B1DataNodeHelper.GetCharacterSkillNode(skillTableId);
				B1DataNode levelNode = B1DataNodeHelper.GetCharacterSkillTableLevelNode(skillNode, nextSkillLevel);
				int charLevel = targetChar.GetLevel();
				int maxLevel = B1DataNodeHelper.GetCharacterSkillTableMaxLevel(skillNode);
				bool alreadySkillMaxLevel = currLevel >= maxLevel;
				if (alreadySkillMaxLevel)
				{
					callback(B1GameResultCode.Char_Skill_LevelMax);
					return;
				}
				int reqCharLevel = B1DataNodeHelper.GetCharacterSkillRequireCharLevel(levelNode);
				if (targetChar.GetLevel() < reqCharLevel)
				{
					callback(B1GameResultCode.Char_Skill_RequireCharLevel);
					return;
				}
				// Skill points are brought up to the server time before the count is read, so
				// points recharged since the last update count toward this check.
				MonoSingleton<B1GameClient>.Instance.Player.UpdateSkillPoint(utcTime);
				if (MonoSingleton<B1GameClient>.Instance.Player.GetSkillPoint() <= 0)
				{
					callback(B1GameResultCode.Player_SkillPointShortage);
					return;
				}
				bool isPaymentPassed = false;
				int priceCount = B1DataNodeHelper.GetCharacterSkillTableLevelUpPriceItemCount(levelNode);
				uint priceTid = B1DataNodeHelper.GetCharacterSkillTableLevelUpPriceItemTableId(levelNode);
				B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
				uint goldItemTid = B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoNode);
				uint cashItemTid = B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoNode);
				// Gold and cash prices are checked by balance before deduction; any other price
				// item must be a stack in inventory with enough count, else
				// Player_ArcStoneShortage is returned.
				if (priceTid == goldItemTid)
				{
					if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < priceCount)
					{
						callback(B1GameResultCode.Player_GoldShortage);
						return;
					}
					isPaymentPassed = MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(priceCount);
					MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("SkillLevelUp", priceCount);
				}
				else if (priceTid == cashItemTid)
				{
					if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < priceCount)
					{
						callback(B1GameResultCode.Player_CashShortage);
						return;
					}
					isPaymentPassed = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(priceCount);
					MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("SkillLevelUp", priceCount);
				}
				else
				{
					B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(priceTid);
					if (itemData == null || itemData.GetStackCount() < priceCount)
					{
						callback(B1GameResultCode.Player_ArcStoneShortage);
						return;
					}
					itemData.DecreaseStackCount(priceCount, true);
					MonoSingleton<B1AnalyticsManager>.Instance.RecordArcstoneUse("SkillLevelUp", priceCount);
				}
				// The level is written only after payment succeeds; then one skill point is spent
				// at the same server time.
				targetChar.SetSkillLevel(skillTableId, nextSkillLevel);
				isPaymentPassed = MonoSingleton<B1GameClient>.Instance.Player.UseSkillPoint(1, utcTime);
				// Quest reset state is brought to the server time before the SkillLevelUp quest
				// progresses by one.
				bool isQuestResettedByTime = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(utcTime);
				uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("SkillLevelUp");
				bool isQuestCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 1, 0, -1, -1, -1);
				MonoSingleton<B1GameClient>.Instance.Save();
				callback(B1GameResultCode.Success);
			}
			else
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Refills skill points, free when buyAds is true and for the player info table's cash price
	/// otherwise. Both paths call IncreaseSkillPoint with GetSkillPointMax(); there is no time
	/// request.
	/// </summary>
	public void TrySkillPointBuy(bool buyAds, CallbackGameResultCode callback)
	{
		int skillPointPriceCash = B1DataNodeHelper.GetPlayerInfoTableSkillPointPriceCash(B1DataNodeHelper.GetPlayerInfoTable());
		if (!buyAds && MonoSingleton<B1GameClient>.Instance.Player.GetCash() < skillPointPriceCash)
		{
			callback(B1GameResultCode.Player_CashShortage);
		}
		else
		{
			if (!buyAds)
			{
				bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(skillPointPriceCash);
			}
			MonoSingleton<B1GameClient>.Instance.Player.IncreaseSkillPoint(MonoSingleton<B1GameClient>.Instance.Player.GetSkillPointMax());
			MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(true, false);
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.Success);
		}
	}

	/// <summary>
	/// Buys one inventory extend level for cash. Price and max level are read for the current
	/// extend level, and cash is checked first, so a player already at max with too little cash
	/// gets Player_CashShortage rather than Item_InvenExtendLevelMax.
	/// </summary>
	public void TryItemInvenExtend(CallbackGameResultCode callback)
	{
		int extendPrice = B1DataNodeHelper.GetItemInvenExtendTableExtendPrice(MonoSingleton<B1GameClient>.Instance.ItemInven.GetExtendLevel());
		if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < extendPrice)
		{
			callback(B1GameResultCode.Player_CashShortage);
			return;
		}
		int maxLevel = B1DataNodeHelper.GetItemInvenExtendTableExtendLevelMax(MonoSingleton<B1GameClient>.Instance.ItemInven.GetExtendLevel());
		if (MonoSingleton<B1GameClient>.Instance.ItemInven.GetExtendLevel() >= maxLevel)
		{
			callback(B1GameResultCode.Item_InvenExtendLevelMax);
			return;
		}
		bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(extendPrice);
		MonoSingleton<B1GameClient>.Instance.ItemInven.ExtendLevelUp();
		MonoSingleton<B1GameClient>.Instance.Save();
		MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("InvenExtend", extendPrice);
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Starts an adventure stage at the server time. The daily reset runs first so today's play
	/// count is compared with the table maximum; then the stage's shield cost is spent through
	/// UseShield, whose false result refuses the start. The play is marked started only after the
	/// save.
	/// </summary>
	public void TryAdventureModeStageStart(int areaIndex, int stageDifficultyIndex, int stageIndex, bool autoSkillBuff, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				MonoSingleton<B1GameClient>.Instance.AdventureMode.UpdateDailyReset(timeNowUtc);
				B1DataNode stageNode = B1DataNodeHelper.GetAdventureModeStageNode(areaIndex, stageDifficultyIndex, stageIndex);
				int maxCount = B1DataNodeHelper.GetAdventureModePlayCountMax(areaIndex, stageDifficultyIndex, stageIndex);
				int playCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount(areaIndex, stageDifficultyIndex, stageIndex);
				if (playCount >= maxCount)
				{
					callback(B1GameResultCode.AdventureMode_PlayCountMax);
					return;
				}
				long usePrice = B1DataNodeHelper.GetAdventureModeShield((uint)areaIndex, (uint)stageDifficultyIndex, (uint)stageIndex);
				bool isSuccess = MonoSingleton<B1GameClient>.Instance.Player.UseShield((int)usePrice, timeNowUtc);
				if (!isSuccess)
				{
					callback(B1GameResultCode.Player_ShieldShortage);
					return;
				}
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1GameClient>.Instance.AdventureMode.SetPlayStarted();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdventureModeStageTry(areaIndex, stageDifficultyIndex, stageIndex);
			}
			// Reached on success and on a failed time request alike; refusals return earlier, so
			// this passes either Success or the time error.
			callback(result);
		});
	}

	/// <summary>
	/// Settles an adventure stage from values the battle reports. Gold, character exp and box count
	/// are clamped to table limits; a clear draws reward boxes, counts a play, records rank style
	/// and a one-time mission reward; team and player gain exp; quests progress; conquest data is
	/// rebuilt on a clear; gold is credited for any finished run. Returns the shared _rewardItems.
	/// </summary>
	public void TryAdventureModeStageEnd(int stageAreaIndex, int stageDifficultyIndex, int stageIndex, bool stageClear, int stageClearProgress, int gold, int charExp, int rewardBoxCount, int combo, int teamHPPercent, int rankStyle, bool missionClear, int skillUseCount, bool stageGiveUp, int playTimeSec, bool autoBattleEnabled, bool goldBuffEnabled, int acquiredDropGoldCount, CallbackTryAdventureModeStageEnd callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				this._rewardItems.Clear();
				// The auto-battle option is written and saved only when the reported value differs
				// from the stored one.
				if (MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled() != autoBattleEnabled)
				{
					MonoSingleton<B1OptionManager>.Instance.SetAutoBattleEnabled(autoBattleEnabled);
					MonoSingleton<B1OptionManager>.Instance.SaveOption();
				}
				B1DataNode stageNode = B1DataNodeHelper.GetAdventureModeStageNode(stageAreaIndex, stageDifficultyIndex, stageIndex);
				// An unknown stage returns Success with the cleared, empty list, before the play
				// is marked ended.
				if (stageNode == null)
				{
					callback(B1GameResultCode.Success, this._rewardItems);
					return;
				}
				MonoSingleton<B1GameClient>.Instance.AdventureMode.SetPlayEnded();
				// A given-up run ends the play and returns null without rewards, quest progress or
				// a save.
				if (stageGiveUp)
				{
					callback(B1GameResultCode.Success, null);
					return;
				}
				// Client values are bounded by table totals: exp to 0..total exp and gold to
				// 0..twice the total gold. Example: total gold 1000 and a reported 2500 give 2000.
				// The gold buff's acquiredDropGoldCount is added after the clamp, so 2000 plus 400
				// gives 2400.
				int charExpMax = B1DataNodeHelper.GetAdventureModeStageTotalExp(stageAreaIndex, stageDifficultyIndex, stageIndex);
				charExp = Mathf.Clamp(charExp, 0, charExpMax);
				int goldMax = B1DataNodeHelper.GetAdventureModeStageTotalGold(stageAreaIndex, stageDifficultyIndex, stageIndex);
				gold = Mathf.Clamp(gold, 0, goldMax * 2);
				if (goldBuffEnabled)
				{
					gold += acquiredDropGoldCount;
				}
				// Box count is clamped to the stage's drop maximum; on a clear it is cut again to
				// the shortest reward list.
				int rewardBoxCountMax = B1DataNodeHelper.GetAdventureModeNormalBoxItemDropMaxCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
				rewardBoxCount = Mathf.Clamp(rewardBoxCount, 0, rewardBoxCountMax);
				if (stageClear)
				{
					// The three helpers fill the shared reward box lists for this stage. A length
					// mismatch is logged, and rewardBoxMinCount becomes the shortest length so
					// indexing stays in range. Example: 5 ids, 5 counts and 4 ratios give 4.
					B1DataNodeHelper.GetAdventureModeRewardBoxItemIdList(stageAreaIndex, stageDifficultyIndex, stageIndex, this._rewardBoxItemTableIdList);
					B1DataNodeHelper.GetAdventureModeRewardBoxItemCountList(stageAreaIndex, stageDifficultyIndex, stageIndex, this._rewardBoxItemCountList);
					B1DataNodeHelper.GetAdventureModeRewardBoxDropRatio(stageAreaIndex, stageDifficultyIndex, stageIndex, this._rewardBoxDropRatioList);
					bool isSameCount = this._rewardBoxItemTableIdList.Count == this._rewardBoxItemCountList.Count && this._rewardBoxItemTableIdList.Count == this._rewardBoxDropRatioList.Count;
					if (!isSameCount)
					{
						string errorMsg = B1StringHelper.StrBuilder.Append(this._rewardBoxItemTableIdList.Count).Append("  ").Append(this._rewardBoxItemCountList.Count).Append("  ").Append(this._rewardBoxDropRatioList.Count).ToString();
						B1DebugHelper.LogError(errorMsg);
					}
					int rewardBoxMinCount = this._rewardBoxDropRatioList.Count;
					if (!isSameCount)
					{
						if (rewardBoxMinCount > this._rewardBoxItemTableIdList.Count)
						{
							rewardBoxMinCount = this._rewardBoxItemTableIdList.Count;
						}
						if (rewardBoxMinCount > this._rewardBoxItemCountList.Count)
						{
							rewardBoxMinCount = this._rewardBoxItemCountList.Count;
						}
						if (rewardBoxMinCount > this._rewardBoxDropRatioList.Count)
						{
							rewardBoxMinCount = this._rewardBoxDropRatioList.Count;
						}
					}
					int dropRewardBoxMax = B1DataNodeHelper.GetAdventureModeNormalBoxItemDropMaxCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
					rewardBoxCount = Mathf.Min(rewardBoxCount, dropRewardBoxMax);
					rewardBoxCount = Mathf.Min(rewardBoxCount, rewardBoxMinCount);
					// When the boxes earned equal the number of entries, every entry is granted in
					// list order with no random draw; otherwise each box is a weighted draw
					// without replacement.
					bool alreadyOpenedAllBox = rewardBoxCount == rewardBoxMinCount;
					int playCountMax = B1DataNodeHelper.GetAdventureModePlayCountMax(stageAreaIndex, stageDifficultyIndex, stageIndex);
					int clearCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
					// clearCount is the play count before this clear adds one. Example: max 3 and
					// count 2 make 3 >= 3, so this is the last allowed clear and the first box
					// becomes the table's last-clear fixed drop.
					bool lastClear = clearCount + 1 >= playCountMax;
					for (int i = 0; i < rewardBoxCount; i++)
					{
						uint addItemTableId = 0u;
						int addItemCount = 0;
						if (i == 0 && lastClear)
						{
							addItemTableId = B1DataNodeHelper.GetAdventureModeTableLastClearFixedDropItemTableId(stageNode);
							addItemCount = B1DataNodeHelper.GetAdventureModeTableLastClearFixedDropItemCount(stageNode);
						}
						// The fixed drop is used only when both its id and its count are non-zero;
						// otherwise the box falls back to the lists.
						if (addItemTableId == 0u || addItemCount == 0)
						{
							if (alreadyOpenedAllBox)
							{
								addItemTableId = this._rewardBoxItemTableIdList[i];
								addItemCount = (int)this._rewardBoxItemCountList[i];
							}
							else
							{
								// Removing the drawn entry from all three lists keeps them aligned
								// and takes its weight out of later draws. Example: weights [50,
								// 30, 20] with index 1 drawn leave [50, 20] for the next box.
								int randomIndex = B1GlobalHelper.SelectIndexByProbability(this._rewardBoxDropRatioList, MonoSingleton<B1GameClient>.Instance.AdventureMode.GetFixedRandomData());
								addItemTableId = this._rewardBoxItemTableIdList[randomIndex];
								addItemCount = (int)this._rewardBoxItemCountList[randomIndex];
								this._rewardBoxDropRatioList.RemoveAt(randomIndex);
								this._rewardBoxItemTableIdList.RemoveAt(randomIndex);
								this._rewardBoxItemCountList.RemoveAt(randomIndex);
							}
						}
						// An existing inventory stack with this id is reused; otherwise a new item
						// is built from the adventure random data and added, and the box count is
						// added only when it stacks.
						B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(addItemTableId);
						if (itemData == null)
						{
							itemData = new B1ItemData(addItemTableId, MonoSingleton<B1GameClient>.Instance.AdventureMode.GetFixedRandomData());
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
						}
						if (itemData.GetStackEnable())
						{
							itemData.IncreaseStackCount(addItemCount);
						}
						this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(itemData, addItemCount));
					}
				}
				// Clamped to 0..100, so 130 becomes 100 and -5 becomes 0.
				if (stageClearProgress < 0)
				{
					stageClearProgress = 0;
				}
				if (stageClearProgress > 100)
				{
					stageClearProgress = 100;
				}
				if (stageClear)
				{
					// Only a cleared run reaches this increment of the stage's stored playCount;
					// failed runs leave it as it was.
					B1AdventureModeData.AdvStageData advStageData = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetOrCreateStageData(stageAreaIndex, stageDifficultyIndex, stageIndex);
					advStageData.playCount++;
					int rankCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
					// Rank style is written only while the stage's rank count is below 3;
					// TryAdventureModeStageClearAutoTicket requires that same count of 3.
					if (rankCount < 3)
					{
						MonoSingleton<B1GameClient>.Instance.AdventureMode.SetRankStyle(stageAreaIndex, stageDifficultyIndex, stageIndex, rankStyle);
					}
					// The mission reward is paid once per stage: type 1 adds gold, type 2 adds
					// cash, and the missionClear flag is set only when one of those is paid, so a
					// zero count or another type leaves it unset.
					if (missionClear && !advStageData.missionClear)
					{
						int rewardType = B1DataNodeHelper.GetIntAttribute(stageNode, "MissionRewardType");
						int rewardCount = B1DataNodeHelper.GetIntAttribute(stageNode, "MissionRewardCount");
						if (rewardCount > 0)
						{
							if (rewardType == 1)
							{
								MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(rewardCount);
								advStageData.missionClear = true;
							}
							else if (rewardType == 2)
							{
								MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(rewardCount);
								advStageData.missionClear = true;
							}
						}
					}
					int temp = Mathf.Max(advStageData.progress, stageClearProgress);
				}
				bool atLeastLevelChanged = false;
				bool isQuestForLevelUp = false;
				bool questCompleted = false;
				// Every character in the player's team, cleared or not, gets the full clamped
				// charExp; empty slots return null and are skipped. A level change progresses the
				// CharLevelUp quest with the new level and the character id and is sent to
				// analytics with the old level.
				if (charExp > 0)
				{
					for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.Player.GetTeamCharacterTableIdCount(); i++)
					{
						B1CharacterData teamChar = MonoSingleton<B1GameClient>.Instance.Player.GetTeamCharacter(i);
						if (teamChar != null)
						{
							int beforeLevel = teamChar.GetLevel();
							bool isLevelChanged = teamChar.LevelUp(charExp);
							if ( isLevelChanged )
							{
								uint questTargetId2 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("CharLevelUp");
								questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId2, 0, teamChar.GetLevel(), (int)teamChar.GetTableId(), -1, -1);
								if (questCompleted)
								{
									atLeastLevelChanged = true;
								}
							}
							if (isLevelChanged)
							{
								MonoSingleton<B1AnalyticsManager>.Instance.RecordCharacterLevel(teamChar.GetTableId(), beforeLevel, teamChar.GetLevel());
							}
						}
					}
				}
				bool atLeastPlayerLevelChanged = false;
				if (stageClear)
				{
					// Player exp comes from the table, not from the battle, and only on a clear; a
					// level change progresses the PlayerLevelUp quest with the new player level.
					int playerExp = (int)B1DataNodeHelper.GetAdventureModePlayerExp((uint)stageAreaIndex, (uint)stageDifficultyIndex, (uint)stageIndex);
					atLeastPlayerLevelChanged = MonoSingleton<B1GameClient>.Instance.Player.LevelUp(playerExp);
					if (atLeastPlayerLevelChanged)
					{
						uint questTargetId3 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
						bool isQuestCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId3, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
					}
				}
				if (stageClear)
				{
					if (stageDifficultyIndex >= 0 || stageDifficultyIndex < 3)
					{
						// AdvModeClear progresses by one; AdvModeFirstClear is passed value 1 with
						// the difficulty, area and stage indices.
						uint questTargetId4 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("AdvModeClear");
						questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId4, 1, 0, -1, -1, -1);
						atLeastLevelChanged = (atLeastLevelChanged || questCompleted);
						uint questTargetId5 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("AdvModeFirstClear");
						questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId5, 0, 1, stageDifficultyIndex, stageAreaIndex, stageIndex);
						atLeastLevelChanged = (atLeastLevelChanged || questCompleted);
					}
				}
				// The drop box quest counts the clamped box count whenever it is above zero,
				// cleared or not.
				if (rewardBoxCount > 0)
				{
					uint questTargetId6 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("AdvModeDropBoxAcquire");
					questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId6, rewardBoxCount, 0, -1, -1, -1);
					atLeastLevelChanged = (atLeastLevelChanged || questCompleted);
				}
				if (stageClear)
				{
					// A clear is passed to conquest mode's RebuildCheckByAdvStageClear, and the
					// conquest main reward drop table is rebuilt with true.
					MonoSingleton<B1GameClient>.Instance.ConquestMode.RebuildCheckByAdvStageClear(stageAreaIndex, stageDifficultyIndex, stageIndex);
					MonoSingleton<B1GameClient>.Instance.ConquestMode.BuildMainRewardDropTable(true);
				}
				atLeastLevelChanged = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				// Gold is credited for cleared and failed runs alike, after quest progress and
				// before the daily reset and save.
				MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(gold);
				MonoSingleton<B1GameClient>.Instance.AdventureMode.UpdateDailyReset(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdvModeStageResult(stageAreaIndex, stageDifficultyIndex, stageIndex, stageClear, stageGiveUp);
				// report the stage clear achievement
				if(stageClear == true)
				{
					// Achievements use the start indices stored on B1SceneDataBridge rather than
					// this method's parameters; Android reports through the Google Play manager
					// and iPhone through the Game Center manager.
					if(Application.platform == RuntimePlatform.Android)
					{
						MonoSingleton<B1GooglePlayGameManager>.Instance.UpdateAchievementStageClear((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);
					}
					else if(Application.platform == RuntimePlatform.IPhonePlayer)
					{
						MonoSingleton<B1GameCenterManager>.Instance.UpdateAchievementStageClear((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);
					}
				}
				callback(B1GameResultCode.Success, this._rewardItems);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Clears an adventure stage with tickets instead of playing. Every check comes before any
	/// change: known stage, rank count of 3, enough ticket items, play count below max, enough
	/// shield and room in inventory. Then it grants the table's fixed item, draws every reward box,
	/// gives player exp, table gold and quest progress, and only then spends shield and tickets,
	/// counts the play and saves.
	/// </summary>
	public void TryAdventureModeStageClearAutoTicket(int stageAreaIndex, int stageDifficultyIndex, int stageIndex, CallbackTryAdventureModeStageEnd callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				this._rewardItems.Clear();
				B1DataNode stageNode = B1DataNodeHelper.GetAdventureModeStageNode(stageAreaIndex, stageDifficultyIndex, stageIndex);
				if (stageNode == null)
				{
					// An unknown stage returns Success with a null list.
					callback(B1GameResultCode.Success, null);
					return;
				}
				int rankCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
				if (rankCount < 3)
				{
					callback(B1GameResultCode.AdventureMode_AutoClearRankCountShortage, null);
					return;
				}
				int requireTicketCountPerClear = B1DataNodeHelper.GetAdventureModeAutoClearTicketCount(stageNode);
				uint ticketItemTableId = B1DataNodeHelper.GetAdventureModeTableAutoClearTicketItemTableId(stageNode);
				B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(ticketItemTableId);
				if (itemData == null || itemData.GetStackCount() < requireTicketCountPerClear)
				{
					callback(B1GameResultCode.AdventureMode_AutoClearTicketCountShortage, null);
					return;
				}
				int playCountMax = B1DataNodeHelper.GetAdventureModePlayCountMax(stageAreaIndex, stageDifficultyIndex, stageIndex);
				int clearCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
				if (clearCount >= playCountMax)
				{
					callback(B1GameResultCode.AdventureMode_PlayCountMax, null);
					return;
				}
				// Shield is compared here by value and spent only after the rewards are granted.
				int shield = MonoSingleton<B1GameClient>.Instance.Player.GetShield();
				int requireUsePrice = B1DataNodeHelper.GetAdventureModeTableShield(stageNode);
				if (shield < requireUsePrice)
				{
					callback(B1GameResultCode.Player_ShieldShortage, null);
					return;
				}
				if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
				{
					callback(B1GameResultCode.AdventureMode_ItemInvenMax, null);
					return;
				}
				// The auto-clear fixed reward is always one unit; a stack is reused when the item
				// stacks, else a new item is added to inventory.
				uint fixedRewardItemTableId = B1DataNodeHelper.GetAdventureModeTableAutoClearFixedRewardItemTableId(stageNode);
				int fixedRewardItemCount = 1;
				bool isStackableItem = B1DataNodeHelper.GetItemStackEnable(fixedRewardItemTableId);
				B1ItemData resultItem = null;
				if (isStackableItem)
				{
					resultItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(fixedRewardItemTableId);
				}
				if (resultItem == null)
				{
					resultItem = new B1ItemData(fixedRewardItemTableId, MonoSingleton<B1GameClient>.Instance.AdventureMode.GetFixedRandomData());
					MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(resultItem, true);
				}
				if (resultItem != null && resultItem.GetStackEnable())
				{
					resultItem.IncreaseStackCount(fixedRewardItemCount);
				}
				if (resultItem != null)
				{
					this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(resultItem, fixedRewardItemCount));
				}
				// Auto clear grants the full drop maximum, limited to the shortest reward list
				// just as in a manual clear.
				int rewardBoxCount = B1DataNodeHelper.GetAdventureModeNormalBoxItemDropMaxCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
				B1DataNodeHelper.GetAdventureModeRewardBoxItemIdList(stageAreaIndex, stageDifficultyIndex, stageIndex, this._rewardBoxItemTableIdList);
				B1DataNodeHelper.GetAdventureModeRewardBoxItemCountList(stageAreaIndex, stageDifficultyIndex, stageIndex, this._rewardBoxItemCountList);
				B1DataNodeHelper.GetAdventureModeRewardBoxDropRatio(stageAreaIndex, stageDifficultyIndex, stageIndex, this._rewardBoxDropRatioList);
				bool isSameCount = this._rewardBoxItemTableIdList.Count == this._rewardBoxItemCountList.Count;
				isSameCount = (isSameCount && this._rewardBoxItemTableIdList.Count == this._rewardBoxDropRatioList.Count);
				int rewardBoxMinCount = this._rewardBoxDropRatioList.Count;
				if (!isSameCount)
				{
					if (rewardBoxMinCount > this._rewardBoxItemTableIdList.Count)
					{
						rewardBoxMinCount = this._rewardBoxItemTableIdList.Count;
					}
					if (rewardBoxMinCount > this._rewardBoxItemCountList.Count)
					{
						rewardBoxMinCount = this._rewardBoxItemCountList.Count;
					}
					if (rewardBoxMinCount > this._rewardBoxDropRatioList.Count)
					{
						rewardBoxMinCount = this._rewardBoxDropRatioList.Count;
					}
				}
				int dropRewardBoxMax = B1DataNodeHelper.GetAdventureModeNormalBoxItemDropMaxCount(stageAreaIndex, stageDifficultyIndex, stageIndex);
				rewardBoxCount = Mathf.Min(rewardBoxCount, dropRewardBoxMax);
				rewardBoxCount = Mathf.Min(rewardBoxCount, rewardBoxMinCount);
				// Same last-clear rule as a manual clear: if this clear reaches the play count
				// maximum, the first box is the fixed drop when the table sets one.
				bool lastClear = clearCount + 1 >= playCountMax;
				for (int i = 0; i < rewardBoxCount; i++)
				{
					uint addItemTableId = 0u;
					int addItemCount = 0;
					if (i == 0 && lastClear)
					{
						addItemTableId = B1DataNodeHelper.GetAdventureModeTableLastClearFixedDropItemTableId(stageNode);
						addItemCount = B1DataNodeHelper.GetAdventureModeTableLastClearFixedDropItemCount(stageNode);
					}
					if (addItemTableId == 0u || addItemCount == 0)
					{
						// Every remaining box is a weighted draw without replacement; unlike a
						// manual clear there is no in-order path when the boxes equal the entries.
						int randomIndex = B1GlobalHelper.SelectIndexByProbability(this._rewardBoxDropRatioList, MonoSingleton<B1GameClient>.Instance.AdventureMode.GetFixedRandomData());
						addItemTableId = this._rewardBoxItemTableIdList[randomIndex];
						addItemCount = (int)this._rewardBoxItemCountList[randomIndex];
						this._rewardBoxDropRatioList.RemoveAt(randomIndex);
						this._rewardBoxItemTableIdList.RemoveAt(randomIndex);
						this._rewardBoxItemCountList.RemoveAt(randomIndex);
					}
					bool addItemStackEnable = B1DataNodeHelper.GetItemStackEnable(addItemTableId);
					B1ItemData addItem = null;
					if (addItemStackEnable)
					{
						addItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(addItemTableId);
					}
					if (addItem == null)
					{
						addItem = new B1ItemData(addItemTableId, MonoSingleton<B1GameClient>.Instance.AdventureMode.GetFixedRandomData());
						MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(addItem, true);
					}
					if (addItem != null && addItem.GetStackEnable())
					{
						addItem.IncreaseStackCount(addItemCount);
					}
					if (addItem != null)
					{
						this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(addItem, addItemCount));
					}
				}
				bool playerLevelChanged = false;
				// Player exp and gold come from the stage table; team characters gain no exp on an
				// auto clear.
				int playerExp = (int)B1DataNodeHelper.GetAdventureModePlayerExp((uint)stageAreaIndex, (uint)stageDifficultyIndex, (uint)stageIndex);
				playerLevelChanged = MonoSingleton<B1GameClient>.Instance.Player.LevelUp(playerExp);
				if (playerLevelChanged)
				{
					uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
					bool questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
				}
				if (stageDifficultyIndex >= 0 || stageDifficultyIndex < 3)
				{
					uint questTargetId2 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("AdvModeClear");
					bool questCompleted2 = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId2, 1, 0, -1, -1, -1);
				}
				// Gold is the table's total gold for the stage, with no doubling and no buff.
				int rewardGold = B1DataNodeHelper.GetAdventureModeStageTotalGold(stageNode);
				MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(rewardGold);
				// Costs are spent after all grants: shield at the server time, then tickets from
				// the stack found during the checks.
				MonoSingleton<B1GameClient>.Instance.Player.UseShield(requireUsePrice, timeNowUtc);
				itemData.DecreaseStackCount(requireTicketCountPerClear, true);
				B1AdventureModeData.AdvStageData advStageData = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetOrCreateStageData(stageAreaIndex, stageDifficultyIndex, stageIndex);
				// Counts toward the same stored playCount that a manual clear raises.
				advStageData.playCount++;
				MonoSingleton<B1GameClient>.Instance.AdventureMode.UpdateDailyReset(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				callback(B1GameResultCode.Success, this._rewardItems);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Revives a conquest character by clearing its damaged HP, free when byAds is true and for
	/// cash otherwise. It uses UnbiasedTime instead of a server request. An unknown character, or
	/// one with no damage, returns Success with no charge.
	/// </summary>
	public void TryConquestModeCharacterRevival(uint charTableId, bool byAds, CallbackGameResultCode callback)
	{
		long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		B1CharacterData teamChar = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charTableId);
		if (teamChar == null)
		{
			callback(B1GameResultCode.Success);
			return;
		}
		// If a conquest reset is due, it is applied and saved and the call returns
		// ConquestMode_NeedDailyReset, so the caller must try again afterwards.
		if (MonoSingleton<B1GameClient>.Instance.ConquestMode.UpdateResetTime(timeNowUtc))
		{
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.ConquestMode_NeedDailyReset);
			return;
		}
		int teamCharDamagedHP = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(charTableId);
		if (teamCharDamagedHP == 0)
		{
			callback(B1GameResultCode.Success);
			return;
		}
		if (byAds)
		{
			MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("ConqRevival", 1);
		}
		else
		{
			// The revival price is read from conquest stage 0 whatever stage the character fought
			// in.
			int useCashCount = B1DataNodeHelper.GetConquestModeTableRevivalCashCount(B1DataNodeHelper.GetConquestModeTableStageNode(0));
			if (useCashCount > MonoSingleton<B1GameClient>.Instance.Player.GetCash())
			{
				callback(B1GameResultCode.Player_CashShortage);
				return;
			}
			bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(useCashCount);
			MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("ConqModeRevival", useCashCount);
		}
		// Damaged HP 0 is the full-health state.
		int resultHP = 0;
		MonoSingleton<B1GameClient>.Instance.ConquestMode.SetCharacterDamagedHP(charTableId, resultHP, timeNowUtc);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Buys one conquest HP potion, free when buyAds is true and for cash otherwise, after applying
	/// a due conquest reset, which is reported as ConquestMode_NeedDailyReset instead of a
	/// purchase.
	/// </summary>
	public void TryConquestModeHPPotionBuy(bool buyAds, CallbackGameResultCode callback)
	{
		long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		bool needUpdateDailyReset = MonoSingleton<B1GameClient>.Instance.ConquestMode.NeedUpdateDailyReset(timeNowUtc);
		if (needUpdateDailyReset)
		{
			MonoSingleton<B1GameClient>.Instance.ConquestMode.UpdateResetTime(timeNowUtc);
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.ConquestMode_NeedDailyReset);
			return;
		}
		if (buyAds)
		{
			MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("ConqHPPotionBuy", 1);
		}
		else
		{
			int useCashCount = B1DataNodeHelper.GetConquestModeTableHPPotionCashCount(B1DataNodeHelper.GetConquestModeTableStageNode(0));
			if (useCashCount > MonoSingleton<B1GameClient>.Instance.Player.GetCash())
			{
				callback(B1GameResultCode.Player_CashShortage);
				return;
			}
			bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(useCashCount);
			MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("ConqModeHPPotion", useCashCount);
		}
		MonoSingleton<B1GameClient>.Instance.ConquestMode.IncreaseHPPotion(1);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Spends one conquest HP potion on a character, with the same unknown-character, reset and
	/// no-damage early returns as revival.
	/// </summary>
	public void TryConquestModeHPPotionUse(uint charTableId, CallbackGameResultCode callback)
	{
		long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		B1CharacterData teamChar = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charTableId);
		if (teamChar == null)
		{
			callback(B1GameResultCode.Success);
			return;
		}
		if (MonoSingleton<B1GameClient>.Instance.ConquestMode.UpdateResetTime(timeNowUtc))
		{
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.ConquestMode_NeedDailyReset);
			return;
		}
		int teamCharDamagedHP = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(charTableId);
		if (teamCharDamagedHP == 0)
		{
			callback(B1GameResultCode.Success);
			return;
		}
		int potionCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetHPPotionCount();
		if (potionCount <= 0)
		{
			callback(B1GameResultCode.ConquestMode_HPPotionShortage);
			return;
		}
		// Healing is a percentage of full HP, with the potion item's ItemPower1 as that percent.
		// Example: TotalHP 1234.7 floors to 1234; 30% of it is 370.2, ceiled to 371; damaged HP
		// 500 becomes 129, and 200 becomes 0 through the Max with 0.
		B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(0);
		uint itemTableId = B1DataNodeHelper.GetConquestModeTableHPPotionItemTableId(stageNode);
		B1DataNode itemNode = B1DataNodeHelper.GetItemNode(itemTableId);
		int recoveryHPPercent = B1DataNodeHelper.GetItemTableItemPower1(itemNode);
		teamChar.UpdateStatus();
		int maxHP = Mathf.FloorToInt(teamChar.TotalHP);
		int recoveryHP = Mathf.CeilToInt(maxHP * recoveryHPPercent * 0.01f);
		int resultHP = Mathf.Max(0, teamCharDamagedHP - recoveryHP);
		MonoSingleton<B1GameClient>.Instance.ConquestMode.SetCharacterDamagedHP(charTableId, resultHP, timeNowUtc);
		MonoSingleton<B1GameClient>.Instance.ConquestMode.DecreaseHPPotion(1);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Starts a conquest stage at the server time: a due reset is applied and reported, then the
	/// stage needs a play ticket and its shield cost must be spent successfully before the save.
	/// </summary>
	public void TryConquestModeStageStart(int conquestModeStageIndex, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				bool needUpdateDailyReset = MonoSingleton<B1GameClient>.Instance.ConquestMode.NeedUpdateDailyReset(timeNowUtc);
				if (needUpdateDailyReset)
				{
					MonoSingleton<B1GameClient>.Instance.ConquestMode.UpdateResetTime(timeNowUtc);
					MonoSingleton<B1GameClient>.Instance.Save();
					callback(B1GameResultCode.ConquestMode_NeedDailyReset);
					return;
				}
				B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(conquestModeStageIndex);
				int playTicket = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStagePlayTicketCount(conquestModeStageIndex);
				if (playTicket <= 0)
				{
					callback(B1GameResultCode.ConquestMode_PlayTicketShortage);
					return;
				}
				int requireShield = B1DataNodeHelper.GetConquestModeTableShieldCount(stageNode);
				bool isSuccess = MonoSingleton<B1GameClient>.Instance.Player.UseShield(requireShield, timeNowUtc);
				if (!isSuccess)
				{
					callback(B1GameResultCode.Player_ShieldShortage);
					return;
				}
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordConquestModeStageTry(conquestModeStageIndex);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Settles a conquest stage. Damaged HP of the three fighters is stored, boss HP is saved,
	/// resting characters heal, and client gold and exp are clamped. A clear grants one main reward
	/// item plus gold boxes, team and player exp, a ticket use and a rebuilt stage; a failed run
	/// gets its shield cost back. Returns the shared _rewardItems.
	/// </summary>
	public void TryConquestModeStageEnd(int conquestModeStageIndex, bool stageClear, int stageClearProgress, uint leaderCharTableId, int leaderDamagedHP, uint secondCharTableId, int secondaryDamagedHP, uint thirdCharTableId, int thirdDamagedHP, int bossHPPercent, int gold, int charExp, int rewardBoxCount, int combo, int teamHPPercent, bool rankComplete, int skillUseCount, bool stageGiveUp, int playTimeSec, bool autoBattleEnabled, bool goldBuffEnabled, int acquiredDropGoldCount,CallbackTryAdventureModeStageEnd callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				this._rewardItems.Clear();
				if (MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled() != autoBattleEnabled)
				{
					MonoSingleton<B1OptionManager>.Instance.SetAutoBattleEnabled(autoBattleEnabled);
					MonoSingleton<B1OptionManager>.Instance.SaveOption();
				}
				// A given-up run returns before any HP, boss state or refund is written.
				if (stageGiveUp)
				{
					callback(B1GameResultCode.Success, null);
					return;
				}
				B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(conquestModeStageIndex);
				MonoSingleton<B1GameClient>.Instance.ConquestMode.SetCharacterDamagedHP(leaderCharTableId, leaderDamagedHP, timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ConquestMode.SetCharacterDamagedHP(secondCharTableId, secondaryDamagedHP, timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ConquestMode.SetCharacterDamagedHP(thirdCharTableId, thirdDamagedHP, timeNowUtc);
				// A clear stores boss HP percent 100; any other finished run stores the reported
				// percent clamped to 0..100.
				bossHPPercent = Mathf.Clamp(bossHPPercent, 0, 100);
				if (stageClear)
				{
					MonoSingleton<B1GameClient>.Instance.ConquestMode.SetStageBossHPPercent(conquestModeStageIndex, 100);
				}
				else if (!stageGiveUp)
				{
					MonoSingleton<B1GameClient>.Instance.ConquestMode.SetStageBossHPPercent(conquestModeStageIndex, bossHPPercent);
				}
				int recoveryRestHPPercent = B1DataNodeHelper.GetConquestModeTableRestRecoveryHPPercent(stageNode);
				// TempUIntList is a shared static scratch list; this loop finishes with it before
				// the reward code below reuses it for candidates.
				List<uint> notTeamCharTableIDList = B1GlobalStaticValue.TempUIntList;
				MonoSingleton<B1GameClient>.Instance.ConquestMode.GetNotTeamCharacterTableIdList(notTeamCharTableIDList);
				for (int i = 0; i < notTeamCharTableIDList.Count; i++)
				{
					uint charTableId = notTeamCharTableIDList[i];
					// Characters that are dead and not revived stay as they are; every other
					// non-team character heals by the table's rest percent of its battle-start max
					// HP.
					bool isDeadOrIsNotMine = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDeadAndNotRevived(charTableId);
					if (!isDeadOrIsNotMine)
					{
						int maxHP = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterBattleStartMaxHP(charTableId);
						int currDamagedHP = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(charTableId);
						// The heal amount is truncated by the int cast. Example: max HP 2000 at
						// 10% heals 200, so damaged 150 becomes 0.
						currDamagedHP = Mathf.Max(0, currDamagedHP - (int)(maxHP * recoveryRestHPPercent * 0.01f));
						MonoSingleton<B1GameClient>.Instance.ConquestMode.SetCharacterDamagedHP(charTableId, currDamagedHP, timeNowUtc);
					}
				}
				int charExpMax = B1DataNodeHelper.GetConquestModeTableCharEXP(stageNode);
				charExp = Mathf.Clamp(charExp, 0, charExpMax);
				int goldMax = B1DataNodeHelper.GetConquestModeTableStageTotalDropGold(stageNode);
				gold = Mathf.Clamp(gold, 0, goldMax * 2);
				if (goldBuffEnabled)
				{
					gold += acquiredDropGoldCount;
				}
				// Conquest boxes are capped at 5 whatever the table holds.
				int rewardBoxCountMax = 5;
				rewardBoxCount = Mathf.Clamp(rewardBoxCount, 0, rewardBoxCountMax);
				// Rewards only on a clear with at least one box; the first box is the main item.
				if (stageClear && rewardBoxCount >= 1)
				{
					B1ConquestModeData.ConquestModeStageData conquestModeStageData = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageData(conquestModeStageIndex);
					int selectedSlotIndex = 0;
					int stageClearAccumCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClearCount(conquestModeStageIndex);
					int[] itemTypeRatioList = B1DataNodeHelper.GetConquestModeTableMainRewardItemTypeRatioList(stageNode);
					// Grade ratios depend on the stage's accumulated clear count; the drawn slot
					// index plus 1 is the grade.
					int[] itemGradeRatioList = B1DataNodeHelper.GetConquestModeTableMainRewardItemGradeRatioList(stageNode, stageClearAccumCount);
					selectedSlotIndex = B1GlobalHelper.SelectIndexByProbability(itemGradeRatioList, MonoSingleton<B1GameClient>.Instance.ConquestMode.GetFixedRandomData());
					int selectedItemGrade = selectedSlotIndex + 1;
					List<uint> mainCandidateItemTableIdList = B1GlobalStaticValue.TempUIntList;
					mainCandidateItemTableIdList.Clear();
					int selectedItemType = 1;
					// With several reward types, a type slot is drawn by weight; if no reward item
					// of that type has the chosen grade, that slot's weight is removed and the
					// draw repeats until a type yields candidates or no weights remain.
					if (conquestModeStageData.mainRewardItemTypeList.Count > 1)
					{
						List<int> slotRatioList = B1GlobalStaticValue.TempIntList;
						slotRatioList.Clear();
						for (int i = 0; i < itemTypeRatioList.Length; i++)
						{
							slotRatioList.Add(itemTypeRatioList[i]);
						}
						while (slotRatioList.Count > 0)
						{
							bool isFindSelectedType = false;
							selectedSlotIndex = B1GlobalHelper.SelectIndexByProbability(slotRatioList, MonoSingleton<B1GameClient>.Instance.ConquestMode.GetFixedRandomData());
							int selectType = conquestModeStageData.mainRewardItemTypeList[selectedSlotIndex];
							for (int i = 0; i < conquestModeStageData.rewardItemTableIdList.Count; i++)
							{
								uint tid = conquestModeStageData.rewardItemTableIdList[i];
								B1DataNode itemNode = B1DataNodeHelper.GetItemNode(tid);
								int grade = B1DataNodeHelper.GetUShortAttribute(itemNode, "Grade");
								int type = B1DataNodeHelper.GetUShortAttribute(itemNode, "Type");
								if (selectType == type && grade == selectedItemGrade)
								{
									mainCandidateItemTableIdList.Add(tid);
									isFindSelectedType = true;
								}
							}
							if (isFindSelectedType)
							{
								break;
							}
							else
							{
								slotRatioList.RemoveAt(selectedSlotIndex);
							}
						}
					}
					else
					{
						// With one type, the candidates are the stage's reward items of that type
						// and the chosen grade.
						selectedItemType = conquestModeStageData.mainRewardItemTypeList[0];
						for (int i = 0; i < conquestModeStageData.rewardItemTableIdList.Count; i++)
						{
							uint tid = conquestModeStageData.rewardItemTableIdList[i];
							B1DataNode itemNode = B1DataNodeHelper.GetItemNode(tid);
							int grade = B1DataNodeHelper.GetUShortAttribute(itemNode, "Grade");
							int type = B1DataNodeHelper.GetUShortAttribute(itemNode, "Type");
							if (selectedItemType == type && grade == selectedItemGrade)
							{
								mainCandidateItemTableIdList.Add(tid);
							}
						}
					}
					// No match is logged to analytics, and the stage's first reward item becomes
					// the sole candidate when there is one.
					if (mainCandidateItemTableIdList.Count == 0)
					{
						MonoSingleton<B1AnalyticsManager>.Instance.RecordError("ConquestMode", "mainCandidateItemTableIdList.Count == 0");
						if (conquestModeStageData.rewardItemTableIdList.Count == 0)
						{
							MonoSingleton<B1AnalyticsManager>.Instance.RecordError("ConquestMode", "conquestModeStageData.rewardItemTableIdList.Count == 0");
						}
						if (conquestModeStageData.rewardItemTableIdList.Count > 0)
						{
							mainCandidateItemTableIdList.Add(conquestModeStageData.rewardItemTableIdList[0]);
						}
					}
					// The final pick uses B1GlobalHelper.GetRandom rather than the conquest random
					// data.
					selectedSlotIndex = B1GlobalHelper.GetRandom(0, mainCandidateItemTableIdList.Count - 1);
					uint itemTableId = mainCandidateItemTableIdList[selectedSlotIndex];
					// Looked up as a stack without checking the stack flag; a new item is added
					// when none is found, and one unit is added if it stacks.
					B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
					if (itemData == null)
					{
						itemData = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.ConquestMode.GetFixedRandomData());
						MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
					}
					int addCount = 1;
					if (itemData.GetStackEnable())
					{
						itemData.IncreaseStackCount(addCount);
					}
					this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(itemData, addCount));
					bool isArenaMode = false;
					// isArenaMode is fixed false, so the first box is the main item and the rest
					// pay gold. Example: 5 boxes give 4 gold boxes.
					int adjustDropRewardboxCount = (!isArenaMode) ? Mathf.Max(0, rewardBoxCount - 1) : Mathf.Max(0, rewardBoxCount - 2);
					if (adjustDropRewardboxCount > 0)
					{
						itemTableId = B1DataNodeHelper.GetConquestModeTableGoldRewardItemTableId(stageNode);
						int dropBoxGoldBase = B1DataNodeHelper.GetConquestModeTableDropBoxGoldBase(stageNode);
						int dropBoxGoldPerMonsterLevel = B1DataNodeHelper.GetConquestModeTableDropBoxGoldPerMonsterLevel(stageNode);
						int monsterLevel = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageMonsterLevel(conquestModeStageIndex);
						for (int j = 0; j < adjustDropRewardboxCount; j++)
						{
							// Each gold box is worth base + per-level × monster level. Example:
							// base 100, 20 per level and level 15 give 400. The item is built only
							// to report the amount; it is not added to inventory and the gold goes
							// straight to the player.
							int goldAdd = dropBoxGoldBase + dropBoxGoldPerMonsterLevel * monsterLevel;
							itemData = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.ConquestMode.GetFixedRandomData());
							itemData.IncreaseStackCount(goldAdd);
							this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(itemData, goldAdd));
							MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(goldAdd);
						}
					}
				}
				bool atLeastLevelChanged = false;
				if (stageClear)
				{
					// On a clear, the conquest team rather than the player's team gains the
					// clamped exp; a level change progresses CharLevelUp and goes to analytics.
					for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterCount(); i++)
					{
						uint charTableId = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterTableId(i);
						B1CharacterData character = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charTableId);
						if (character != null)
						{
							int beforeLevel = character.GetLevel();
							bool isLevelChanged = character.LevelUp(charExp);
							if ( isLevelChanged )
							{
								atLeastLevelChanged = true;
								uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("CharLevelUp");
								MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 0, character.GetLevel(), (int)character.GetTableId(), -1, -1);
							}
							if (isLevelChanged)
							{
								MonoSingleton<B1AnalyticsManager>.Instance.RecordCharacterLevel(character.GetTableId(), beforeLevel, character.GetLevel());
							}
						}
					}
				}
				bool atLeastPlayerLevelChanged = false;
				if (stageClear)
				{
					int playerExp = (int)B1DataNodeHelper.GetConquestModeTablePlayerEXP(stageNode);
					atLeastPlayerLevelChanged = MonoSingleton<B1GameClient>.Instance.Player.LevelUp(playerExp);
					if (atLeastPlayerLevelChanged)
					{
						uint questTargetId2 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
						bool isQuestCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId2, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
					}
				}
				if (stageClear)
				{
					uint questTargetId3 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("ConquestModeClear");
					bool questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId3, 1, 0, -1, -1, -1);
				}
				if (stageClear && rewardBoxCount > 0)
				{
					uint questTargetId4 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("ConquestModeDropBoxAcquire");
					bool questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId4, rewardBoxCount, 0, -1, -1, -1);
				}
				MonoSingleton<B1GameClient>.Instance.InfinityMode.UpdateResetTime(timeNowUtc);
				// A failed run returns the stage's shield cost; a clear keeps it spent and instead
				// credits gold, uses a play ticket and rebuilds the random stage.
				if (!stageClear)
				{
					int requireShield2 = B1DataNodeHelper.GetConquestModeTableShieldCount(stageNode);
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(requireShield2);
				}
				if (stageClear)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(gold);
				}
				if (stageClear)
				{
					bool isUsePlayTicketSuccess = MonoSingleton<B1GameClient>.Instance.ConquestMode.UseTodayPlayTicket(conquestModeStageIndex);
				}
				if (stageClear)
				{
					MonoSingleton<B1GameClient>.Instance.ConquestMode.RebuildRandomStage(conquestModeStageIndex);
				}
				// The reset time is updated after the ticket use and stage rebuild, then the quest
				// reset state follows.
				MonoSingleton<B1GameClient>.Instance.ConquestMode.UpdateResetTime(timeNowUtc);
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				// Upgrade notices refresh only on a clear, passing whether any team character
				// levelled.
				if (stageClear)
				{
					MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
					MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(atLeastLevelChanged, true);
				}
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordConquestModeStageResult(conquestModeStageIndex, stageClear, stageGiveUp);
				callback(B1GameResultCode.Success, this._rewardItems);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Buys one extra conquest play ticket for stage conquestStageIndex. The price is indexed by
	/// how many clears exceed the daily free count. Example: free count 3, 4 clears and prices [50,
	/// 100, 200] give index 1 and a price of 100; when the index reaches the list length, buying is
	/// refused.
	/// </summary>
	public void TryConquestModeBuyPlayTicket(int conquestStageIndex, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				bool isNeedReset = MonoSingleton<B1GameClient>.Instance.ConquestMode.UpdateResetTime(timeNowUtc);
				if (isNeedReset)
				{
					MonoSingleton<B1GameClient>.Instance.Save();
					callback(B1GameResultCode.ConquestMode_NeedDailyReset);
					return;
				}
				B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(conquestStageIndex);
				int clearCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClearCount(conquestStageIndex);
				int dailyFreePlayCount = B1DataNodeHelper.GetConquestModeTableDailyFreePlayCount(stageNode);
				int[] playCashCountList = B1DataNodeHelper.GetConquestModeTablePlayCashCountList(stageNode);
				int accumBuyCount = clearCount - dailyFreePlayCount;
				if (accumBuyCount >= playCashCountList.Length)
				{
					callback(B1GameResultCode.ConquestMode_PlayTicketRechargeCountMax);
					return;
				}
				int rechargeUsePrice = playCashCountList[accumBuyCount];
				// No balance check comes first; DecreaseCash returning false is treated as a
				// shortage.
				bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(rechargeUsePrice);
				if (!isDecreaseSuccess)
				{
					callback(B1GameResultCode.Player_CashShortage);
					return;
				}
				bool isIncreaseSuccess = MonoSingleton<B1GameClient>.Instance.ConquestMode.IncreaseTodayPlayTicket(conquestStageIndex);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("ConqModePlayTicket", rechargeUsePrice);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Clears a conquest stage without playing. It needs all three team slots set (uint.MaxValue
	/// marks an empty slot), runs the normal start, then ends the stage as a clear with table gold,
	/// exp and box count and no damage. acquiredDropGoldCount equals the table gold, so with the
	/// gold buff the player gets the clamped gold plus the same amount again.
	/// </summary>
	public void TryConquestModeCheatClear(int conquestModeStageIndex, CallbackTryAdventureModeStageEnd callback)
	{
		uint leaderCharacterTableId = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterTableId(0);
		uint secondaryCharacterTableId = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterTableId(1);
		uint thirdCharacterTableId = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterTableId(2);
		if (leaderCharacterTableId == uint.MaxValue || secondaryCharacterTableId == uint.MaxValue || thirdCharacterTableId == uint.MaxValue)
		{
			callback(B1GameResultCode.ConquestMode_NeedTeamSetting, null);
		}
		else
		{
			this.TryConquestModeStageStart(conquestModeStageIndex, delegate(B1GameResultCode result)
			{
				if (result == B1GameResultCode.Success)
				{
					B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(conquestModeStageIndex);
					int rewardGold = B1DataNodeHelper.GetConquestModeTableStageTotalDropGold(stageNode);
					int charExp = B1DataNodeHelper.GetConquestModeTableCharEXP(stageNode);
					int rewardBoxCount = B1DataNodeHelper.GetConquestModeTableRewardBoxDropCount(stageNode);
					int combo = 20;
					int teamHPPercent = 50;
					int skillUseCount = 10;
					int playTimeSec = 60;
					bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
					int acquiredDropGoldCount = rewardGold;
					bool autoBattleEnabled = MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled();
					this.TryConquestModeStageEnd(conquestModeStageIndex, true, 100, leaderCharacterTableId, 0, secondaryCharacterTableId, 0, thirdCharacterTableId, 0, 0, rewardGold, charExp, rewardBoxCount, combo, teamHPPercent, false, skillUseCount, false, playTimeSec, autoBattleEnabled, goldBuffEnabled, acquiredDropGoldCount, callback);
				}
				else
				{
					callback(result, null);
				}
			});
		}
	}

	/// <summary>
	/// Starts a daily stage at the server time. A due reset is applied and reported; without
	/// cheats, dayOfWeek must equal today's DayOfWeek from UnbiasedTime, numbered as
	/// System.DayOfWeek with Sunday as 0. Then a play ticket, inventory space and the difficulty's
	/// shield cost are required.
	/// </summary>
	public void TryDailyModeStageStart(int dayOfWeek, int difficultyStageIndex, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				bool isNeedReset = MonoSingleton<B1GameClient>.Instance.DailyMode.UpdateResetTime(timeNowUtc);
				if (isNeedReset)
				{
					MonoSingleton<B1GameClient>.Instance.Save();
					callback(B1GameResultCode.DailyMode_NeedDailyReset);
					return;
				}
				if (!MonoSingleton<B1GameClient>.Instance.IsCheatEnabled())
				{
					DateTime nowTime = UnbiasedTime.Instance.Now();
					int nowDayOfWeek = (int)nowTime.DayOfWeek;
					if (dayOfWeek != nowDayOfWeek)
					{
						callback(B1GameResultCode.DailyMode_NotDayOfWeek);
						return;
					}
				}
				int playTicket = MonoSingleton<B1GameClient>.Instance.DailyMode.GetTodayPlayTicketCount();
				if (playTicket <= 0)
				{
					callback(B1GameResultCode.DailyMode_PlayTicketShortage);
					return;
				}
				if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
				{
					callback(B1GameResultCode.AdventureMode_ItemInvenMax);
					return;
				}
				B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(dayOfWeek);
				B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, difficultyStageIndex);
				int requireShield = B1DataNodeHelper.GetDailyModeTableShieldCount(difficultyNode);
				bool isSuccess = MonoSingleton<B1GameClient>.Instance.Player.UseShield(requireShield, timeNowUtc);
				if (!isSuccess)
				{
					callback(B1GameResultCode.Player_ShieldShortage);
					return;
				}
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordDailyModeStageTry(dayOfWeek, difficultyStageIndex);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Settles a daily stage. Gold and exp are clamped like the other modes; a clear grants reward
	/// boxes that split the table's first reward evenly, player exp, quest progress, gold and one
	/// ticket use. Team characters gain exp whether cleared or not. Returns the shared
	/// _rewardItems.
	/// </summary>
	public void TryDailyModeStageEnd(int dayOfWeek, int difficultyStageIndex, bool stageClear, int gold, int charExp, int rewardBoxCount, int combo, bool stageGiveUp, int playTimeSec, bool autoBattleEnabled, bool goldBuffEnabled, int acquiredDropGoldCount, CallbackTryAdventureModeStageEnd callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				this._rewardItems.Clear();
				if (MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled() != autoBattleEnabled)
				{
					MonoSingleton<B1OptionManager>.Instance.SetAutoBattleEnabled(autoBattleEnabled);
					MonoSingleton<B1OptionManager>.Instance.SaveOption();
				}
				if (stageGiveUp)
				{
					callback(B1GameResultCode.Success, null);
					return;
				}
				B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(dayOfWeek);
				B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, difficultyStageIndex);
				int charExpMax = B1DataNodeHelper.GetDailyModeTableCharEXP(difficultyNode);
				charExp = Mathf.Clamp(charExp, 0, charExpMax);
				int goldMax = B1DataNodeHelper.GetDailyModeTableStageTotalDropGold(difficultyNode);
				gold = Mathf.Clamp(gold, 0, goldMax * 2);
				if (goldBuffEnabled)
				{
					gold += acquiredDropGoldCount;
				}
				int rewardBoxCountMax = 5;
				rewardBoxCount = Mathf.Clamp(rewardBoxCount, 0, rewardBoxCountMax);
				if (stageClear && rewardBoxCount >= 1)
				{
					uint firstRewardItemTableId = B1DataNodeHelper.GetDailyModeTableFirstRewardItemTableId(difficultyNode);
					int firstRewardItemCount = B1DataNodeHelper.GetDailyModeTableFirstRewardItemCount(difficultyNode);
					// Integer split over the 5-box maximum. Example: a reward of 23 gives 4 per
					// box, so 5 boxes yield 20 and the remainder of 3 is not granted.
					int oneBoxCount = firstRewardItemCount / rewardBoxCountMax;
					for (int i = 0; i < rewardBoxCount; i++)
					{
						B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(firstRewardItemTableId);
						if (itemData == null)
						{
							itemData = new B1ItemData(firstRewardItemTableId, MonoSingleton<B1GameClient>.Instance.DailyMode.GetFixedRandomData());
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
						}
						if (itemData.GetStackEnable())
						{
							itemData.IncreaseStackCount(oneBoxCount);
						}
						this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(itemData, oneBoxCount));
					}
				}
				bool atLeastLevelChanged = false;
				// Runs for cleared and failed runs; charExp was clamped above and may be 0.
				for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.Player.GetTeamCharacterTableIdCount(); i++)
				{
					B1CharacterData character = MonoSingleton<B1GameClient>.Instance.Player.GetTeamCharacter(i);
					if (character != null)
					{
						int beforeLevel = character.GetLevel();
						bool isLevelChanged = character.LevelUp(charExp);
						if ( isLevelChanged )
						{
							atLeastLevelChanged = true;
							uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("CharLevelUp");
							MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 0, character.GetLevel(), (int)character.GetTableId(), -1, -1);
						}
						if (isLevelChanged)
						{
							MonoSingleton<B1AnalyticsManager>.Instance.RecordCharacterLevel(character.GetTableId(), beforeLevel, character.GetLevel());
						}
					}
				}
				bool atLeastPlayerLevelChanged = false;
				if (stageClear)
				{
					int playerExp = (int)B1DataNodeHelper.GetDailyModeTablePlayerEXP(difficultyNode);
					atLeastPlayerLevelChanged = MonoSingleton<B1GameClient>.Instance.Player.LevelUp(playerExp);
					if (atLeastPlayerLevelChanged)
					{
						uint questTargetId2 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
						bool isQuestCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId2, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
					}
				}
				if (stageClear)
				{
					uint questTargetId3 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("DailyModeClear");
					bool questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId3, 1, 0, -1, -1, -1);
				}
				if (stageClear && rewardBoxCount > 0)
				{
					uint questTargetId4 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("DailyModeDropBoxAcquire");
					bool questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId4, rewardBoxCount, 0, -1, -1, -1);
				}
				if (stageClear)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(gold);
				}
				if (stageClear)
				{
					bool isUsePlayTicketSuccess = MonoSingleton<B1GameClient>.Instance.DailyMode.UseTodayPlayTicket();
				}
				// Quest reset and daily reset times move to the server time after all grants, then
				// notices refresh with the team level-change flag.
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.DailyMode.UpdateResetTime(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(atLeastLevelChanged, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordDailyModeStageResult(dayOfWeek, difficultyStageIndex, stageClear, stageGiveUp);
				callback(B1GameResultCode.Success, this._rewardItems);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Buys one extra daily play ticket. The difficulty row is chosen by today's day and the
	/// player's level, not by a stage; pricing indexes the cash list by clears beyond the daily
	/// free count, as in the conquest purchase.
	/// </summary>
	public void TryDailyModeBuyPlayTicket(CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				bool isNeedReset = MonoSingleton<B1GameClient>.Instance.DailyMode.UpdateResetTime(timeNowUtc);
				if (isNeedReset)
				{
					MonoSingleton<B1GameClient>.Instance.Save();
					callback(B1GameResultCode.DailyMode_NeedDailyReset);
					return;
				}
				int currentDayOfWeek = MonoSingleton<B1GameClient>.Instance.DailyMode.GetCurrentDayOfWeek();
				B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(currentDayOfWeek);
				B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNodeByPlayerLevel(dayNode, MonoSingleton<B1GameClient>.Instance.Player.GetLevel());
				int clearCount = MonoSingleton<B1GameClient>.Instance.DailyMode.GetTodayClearCount();
				int dailyFreePlayCount = B1DataNodeHelper.GetDailyModeTableDailyFreePlayCount(difficultyNode);
				int[] playCashCountList = B1DataNodeHelper.GetDailyModeTablePlayCashCountList(difficultyNode);
				int accumBuyCount = clearCount - dailyFreePlayCount;
				if (accumBuyCount >= playCashCountList.Length)
				{
					callback(B1GameResultCode.DailyMode_PlayTicketRechargeCountMax);
					return;
				}
				int rechargeUsePrice = playCashCountList[accumBuyCount];
				bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(rechargeUsePrice);
				if (!isDecreaseSuccess)
				{
					callback(B1GameResultCode.Player_CashShortage);
					return;
				}
				MonoSingleton<B1GameClient>.Instance.DailyMode.IncreaseTodayPlayTicket();
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("DailyModePlayTicket", rechargeUsePrice);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Clears a daily stage without playing: the normal start, then an end reported as a clear with
	/// the difficulty's gold, exp and box count; with the gold buff that gold is added twice.
	/// </summary>
	public void TryDailyModeStageCheatClear(int dayOfWeek, int stageDifficultyIndex, CallbackTryAdventureModeStageEnd callback)
	{
		this.TryDailyModeStageStart(dayOfWeek, stageDifficultyIndex, delegate(B1GameResultCode result)
		{
			if (result == B1GameResultCode.Success)
			{
				B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNode(dayOfWeek);
				B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, stageDifficultyIndex);
				int rewardGold = B1DataNodeHelper.GetDailyModeTableStageTotalDropGold(difficultyNode);
				int charExp = B1DataNodeHelper.GetDailyModeTableCharEXP(difficultyNode);
				int rewardBoxCount = B1DataNodeHelper.GetDailyModeTableStageDropRewardBoxCount(difficultyNode);
				int combo = 20;
				int playTimeSec = 60;
				bool autoBattleEnabled = MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled();
				bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
				int acquiredDropGoldCount = rewardGold;
				this.TryDailyModeStageEnd(dayOfWeek, stageDifficultyIndex, true, rewardGold, charExp, rewardBoxCount, combo, false, playTimeSec, autoBattleEnabled, goldBuffEnabled, acquiredDropGoldCount, callback);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Starts infinity mode at the server time on stage 0's shield cost, after a due reset and an
	/// inventory space check; success marks the play started on AdventureMode.
	/// </summary>
	public void TryInfinityModeStageStart(bool autoSkillBuff, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				bool needUpdateDailyReset = MonoSingleton<B1GameClient>.Instance.InfinityMode.NeedUpdateDailyReset(timeNowUtc);
				if (needUpdateDailyReset)
				{
					MonoSingleton<B1GameClient>.Instance.InfinityMode.UpdateResetTime(timeNowUtc);
					MonoSingleton<B1GameClient>.Instance.Save();
					callback(B1GameResultCode.InfinityMode_NeedDailyReset);
					return;
				}
				if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
				{
					callback(B1GameResultCode.AdventureMode_ItemInvenMax);
					return;
				}
				int playStateLeftCost = MonoSingleton<B1GameClient>.Instance.Player.GetShield();
				B1DataNode stageNode = B1DataNodeHelper.GetInfinityModeTableStageNode(0);
				int requireShield = B1DataNodeHelper.GetInfinityModeTableShieldCount(stageNode);
				bool isSuccess = MonoSingleton<B1GameClient>.Instance.Player.UseShield(requireShield, timeNowUtc);
				if (!isSuccess)
				{
					callback(B1GameResultCode.Player_ShieldShortage);
					return;
				}
				MonoSingleton<B1GameClient>.Instance.AdventureMode.SetPlayStarted();
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordInfinityModeStageTry(0);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Settles an infinity run. Character exp is forced to 0; gold is clamped like the other modes;
	/// infinity points are added to the mode and shown as a reward item; the score is submitted and
	/// kept as best when under the limit; player exp, gold and quests follow for every run not
	/// given up, cleared or not. Returns the shared _rewardItems.
	/// </summary>
	public void TryInfinityModeStageEnd(int infinityStageIndex, int spawnWaveCount, bool stageClear, int gold, int charExp, int rewardBoxCount, int combo, bool stageGiveUp, int playTimeSec, int infinityPoint, int gameScore, bool autoBattleEnabled, bool goldBuffEnabled, int acquiredDropGoldCount, CallbackTryAdventureModeStageEnd callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				this._rewardItems.Clear();
				if (MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled() != autoBattleEnabled)
				{
					MonoSingleton<B1OptionManager>.Instance.SetAutoBattleEnabled(autoBattleEnabled);
					MonoSingleton<B1OptionManager>.Instance.SaveOption();
				}
				if (stageGiveUp)
				{
					callback(B1GameResultCode.Success, null);
					return;
				}
				B1DataNode stageNode = B1DataNodeHelper.GetInfinityModeTableStageNode(infinityStageIndex);
				charExp = 0;
				int goldMax = B1DataNodeHelper.GetInfinityModeTableStageTotalGold(stageNode);
				gold = Mathf.Clamp(gold, 0, goldMax * 2);
				if (goldBuffEnabled)
				{
					gold += acquiredDropGoldCount;
				}
				int rewardBoxCountMax = 5;
				if (infinityPoint > 0)
				{
					// The point reward item is built only for display and not added to inventory;
					// the points themselves go to InfinityMode.
					uint itemTableId = B1DataNodeHelper.GetInfinityModeTableInfinityPointItemTableId(stageNode);
					B1ItemData itemData = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.InfinityMode.GetFixedRandomData());
					itemData.IncreaseStackCount(infinityPoint);
					this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(itemData, infinityPoint));
					MonoSingleton<B1GameClient>.Instance.InfinityMode.IncreaseInfinityPoint(infinityPoint);
				}
				MonoSingleton<B1GameClient>.Instance.InfinityMode.SetLastWaveCount(spawnWaveCount);
				// Scores of 5000000 or more are neither submitted to a leaderboard nor recorded as
				// best.
				if (gameScore < 5000000)
				{
					if (Application.platform == RuntimePlatform.Android)
					{
						// 무한던전 랭킹 리포트
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_GOOGLE_PLAY_LEADERBOARD_ID", gameScore);
					}
					else if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						// Reports the score to the Game Center leaderboard named "infinity_mode".
						GameCenterManager.ReportScore(gameScore, "infinity_mode", 0L);
					}
					MonoSingleton<B1GameClient>.Instance.InfinityMode.RecordBestGameScore(gameScore);
				}
				bool isPlayerLevelChanged = false;
				int playerExp = (int)B1DataNodeHelper.GetInfinityModeTablePlayerEXP(stageNode);
				isPlayerLevelChanged = MonoSingleton<B1GameClient>.Instance.Player.LevelUp(playerExp);
				if (isPlayerLevelChanged)
				{
					uint questTargetId2 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
					bool isQuestCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId2, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
				}
				if (!stageGiveUp)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(gold);
				}
				if (!stageGiveUp)
				{
					uint questTargetId3 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("InfinityModeClear");
					bool questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId3, 1, 0, -1, -1, -1);
				}
				if (infinityPoint > 0)
				{
					uint questTargetId4 = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("InfinityModeInfinityPointAcquire");
					bool questCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId4, infinityPoint, 0, -1, -1, -1);
				}
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.InfinityMode.UpdateResetTime(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordInfinityModeStageResult(infinityStageIndex, stageGiveUp);
				callback(B1GameResultCode.Success, this._rewardItems);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Game Center score callback: on success it shows the player's all-time friends score and rank
	/// in a native popup; failures are ignored.
	/// </summary>
	private void OnScoreSubmitted(GK_LeaderboardResult result)
	{
		if (result.IsSucceeded)
		{
			GK_Score myScore = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
			IOSNativePopUpManager.showMessage("Leaderboard " + myScore.LongScore, "Score: " + myScore.LongScore + "\nRank:" + myScore.Rank);
		}
	}

	/// <summary>
	/// Pays the cash reward for goal score slot scoreRewardIndex. An index past the list end or a
	/// slot already claimed returns Success without paying; otherwise cash is added, the slot
	/// marked and the data saved.
	/// </summary>
	public void TryInfinityModeScoreRewardObtain(int scoreRewardIndex, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				int[] cashCountList = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetGoalScoreRewardCashList();
				if (scoreRewardIndex >= cashCountList.Length)
				{
					callback(B1GameResultCode.Success);
					return;
				}
				bool isAlreadyRewarded = MonoSingleton<B1GameClient>.Instance.InfinityMode.IsScoreRewardAcquired(scoreRewardIndex);
				if (isAlreadyRewarded)
				{
					callback(B1GameResultCode.Success);
					return;
				}
				int cashCount = cashCountList[scoreRewardIndex];
				MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(cashCount);
				MonoSingleton<B1GameClient>.Instance.InfinityMode.SetScoreRewardAcquired(scoreRewardIndex);
				MonoSingleton<B1GameClient>.Instance.Save();
			}
			callback(result);
		});
	}

	/// <summary>
	/// Runs infinity mode without playing: normal start, then an end with 15 waves, a third of the
	/// table gold, 10 points and score 10000. The gold buff doubles that gold through
	/// acquiredDropGoldCount. Example: table gold 900 gives 300, or 600 with the buff.
	/// </summary>
	public void TryInfinityModeStageCheatClear(CallbackTryAdventureModeStageEnd callback)
	{
		this.TryInfinityModeStageStart(false, delegate(B1GameResultCode result)
		{
			if (result == B1GameResultCode.Success)
			{
				int stageAreaIndex = 0;
				B1DataNode stageNode = B1DataNodeHelper.GetInfinityModeTableStageNode(stageAreaIndex);
				int spawnWaveCount = 15;
				int gold = B1DataNodeHelper.GetInfinityModeTableStageTotalGold(stageNode) / 3;
				int charExp = 0;
				int rewardBoxCount = B1DataNodeHelper.GetInfinityModeTableRewardBoxDropCount(stageNode);
				int combo = 20;
				int playTimeSec = 60;
				int infinityPoint = 10;
				int gameScore = 10000;
				bool autoBattleEnabled = MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled();
				bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
				int acquiredDropGoldCount = gold;
				this.TryInfinityModeStageEnd(stageAreaIndex, spawnWaveCount, true, gold, charExp, rewardBoxCount, combo, false, playTimeSec, infinityPoint, gameScore, autoBattleEnabled, goldBuffEnabled, acquiredDropGoldCount, callback);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Buys an infinity reward box into an empty slot after updating the reset time. Infinity
	/// points must be at least the maximum and a slot must be free. The box id comes from the fixed
	/// list while the lifetime buy count is below its length, else from the weighted catalog.
	/// </summary>
	public void TryInfinityModeRewardBoxBuy(CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				MonoSingleton<B1GameClient>.Instance.InfinityMode.UpdateResetTime(timeNowUtc);
				if (MonoSingleton<B1GameClient>.Instance.InfinityMode.GetInfinityPoint() < MonoSingleton<B1GameClient>.Instance.InfinityMode.GetInfinityPointMax())
				{
					callback(B1GameResultCode.InfinityMode_InfinityPointShortage);
				}
				else if (!MonoSingleton<B1GameClient>.Instance.InfinityMode.HasEmptyRewardBoxSlot())
				{
					callback(B1GameResultCode.InfinityMode_NotExist_EmptyRewardBoxSlot);
				}
				else
				{
					B1DataNode tableNode = B1DataNodeHelper.GetInfinityModeTableStageNode(0);
					int[] rewardBoxRatioList = B1DataNodeHelper.GetInfinityModeTableRewardBoxRatioList(tableNode);
					uint[] rewardBoxTableIdList = B1DataNodeHelper.GetInfinityModeTableRewardBoxTableIdList(tableNode);
					uint[] fixedRewardBoxTableIdList = B1DataNodeHelper.GetInfinityModeTableFixedRewardBoxTableIdList(tableNode);
					// The catalog index is drawn on every buy, even when the fixed list decides,
					// so the random data advances each time. Example: fixed list [2, 1] gives box
					// 2 then box 1, and the third buy takes the catalog draw.
					int catalogIndex = B1GlobalHelper.SelectIndexByProbability(rewardBoxRatioList, MonoSingleton<B1GameClient>.Instance.InfinityMode.GetInfinityPointRewardBoxBuyRandomData());
					uint rewardBoxTableId = 0u;
					if (MonoSingleton<B1GameClient>.Instance.InfinityMode.GetTotalInfinityPointRewardBoxBuyCount() < fixedRewardBoxTableIdList.Length)
					{
						rewardBoxTableId = fixedRewardBoxTableIdList[MonoSingleton<B1GameClient>.Instance.InfinityMode.GetTotalInfinityPointRewardBoxBuyCount()];
					}
					else
					{
						rewardBoxTableId = rewardBoxTableIdList[catalogIndex];
					}
					bool create = MonoSingleton<B1GameClient>.Instance.InfinityMode.CreateRewardBoxEmptySlot(rewardBoxTableId, false);
					MonoSingleton<B1GameClient>.Instance.Save();
					callback(B1GameResultCode.Success);
				}
			}
			else
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Starts the unlock timer of a locked infinity box. The start stamp comes from UnbiasedTime
	/// rather than the server time returned here.
	/// </summary>
	public void TryInfinityModeRewardBoxUnlockStart(int infinityModeRewardBoxSlotIndex, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long utcTime)
		{
			if (result == B1GameResultCode.Success)
			{
				B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(infinityModeRewardBoxSlotIndex);
				if (rewardBox == null)
				{
					callback(B1GameResultCode.InfinityMode_NotExist_RewardBox);
					return;
				}
				B1InfinityModeData.RewardBox.RewardBoxState state = rewardBox.GetState();
				if (state != B1InfinityModeData.RewardBox.RewardBoxState.Locked)
				{
					callback(B1GameResultCode.InfinityMode_RewardBoxNotLocked);
					return;
				}
				rewardBox.startTimeUTC = UnbiasedTime.Instance.UtcNow().Ticks;
				MonoSingleton<B1GameClient>.Instance.Save();
				callback(result);
			}
			else
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Opens an infinity reward box, paying cash to skip time when it is not yet unlocked. A box
	/// never started costs its full unlock time and one still unlocking costs its remaining
	/// seconds, both converted by CalcCrystalCount; an unlocked box is free. Rewards come from
	/// every "almost" type plus one first-fixed or weighted type. Results return in the shared
	/// _gachaItems.
	/// </summary>
	public void TryInfinityModeRewardBoxOpen(int infinityModeRewardBoxSlotIndex, CallbackTryInfinityModeRewardBoxOpen callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				this._gachaItems.Clear();
				this._gachaItemCounts.Clear();
				B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(infinityModeRewardBoxSlotIndex);
				if (rewardBox == null)
				{
					callback(B1GameResultCode.InfinityMode_NotExist_RewardBox, null);
					return;
				}
				if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
				{
					callback(B1GameResultCode.Gacha_ItemInvenMax, null);
					return;
				}
				int requireCash = 0;
				B1DataNode tableNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNodeHelper.GetInfinityModeRewardBoxTable(), rewardBox.rewardBoxTableId);
				int unlockTime = B1DataNodeHelper.GetInfinityModeRewardBoxTableUnlockTimeSec(tableNode);
				int secondsToCash = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenNowSecPerCash(tableNode);
				if (rewardBox.startTimeUTC == 0)
				{
					requireCash = MonoSingleton<B1GameClient>.Instance.InfinityMode.CalcCrystalCount(unlockTime, secondsToCash);
				}
				else if (rewardBox.GetState() != B1InfinityModeData.RewardBox.RewardBoxState.Unlocked)
				{
					int remainTimeSec = (int)rewardBox.GetRemainTimeSec(timeNowUtc, unlockTime);
					requireCash = MonoSingleton<B1GameClient>.Instance.InfinityMode.CalcCrystalCount(remainTimeSec, secondsToCash);
				}
				// Cash is checked only when the box costs something; it is deducted after the
				// rewards are granted.
				if (requireCash > 0 && requireCash > MonoSingleton<B1GameClient>.Instance.Player.GetCash())
				{
					callback(B1GameResultCode.Player_CashShortage, null);
					return;
				}
				int[] itemTypeIndexList1 = B1DataNodeHelper.GetInfinityModeRewardBoxTableFirstFixedItemTypeIndexList(tableNode);
				int[] itemTypeIndexList2 = B1DataNodeHelper.GetInfinityModeRewardBoxTableAlmostRewardTypeIndexList(tableNode);
				int[] itemTypeIndexList3 = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardTypeIndexList(tableNode);
				int[] itemTypeRatioList3 = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardTypeRatioList(tableNode);
				uint goldItemTableId = B1DataNodeHelper.GetInfinityModeRewardBoxTableGoldItemTableId(tableNode);
				uint cashItemTableId = B1DataNodeHelper.GetInfinityModeRewardBoxTableCashItemTableId(tableNode);
				B1FixedRandomData rewardBoxOpenFixedRandomData = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetInfinityPointRewardBoxOpenFixedRandomData(infinityModeRewardBoxSlotIndex);
				List<int> itemTypeIndexList = B1GlobalStaticValue.TempIntList;
				itemTypeIndexList.Clear();
				for (int j = 0; j < itemTypeIndexList2.Length; j++)
				{
					itemTypeIndexList.Add(itemTypeIndexList2[j]);
				}
				int itemTypeIndex = 0;
				// The extra type follows the first-fixed list by how many boxes of this table id
				// were opened, then a weighted pick once that list is used up.
				int rewardBoxOpenedCount = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBoxOpenedCount(rewardBox.rewardBoxTableId);
				if (rewardBoxOpenedCount < itemTypeIndexList1.Length)
				{
					itemTypeIndex = itemTypeIndexList1[rewardBoxOpenedCount];
				}
				else
				{
					int randomIndex = B1GlobalHelper.SelectIndexByProbability(itemTypeRatioList3, rewardBoxOpenFixedRandomData);
					itemTypeIndex = itemTypeIndexList3[randomIndex];
				}
				itemTypeIndexList.Add(itemTypeIndex);
				for (int itemTypeIndexCountId = 0; itemTypeIndexCountId < itemTypeIndexList.Count; itemTypeIndexCountId++)
				{
					int itemTypeIndex2 = itemTypeIndexList[itemTypeIndexCountId];
					B1DataNode rewardBoxTypeTableNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxTypeNode(tableNode, itemTypeIndex2);
					bool isRankPointBaseReward = B1DataNodeHelper.GetInfinityModeRewardBoxTableIsRankPointBaseReward(rewardBoxTypeTableNode);
					uint addItemTableId = 0u;
					int addItemCount = 0;
					if (isRankPointBaseReward)
					{
						addItemTableId = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardItemTableId(rewardBoxTypeTableNode);
						int[] rankPointRewardItemCountSectionRatioList = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardItemCountSectionRatioList(rewardBoxTypeTableNode);
						int[] rankPointRewardItemStartCountList = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardItemStartCountList(rewardBoxTypeTableNode);
						int[] rankPointRewardItemEndCountList = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardItemEndCountList(rewardBoxTypeTableNode);
						int[] rankPointRewardRankPointList = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardRankPointList(rewardBoxTypeTableNode);
						int bestGameScore = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetBestGameScore();
						int rankPointIndex = 0;
						// Finds the highest threshold the best score reaches, defaulting to index
						// 0 when none is reached.
						for (int j = rankPointRewardRankPointList.Length - 1; j >= 0; j--)
						{
							if (bestGameScore >= rankPointRewardRankPointList[j])
							{
								rankPointIndex = j;
								break;
							}
						}
						// Count range: the minimum is the start count at that rank index, and a
						// weighted section picks the maximum. Example: rank index 4, 4 sections
						// and section 1 give 4 × 2 / 4 = 2, so the maximum is end count 2. The
						// section draw uses global random, the count the box's random data.
						int adjustItemMinCount = rankPointRewardItemStartCountList[rankPointIndex];
						int sectionIndex = B1GlobalHelper.SelectIndexByProbability(rankPointRewardItemCountSectionRatioList);
						int sectionRateIndex = (int)((float)rankPointIndex * ((float)(sectionIndex + 1) / (float)rankPointRewardItemCountSectionRatioList.Length));
						int adjustItemMaxCount = rankPointRewardItemEndCountList[sectionRateIndex];
						addItemCount = rewardBoxOpenFixedRandomData.GetRandom(adjustItemMinCount, adjustItemMaxCount);
					}
					else
					{
						isRankPointBaseReward = B1DataNodeHelper.GetInfinityModeRewardBoxTableIsRankPointBaseReward(rewardBoxTypeTableNode);
						bool selectRewardItemRandomRatio = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemRandomRatio(rewardBoxTypeTableNode);
						uint[] itemTableIdList = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemTableIdList(rewardBoxTypeTableNode);
						// Random-ratio types pick any listed item and a count within the
						// start..end range; otherwise a weighted item index chooses both item and
						// count from parallel lists.
						if (selectRewardItemRandomRatio)
						{
							int randomItemIndex = rewardBoxOpenFixedRandomData.GetRandom(0, itemTableIdList.Length - 1);
							addItemTableId = itemTableIdList[randomItemIndex];
							int itemCountMin = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemStartCount(rewardBoxTypeTableNode);
							int itemCountMax = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemEndCount(rewardBoxTypeTableNode);
							addItemCount = rewardBoxOpenFixedRandomData.GetRandom(itemCountMin, itemCountMax);
						}
						else
						{
							int[] itemSlotRatioList = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemRatioList(rewardBoxTypeTableNode);
							int randomItemIndex = B1GlobalHelper.SelectIndexByProbability(itemSlotRatioList, rewardBoxOpenFixedRandomData);
							if (randomItemIndex >= itemTableIdList.Length)
							{
								B1DebugHelper.LogError("itemTypeIndex : " + itemTypeIndex.ToString() + "selectedRewardItemIndex : " + randomItemIndex.ToString());
							}
							addItemTableId = itemTableIdList[randomItemIndex];
							int[] itemCountList = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemCountList(rewardBoxTypeTableNode);
							addItemCount = itemCountList[randomItemIndex];
						}
					}
					B1ItemData addItem = null;
					bool addItemStackable = B1DataNodeHelper.GetItemStackEnable(addItemTableId);
					if (addItemStackable)
					{
						addItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(addItemTableId);
					}
					// A new gold or cash item is not put in inventory; its amount is credited to
					// the player below.
					if (addItem == null)
					{
						addItem = new B1ItemData(addItemTableId, rewardBoxOpenFixedRandomData);
						if (goldItemTableId != addItem.GetTableId() && cashItemTableId != addItem.GetTableId())
						{
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(addItem, true);
						}
					}
					if (addItem.GetStackEnable())
					{
						addItem.IncreaseStackCount(addItemCount);
					}
					this._gachaItems.Add(addItem);
					this._gachaItemCounts.Add(addItemCount);
					// Gold and cash are credited from the item's stack count after the increase.
					if (addItem.GetTableId() == goldItemTableId)
					{
						MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(addItem.GetStackCount());
					}
					else if (addItem.GetTableId() == cashItemTableId)
					{
						MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(addItem.GetStackCount());
					}
				}
				// The box slot is freed before cash is charged; analytics labels exist only for
				// box table ids 1 to 4.
				MonoSingleton<B1GameClient>.Instance.InfinityMode.RemoveOpenedRewardBox(infinityModeRewardBoxSlotIndex);
				if (requireCash > 0)
				{
					bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(requireCash);
					if (rewardBox.rewardBoxTableId == 1u)
					{
						MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("InfiBoxOpenNow1", requireCash);
					}
					else if (rewardBox.rewardBoxTableId == 2u)
					{
						MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("InfiBoxOpenNow2", requireCash);
					}
					else if (rewardBox.rewardBoxTableId == 3u)
					{
						MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("InfiBoxOpenNow3", requireCash);
					}
					else if (rewardBox.rewardBoxTableId == 4u)
					{
						MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("InfiBoxOpenNow4", requireCash);
					}
				}
				uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("InfinityModeRewardBoxOpen");
				MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 1, 0, -1, -1, -1);
				MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				callback(result, this._gachaItems);
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Shortens an unlocking box after an ad by moving its start time earlier. Seconds convert to
	/// .NET ticks at 10,000,000 per second, so 600 seconds move it 6,000,000,000 ticks. A box in
	/// another state is unchanged, yet the save and, for slots 0 to 3, the ad record still happen.
	/// </summary>
	public void TryInfinityModeRewardBoxReduceTime(int infinityModeRewardBoxSlotIndex, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long utcTime)
		{
			if (result == B1GameResultCode.Success)
			{
				B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(infinityModeRewardBoxSlotIndex);
				if (rewardBox == null)
				{
					callback(B1GameResultCode.InfinityMode_NotExist_RewardBox);
					return;
				}
				B1InfinityModeData.RewardBox.RewardBoxState state = rewardBox.GetState();
				if (state == B1InfinityModeData.RewardBox.RewardBoxState.Unlocking && rewardBox.startTimeUTC > 0L)
				{
					// The box table node is looked up by the box's table id.
					B1DataNode tableNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNodeHelper.GetInfinityModeRewardBoxTable(), rewardBox.rewardBoxTableId);
					int reduceTimeSec = B1DataNodeHelper.GetInfinityModeRewardBoxTableAdsReduceTimeSec(tableNode);
					long reduceTimeTick = (long)reduceTimeSec * 10000000L;
					rewardBox.startTimeUTC -= reduceTimeTick;
				}
				MonoSingleton<B1GameClient>.Instance.Save();
				switch (infinityModeRewardBoxSlotIndex)
				{
				case 0:
					MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiBoxReduceTime1", 1);
					break;
				case 1:
					MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiBoxReduceTime2", 1);
					break;
				case 2:
					MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiBoxReduceTime3", 1);
					break;
				case 3:
					MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiBoxReduceTime4", 1);
					break;
				}
				callback(result);
			}
			else
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Sets the player's three team slots, where uint.MaxValue marks an empty slot. Two equal
	/// non-empty ids make the request invalid and leave the team unchanged, yet Success is still
	/// reported. Example: (5, 5, empty) is ignored; (empty, empty, 7) is stored.
	/// </summary>
	public void TryPlayerTeamSetting(uint firstChrTableId, uint secondChrTableId, uint thirdChrTableId, CallbackGameResultCode callback)
	{
		bool isValid = true;
		if ((firstChrTableId != uint.MaxValue && secondChrTableId != uint.MaxValue && firstChrTableId == secondChrTableId) || (firstChrTableId != uint.MaxValue && thirdChrTableId != uint.MaxValue && firstChrTableId == thirdChrTableId) || (secondChrTableId != uint.MaxValue && thirdChrTableId != uint.MaxValue && secondChrTableId == thirdChrTableId))
		{
			isValid = false;
		}
		if (isValid)
		{
			MonoSingleton<B1GameClient>.Instance.Player.SetTeamCharacterTableId(0, firstChrTableId);
			MonoSingleton<B1GameClient>.Instance.Player.SetTeamCharacterTableId(1, secondChrTableId);
			MonoSingleton<B1GameClient>.Instance.Player.SetTeamCharacterTableId(2, thirdChrTableId);
			MonoSingleton<B1GameClient>.Instance.Save();
		}
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Resets an adventure stage's play count for cash. A count already at 0 returns Success
	/// without charge; the stage's reset count must be below the table maximum, and the price
	/// depends on that count and the difficulty.
	/// </summary>
	public void TryAdventureModeStagePlayCountReset(int areaIndex, int difficultyIndex, int stageIndex, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				MonoSingleton<B1GameClient>.Instance.AdventureMode.UpdateDailyReset(timeNowUtc);
				int currPlayCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount(areaIndex, difficultyIndex, stageIndex);
				if (currPlayCount == 0)
				{
					callback(B1GameResultCode.Success);
					return;
				}
				int playCountResetCountMax = B1DataNodeHelper.GetAdventureModePlayCountResetTableResetCountMax();
				int resetCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCountResetCount(areaIndex, difficultyIndex, stageIndex);
				if (resetCount >= playCountResetCountMax)
				{
					callback(B1GameResultCode.AdventureMode_PlayCountResetMax);
					return;
				}
				int usePrice = B1DataNodeHelper.GetAdventureModePlayCountResetTablePrice(resetCount, difficultyIndex);
				if (usePrice > MonoSingleton<B1GameClient>.Instance.Player.GetCash())
				{
					callback(B1GameResultCode.Player_CashShortage);
					return;
				}
				MonoSingleton<B1GameClient>.Instance.AdventureMode.ResetPlayCount(areaIndex, difficultyIndex, stageIndex);
				MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(usePrice);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("AdvModePlayTicket", usePrice);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Claims rank reward rankRewardIndex of an area and difficulty with no time request. The
	/// difficulty data must exist, the total rank count must reach the condition, the reward must
	/// be unclaimed and inventory must have room. Inventory items are stored, gold and cash items
	/// credited by count, and the reward marked before saving.
	/// </summary>
	public void TryAdventureModeRankRewardAcquire(int areaIndex, int difficultyIndex, int rankRewardIndex, CallbackTryAdventureModeStageEnd callback)
	{
		B1DataNode rankRewardNode = B1DataNodeHelper.GetAdventureModeRankRewardTableRankRewardNode(areaIndex, difficultyIndex);
		uint[] rewardItemIdList = B1DataNodeHelper.GetAdventureModeRankRewardTableRewardItemTableIdList(rankRewardNode, rankRewardIndex);
		int[] rewardItemCountList = B1DataNodeHelper.GetAdventureModeRankRewardTableRewardItemCountList(rankRewardNode, rankRewardIndex);
		int conditionRankCount = B1DataNodeHelper.GetAdventureModeRankRewardTableRankCount(rankRewardNode, rankRewardIndex);
		int curRankCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetDifficultyTotalRankCount(areaIndex, difficultyIndex);
		uint goldItemTableId = B1DataNodeHelper.GetAdventureModeRankRewardTableGoldItemTableId(rankRewardNode);
		uint cashItemTableId = B1DataNodeHelper.GetAdventureModeRankRewardTableCashItemTableId(rankRewardNode);
		B1AdventureModeData.AdvDifficultyData difficultyData = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetDifficultyData(areaIndex, difficultyIndex);
		bool isAlreadyRewarded = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankRewardAcquired(areaIndex, difficultyIndex, rankRewardIndex);
		if (difficultyData == null || curRankCount < conditionRankCount || isAlreadyRewarded)
		{
			callback(B1GameResultCode.AdventureMode_RankReward_InvalidAcquireCondition, null);
		}
		else if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
		{
			callback(B1GameResultCode.AdventureMode_RankReward_ItemInvenMax, null);
		}
		else
		{
			this._rewardItems.Clear();
			for (int i = 0; i < rewardItemIdList.Length; i++)
			{
				uint addItemTableId = rewardItemIdList[i];
				int addItemCount = rewardItemCountList[i];
				bool addItemStackable = B1DataNodeHelper.GetItemStackEnable(addItemTableId);
				B1ItemData addItem = null;
				if (addItemStackable)
				{
					addItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(addItemTableId);
				}
				if (addItem == null)
				{
					addItem = new B1ItemData(addItemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
					// Items that are not inventory items are never stored; gold and cash among
					// them are credited below by the listed count.
					if (addItem.IsInvenItem())
					{
						MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(addItem, true);
					}
				}
				if (addItem.GetStackEnable())
				{
					addItem.IncreaseStackCount(addItemCount);
				}
				if (!addItem.IsInvenItem())
				{
					if (goldItemTableId == addItem.GetTableId())
					{
						MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(addItemCount);
					}
					else if (cashItemTableId == addItem.GetTableId())
					{
						MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(addItemCount);
					}
				}
				this._rewardItems.Add(new KeyValuePair<B1ItemData, int>(addItem, addItemCount));
			}
			MonoSingleton<B1GameClient>.Instance.AdventureMode.SetRankRewardAcquired(areaIndex, difficultyIndex, rankRewardIndex, true);
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.Success, this._rewardItems);
		}
	}

	/// <summary>
	/// Scratch list used two ways: TryItemEnchant caches the resource item found for each resource
	/// slot by index, and TryRequestItemEvolve copies the selection into it and removes each
	/// matched item.
	/// </summary>
	private List<B1ItemData> _resourceItemArray = new List<B1ItemData>();

	/// <summary>
	/// Enchants an item one level, or repeatedly when enchantMaxEnable, at the server time. Each
	/// step needs the enchant level below both the item level and its max, gold for the target
	/// level's price and every resource slot's count in inventory. A first-step failure returns its
	/// code; later failures stop the loop and the call succeeds. Example: level 5, enchant 2, gold
	/// for two steps end at enchant 4.
	/// </summary>
	public void TryItemEnchant(B1ItemData enchantItem, bool enchantMaxEnable, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				bool canEnchant = enchantItem.GetEnchantEnable();
				if (!canEnchant)
				{
					callback(B1GameResultCode.Item_Enchant_NotEnchantEnable);
					return;
				}
				if (enchantItem.GetEnchantLevel() >= enchantItem.GetMaxEnchantLevel())
				{
					callback(B1GameResultCode.Item_Enchant_LevelMax);
					return;
				}
				int tryCount = 0;
				this._resourceItemArray.Clear();
				int usePriceSum = 0;
				B1DataNode enchantNode = B1DataNodeHelper.GetItemEnchantTableEnchantNode(enchantItem.GetEnchantLinkId());
				while (true)
				{
					if (enchantItem.GetEnchantLevel() >= enchantItem.GetLevel() || enchantItem.GetEnchantLevel() >= enchantItem.GetMaxEnchantLevel())
					{
						if (tryCount == 0)
						{
							callback(B1GameResultCode.Item_Enchant_LevelMax);
							return;
						}
						break;
					}
					bool isMax = enchantItem.IsMaxEnchantState();
					// At the max enchant state the current level's row sets the price instead of
					// the next level's.
					int toLevel = (!isMax) ? (enchantItem.GetEnchantLevel() + 1) : enchantItem.GetEnchantLevel();
					B1DataNode indexNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(enchantNode, toLevel);
					int resultGold = B1DataNodeHelper.GetItemEnchantTableEnchantPrice(indexNode);
					if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < resultGold)
					{
						if (tryCount == 0)
						{
							callback(B1GameResultCode.Player_GoldShortage);
							return;
						}
						break;
					}
					else
					{
						bool isEnoughResource = true;
						int resourceItemKindCount = B1DataNodeHelper.GetItemEnchantTableResourceItemSlotCount();
						// Each resource slot with a non-zero count is resolved once per call and
						// cached by slot index, so later steps reuse the same stack.
						for (int resourceItemSlotIndex = 0; resourceItemSlotIndex < resourceItemKindCount; resourceItemSlotIndex++)
						{
							int consumeResourceItemCount = B1DataNodeHelper.GetItemEnchantTableResourceItemCount(indexNode, resourceItemSlotIndex);
							if (consumeResourceItemCount > 0)
							{
								if (resourceItemSlotIndex >= this._resourceItemArray.Count)
								{
									this._resourceItemArray.Add(null);
								}
								B1ItemData findItemData = this._resourceItemArray[resourceItemSlotIndex];
								if (findItemData == null)
								{
									uint resultResourceItemTableId = B1DataNodeHelper.GetItemEnchantTableResourceItemTableId(indexNode, resourceItemSlotIndex);
									findItemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(resultResourceItemTableId);
									if (findItemData != null)
									{
										this._resourceItemArray[resourceItemSlotIndex] = findItemData;
									}
								}
								if (findItemData == null || findItemData.GetStackCount() < consumeResourceItemCount)
								{
									isEnoughResource = false;
									break;
								}
							}
						}
						if (!isEnoughResource)
						{
							if (tryCount == 0)
							{
								callback(B1GameResultCode.Item_Enchant_ResourceItemShortage);
								return;
							}
							break;
						}
						else
						{
							// Refused when no slot required any resource.
							bool hasCandidate = false;
							for (int i = 0; i < this._resourceItemArray.Count; i++)
							{
								if (this._resourceItemArray[i] != null)
								{
									hasCandidate = true;
									break;
								}
							}
							if (!hasCandidate)
							{
								if (tryCount == 0)
								{
									callback(B1GameResultCode.Item_Enchant_ResourceItemShortage);
									return;
								}
								break;
							}
							else
							{
								// Spends each cached resource by this level's count, then the
								// gold, and raises the enchant level by one.
								for (int resourceItemSlotIndex2 = 0; resourceItemSlotIndex2 < this._resourceItemArray.Count; resourceItemSlotIndex2++)
								{
									B1ItemData findItemData2 = this._resourceItemArray[resourceItemSlotIndex2];
									int consumeResourceItemCount2 = B1DataNodeHelper.GetItemEnchantTableResourceItemCount(indexNode, resourceItemSlotIndex2);
									findItemData2.DecreaseStackCount(consumeResourceItemCount2, true);
								}
								MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(resultGold);
								enchantItem.IncreaseEnchantLevel();
								tryCount++;
								usePriceSum += resultGold;
								if (!enchantMaxEnable)
								{
									break;
								}
							}
						}
					}
				}
				// The ItemEnchant quest counts the steps taken, and analytics records the total
				// gold over all steps.
				if (tryCount > 0)
				{
					uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("ItemEnchant");
					int count = tryCount;
					int count2 = 0;
					MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, count, count2, -1, -1, -1);
				}
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("ItemEnchant", usePriceSum);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Evolves an item at its max level using selected resources. The selection must have exactly
	/// the table's resource count; each table resource removes one matching item from a copy of the
	/// selection, so any leftover means a wrong selection. A stack requirement not met in inventory
	/// stops matching early, which also leaves items over. Example: table A, B with selection [A,
	/// A] leaves one A and is refused.
	/// </summary>
	public void TryRequestItemEvolve(B1ItemData evolveItem, List<B1ItemData> evolveResrouceItemList, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				if (evolveItem.IsMaxEvolveState())
				{
					callback(B1GameResultCode.Item_Evolve_MaxEvolveState);
					return;
				}
				if (evolveItem.GetLevel() < evolveItem.GetMaxLevel())
				{
					callback(B1GameResultCode.Item_Evolve_NotEnoughLevel);
					return;
				}
				if (evolveResrouceItemList == null || evolveResrouceItemList.Count == 0)
				{
					callback(B1GameResultCode.Item_Evolve_NeedResourceSelect);
					return;
				}
				uint linkId = evolveItem.GetEvolveLinkID();
				B1DataNode evolveNode = B1DataNodeHelper.GetItemEvolveTableEvolveNode(linkId);
				int resourceKindCount = B1DataNodeHelper.GetItemEvolveTableResourceItemCount(evolveNode);
				if (evolveResrouceItemList.Count != resourceKindCount)
				{
					callback(B1GameResultCode.Item_Evolve_NeedResourceSelect);
					return;
				}
				this._resourceItemArray.Clear();
				this._resourceItemArray.AddRange(evolveResrouceItemList);
				for (int i = 0; i < resourceKindCount; i++)
				{
					uint resourceId = B1DataNodeHelper.GetItemEvolveTableResourceItemTableId(evolveNode, i);
					if (resourceId != 0u)
					{
						int resourceStackCount = B1DataNodeHelper.GetItemEvolveTableResourceItemStackCount(evolveNode, i);
						if (resourceStackCount > 0)
						{
							B1ItemData resourceStackItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(resourceId);
							if (resourceStackItem == null || resourceStackCount > resourceStackItem.GetStackCount())
							{
								break;
							}
						}
						for (int j = 0; j < this._resourceItemArray.Count; j++)
						{
							if (this._resourceItemArray[j].GetTableId() == resourceId)
							{
								this._resourceItemArray.RemoveAt(j);
								break;
							}
						}
					}
				}
				if (this._resourceItemArray.Count != 0)
				{
					callback(B1GameResultCode.Item_Evolve_NotEnoughResourceItems);
					return;
				}
				// Resources may not be equipped and may not be the item being evolved.
				for (int i = 0; i < evolveResrouceItemList.Count; i++)
				{
					if (evolveResrouceItemList[i].GetEquipped())
					{
						callback(B1GameResultCode.Item_Evolve_ResourceItemEquipped);
						return;
					}
					if (evolveResrouceItemList[i] == evolveItem)
					{
						callback(B1GameResultCode.Item_Evolve_ResourceItemDuplicated);
						return;
					}
				}
				int usePrice = B1DataNodeHelper.GetItemEvolveTablePrice(evolveNode);
				if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < usePrice)
				{
					callback(B1GameResultCode.Player_GoldShortage);
					return;
				}
				// A next grade-plus level is taken first; otherwise the item becomes the table's
				// result id and its options are rebuilt from the game random data.
				if (evolveItem.HasNextGradePlusLevel())
				{
					evolveItem.SetGradePlusLevel(evolveItem.GetGradePlusLevel() + 1);
				}
				else
				{
					uint nextTableId = B1DataNodeHelper.GetItemEvolveTableEvolveResultItemTableId(evolveNode);
					evolveItem.SetGradeEvolveResultItemTableId(nextTableId);
					evolveItem.CreateOptionList(MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
				}
				MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(usePrice);
				int decreaseArcStone = 0;
				// Stackable resources lose the row's stack count and are deselected; other
				// resources leave inventory. The stack total goes to analytics.
				for (int i = 0; i < evolveResrouceItemList.Count; i++)
				{
					if (evolveResrouceItemList[i].GetStackEnable())
					{
						for (int j = 0; j < resourceKindCount; j++)
						{
							uint resourceId = B1DataNodeHelper.GetItemEvolveTableResourceItemTableId(evolveNode, j);
							if (resourceId == evolveResrouceItemList[i].GetTableId())
							{
								int resourceStackCount = B1DataNodeHelper.GetItemEvolveTableResourceItemStackCount(evolveNode, j);
								evolveResrouceItemList[i].DecreaseStackCount(resourceStackCount, true);
								evolveResrouceItemList[i].SetSelected(false);
								decreaseArcStone += resourceStackCount;
								break;
							}
						}
					}
					else
					{
						MonoSingleton<B1GameClient>.Instance.ItemInven.RemoveItem(evolveResrouceItemList[i]);
					}
				}
				MonoSingleton<B1AnalyticsManager>.Instance.RecordArcstoneUse("EquipEvolve", decreaseArcStone);
				uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("ItemEvolve");
				MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 1, 0, -1, -1, -1);
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("ItemEvolve", usePrice);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Composes a new item from resources. Checks run in turn: non-empty list, known compose id,
	/// exact resource count, every resource of the table grade and an allowed type, then cash for
	/// price type 1 or gold otherwise. The result id follows a fixed list by this compose id's
	/// lifetime count, else a weighted type pick. The item is added before payment and resource
	/// removal.
	/// </summary>
	public void TryItemCompose(int itemComposeTableIndex, List<B1ItemData> composeResrouceItemList, CallbackTryItemCompose callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				if (composeResrouceItemList == null || composeResrouceItemList.Count == 0)
				{
					callback(B1GameResultCode.Item_Compose_NotExistResourceItems, null);
				}
				else
				{
					B1DataNode composeNode = B1DataNodeHelper.GetItemComposeTableComposeNode(itemComposeTableIndex);
					if (composeNode == null)
					{
						callback(B1GameResultCode.Item_Compose_InvalidComposeID, null);
					}
					else
					{
						int resourceCount = B1DataNodeHelper.GetItemComposeTableResourceItemCount(composeNode);
						if (resourceCount != composeResrouceItemList.Count)
						{
							callback(B1GameResultCode.Item_Compose_NotEnoughResourceItems, null);
						}
						else
						{
							int resourceGrade = B1DataNodeHelper.GetItemComposeTableResourceItemGrade(composeNode);
							int[] resourceTypeList = B1DataNodeHelper.GetItemComposeTableResourceItemTypeList(composeNode);
							for (int i = 0; i < composeResrouceItemList.Count; i++)
							{
								if (composeResrouceItemList[i].GetGrade() != resourceGrade)
								{
									callback(B1GameResultCode.Item_Compose_InvalidResourceItems, null);
									return;
								}
								bool valid = false;
								for (int j = 0; j < resourceTypeList.Length; j++)
								{
									if (composeResrouceItemList[i].GetItemType() == resourceTypeList[j])
									{
										valid = true;
										break;
									}
								}
								if (!valid)
								{
									callback(B1GameResultCode.Item_Compose_InvalidResourceItems, null);
									return;
								}
							}
							int priceType = B1DataNodeHelper.GetItemComposeTablePriceType(composeNode);
							int usePrice = B1DataNodeHelper.GetItemComposeTablePrice(composeNode);
							if (priceType == 1)
							{
								if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < usePrice)
								{
									callback(B1GameResultCode.Player_CashShortage, null);
									return;
								}
							}
							else if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < usePrice)
							{
								callback(B1GameResultCode.Player_GoldShortage, null);
								return;
							}
							uint composeTableId = B1DataNodeHelper.GetItemComposeTableID(composeNode);
							int composeCount = MonoSingleton<B1GameClient>.Instance.PlayerStatisticData.GetItemComposeCount(composeTableId);
							uint[] fixedItemTableIdList = B1DataNodeHelper.GetItemComposeTableFixedItemTableIdList(composeNode);
							uint resultItemTableId = 0u;
							int resultItemPlusLevel = B1DataNodeHelper.GetItemComposeTableGradePlusLevel(composeNode);
							bool invenMaxLevelEnable = B1DataNodeHelper.GetItemComposeTableMaxLevelEnable(composeNode);
							// Random data is chosen per resource grade, at slot grade - 1.
							B1FixedRandomData randomData = MonoSingleton<B1GameClient>.Instance.GameData.GetItemComposeFixedRandomData(resourceGrade - 1);
							if (fixedItemTableIdList != null && composeCount < fixedItemTableIdList.Length)
							{
								resultItemTableId = fixedItemTableIdList[composeCount];
							}
							else
							{
								int[] itemTypeRatioList = B1DataNodeHelper.GetItemComposeTableItemTypeRatioList(composeNode);
								int findIndex = B1GlobalHelper.SelectIndexByProbability(itemTypeRatioList, randomData);
								uint[] resultItemPossibility = B1DataNodeHelper.GetItemComposeTableResourceItemTableIdList(composeNode, findIndex);
								// When the character inventory's slot count equals the table's
								// character id count, any candidate can be picked; otherwise items
								// bound to a character not in the inventory are dropped first.
								if (MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterSlotCount() == B1DataNodeHelper.GetCharacterIDCount())
								{
									int resultSlotIndex = randomData.GetRandom(0, resultItemPossibility.Length - 1);
									resultItemTableId = resultItemPossibility[resultSlotIndex];
								}
								else
								{
									List<uint> rankCandidateTableArray = B1GlobalStaticValue.TempUIntList;
									rankCandidateTableArray.Clear();
									for (int i = 0; i < resultItemPossibility.Length; i++)
									{
										uint requireCharTableId = B1DataNodeHelper.GetItemEquipCharacterID(resultItemPossibility[i]);
										if (requireCharTableId == 0u)
										{
											rankCandidateTableArray.Add(resultItemPossibility[i]);
										}
										else
										{
											int char_slot_count = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterSlotCount();
											for (int j = 0; j < char_slot_count; j++)
											{
												B1CharacterData invenCharData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterByInvenIndex(j);
												if (invenCharData.GetTableId() == requireCharTableId)
												{
													rankCandidateTableArray.Add(resultItemPossibility[i]);
													break;
												}
											}
										}
									}
									int resultSlotIndex2 = randomData.GetRandom(0, rankCandidateTableArray.Count - 1);
									resultItemTableId = rankCandidateTableArray[resultSlotIndex2];
								}
							}
							B1ItemData itemData = new B1ItemData(resultItemTableId, randomData);
							itemData.SetGradePlusLevel(resultItemPlusLevel);
							if (invenMaxLevelEnable)
							{
								itemData.SetLevel(itemData.GetMaxLevel());
							}
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
							if (priceType == 1)
							{
								MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(usePrice);
								MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("ItemCompose", usePrice);
							}
							else
							{
								MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(usePrice);
								MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("ItemCompose", usePrice);
							}
							for (int i = 0; i < composeResrouceItemList.Count; i++)
							{
								MonoSingleton<B1GameClient>.Instance.ItemInven.RemoveItem(composeResrouceItemList[i]);
							}
							// The count raised here is what indexes the fixed result list on the
							// next compose of this id.
							MonoSingleton<B1GameClient>.Instance.PlayerStatisticData.IncreaseItemComposeCount(composeTableId);
							uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("ItemCompose");
							MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 1, 0, -1, -1, -1);
							bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
							MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
							MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
							MonoSingleton<B1GameClient>.Instance.Save();
							callback(result, itemData);
						}
					}
				}
			}
			else
			{
				callback(result, null);
			}
		});
	}

	/// <summary>
	/// Extracts exp and enchant resources from an unequipped item, for gold or cash, then resets
	/// the item to level 1, enchant 0 and exp 0; the item itself stays in inventory.
	/// </summary>
	public void TryItemExtract(B1ItemData extractItem, bool extractTypeGold, CallbackTryItemExtract callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				if (extractItem.GetEquipped())
				{
					callback(B1GameResultCode.Item_Extract_ResourceItemEquipped);
				}
				else
				{
					B1DataNode parentNode = B1DataNodeHelper.GetItemExtractTableExtractNode(extractItem.GetGrade(), extractItem.GetGradePlusLevel());
					if (parentNode == null)
					{
						callback(B1GameResultCode.Item_Extract_InvalidResourceItem);
					}
					else
					{
						int resourceItemMinLevel = B1DataNodeHelper.GetItemExtractTableResourceItemMinLevel(parentNode);
						if (extractItem.GetLevel() < resourceItemMinLevel)
						{
							callback(B1GameResultCode.Item_Extract_ResourceItemMinLevel);
						}
						else
						{
							int priceCount = 0;
							if (extractTypeGold)
							{
								// Gold price grows with level and enchant. Example: base 1000, 50
								// per level and 200 per enchant at level 10 and enchant 3 give
								// 2100. The cash price is flat.
								priceCount = B1DataNodeHelper.GetItemExtractTableGoldPrice(parentNode);
								int goldPriceParLv = B1DataNodeHelper.GetItemExtractTableGoldPricePerLevel(parentNode);
								int goldPricePerEnchantLv = B1DataNodeHelper.GetItemExtractTableGoldPricePerEnchantLevel(parentNode);
								priceCount += extractItem.GetLevel() * goldPriceParLv;
								priceCount += extractItem.GetEnchantLevel() * goldPricePerEnchantLv;
								if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < priceCount)
								{
									callback(B1GameResultCode.Player_GoldShortage);
									return;
								}
							}
							else
							{
								priceCount = B1DataNodeHelper.GetItemExtractTableCashPrice(parentNode);
								if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < priceCount)
								{
									callback(B1GameResultCode.Player_CashShortage);
									return;
								}
							}
							// Total exp is the accumulated exp of the current level plus the
							// item's exp, scaled by the extract percent. Example: 2500 at 80%
							// gives 2000.
							B1DataNode enchantLinkNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(extractItem.GetEnchantLinkId(), extractItem.GetLevel());
							int exp = B1DataNodeHelper.GetItemEnchantTableLevelUpExpAccum(enchantLinkNode) + extractItem.GetExp();
							int extractPercent = 0;
							if (extractTypeGold)
							{
								extractPercent = B1DataNodeHelper.GetItemExtractTableGoldExtractPercent(parentNode);
							}
							else
							{
								extractPercent = B1DataNodeHelper.GetItemExtractTableCashExtractPercent(parentNode);
							}
							int realExp = Mathf.FloorToInt((float)exp * (float)extractPercent * 0.01f);
							int extractedExp = realExp;
							int[] resourceItemTypeList = B1DataNodeHelper.GetItemExtractTableResourceItemTypeList(parentNode);
							int resourceItemTypeIndex = -1;
							for (int i = 0; i < resourceItemTypeList.Length; i++)
							{
								if (extractItem.GetItemType() == resourceItemTypeList[i])
								{
									resourceItemTypeIndex = i;
									break;
								}
							}
							uint[] kindResourceItemIdList = B1DataNodeHelper.GetItemExtractTableExpItemTableIdList(parentNode, resourceItemTypeIndex);
							// Greedy split from the end of the exp item list. Example: exp values
							// [10, 100, 1000] and 2345 give 2, 3 and 4 items; the 5 left is
							// dropped because something was already paid.
							for (int i = kindResourceItemIdList.Length - 1; i >= 0; i--)
							{
								uint resultResourceItemTableId = kindResourceItemIdList[i];
								B1DataNode itemBaseNode = B1DataNodeHelper.GetItemNode(resultResourceItemTableId);
								int itemExp = B1DataNodeHelper.GetItemTableItemPower1(itemBaseNode);
								// As the preview shows it: exp under the smallest item, with none paid yet, is one of it.
								if (i == 0 && realExp > 0 && realExp < itemExp && realExp == extractedExp)
									realExp = itemExp;
								if (realExp >= itemExp)
								{
									int quantity = realExp / itemExp;
									realExp %= itemExp;
									bool resourceItemIsStackable = B1DataNodeHelper.GetItemStackEnable(resultResourceItemTableId);
									if (resourceItemIsStackable)
									{
										B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(resultResourceItemTableId);
										if (itemData == null)
										{
											itemData = new B1ItemData(resultResourceItemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
											MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
										}
										itemData.IncreaseStackCount(quantity);
									}
									else
									{
										for (int j = 0; j < quantity; j++)
										{
											B1ItemData itemData2 = new B1ItemData(resultResourceItemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
											MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData2, true);
										}
									}
								}
							}
							B1DataNode enchantNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(extractItem.GetEnchantLinkId(), extractItem.GetEnchantLevel());
							int enchantResourceMaxSlotCount = B1DataNodeHelper.GetItemEnchantTableResourceItemSlotCount();
							// Enchant resources return as the triangular sum 1 + … + n of the
							// row's count, scaled by the percent. Example: n = 4 gives 10, and 80%
							// of it gives 8.
							for (int k = enchantResourceMaxSlotCount - 1; k >= 0; k--)
							{
								int enchantResourceStackCount = B1DataNodeHelper.GetItemEnchantTableResourceItemCount(enchantNode, k);
								int realEnchantResourceStackCount = 0;
								for (int j = 1; j <= enchantResourceStackCount; j++)
								{
									realEnchantResourceStackCount += j;
								}
								int realEnchantResourceExp = Mathf.FloorToInt((float)realEnchantResourceStackCount * (float)extractPercent * 0.01f);
								if (realEnchantResourceExp > 0)
								{
									uint resultResourceItemTableId2 = B1DataNodeHelper.GetItemEnchantTableResourceItemTableId(enchantNode, k);
									bool resourceItemIsStackable2 = B1DataNodeHelper.GetItemStackEnable(resultResourceItemTableId2);
									if (resourceItemIsStackable2)
									{
										B1ItemData itemData3 = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(resultResourceItemTableId2);
										if (itemData3 == null)
										{
											itemData3 = new B1ItemData(resultResourceItemTableId2, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
											MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData3, true);
										}
										itemData3.IncreaseStackCount(realEnchantResourceExp);
									}
									else
									{
										for (int j = 0; j < realEnchantResourceExp; j++)
										{
											B1ItemData itemData4 = new B1ItemData(resultResourceItemTableId2, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
											MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData4, true);
										}
									}
								}
							}
							if (extractTypeGold)
							{
								MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(priceCount);
								MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("ItemExtract", priceCount);
							}
							else
							{
								MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(priceCount);
								MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("ItemExtract", priceCount);
							}
							// The item is reset only after payment, so all returned resources are
							// computed from its old level, enchant and exp.
							extractItem.SetLevel(1);
							extractItem.SetEnchantLevel(0);
							extractItem.SetExp(0);
							uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("ItemExtract");
							MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 1, 0, -1, -1, -1);
							bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
							MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
							MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
							MonoSingleton<B1GameClient>.Instance.Save();
							callback(result);
						}
					}
				}
			}
			else
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Adds enchant exp to a character from resource items of its required type. The price sums the
	/// next level row's price per resource grade. The gain sums each item's Power1, ×1.5 floored
	/// when a 0..100 random is at most the summed Power2, then climbs levels. Example: gain 250 and
	/// thresholds 100, 120, 150 give two levels with 30 left.
	/// </summary>
	public void TryRequestCharEnchant(B1CharacterData enchantCahracter, List<B1ItemData> enchantResrouceItemList, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				if (enchantCahracter.IsMaxEnchanted())
				{
					callback(B1GameResultCode.Char_Enchant_EnchantLevelMax);
					return;
				}
				if (enchantResrouceItemList == null || enchantResrouceItemList.Count <= 0)
				{
					callback(B1GameResultCode.Char_Enchant_NeedResourceSelect);
					return;
				}
				int resourceItemType = B1DataNodeHelper.GetCharacterTableEnchantResourceItemType(enchantCahracter.GetTableId());
				for (int i = 0; i < enchantResrouceItemList.Count; i++)
				{
					B1ItemData checkItem = enchantResrouceItemList[i];
					if (resourceItemType != checkItem.GetItemType())
					{
						callback(B1GameResultCode.Char_Enchant_InvalidResources);
						return;
					}
				}
				int nextEnchantLevel = enchantCahracter.GetEnchantLevel() + 1;
				B1DataNode evolveNode = B1DataNodeHelper.GetCharacterEvolveTable();
				B1DataNode nextLinkNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveNode, enchantCahracter.GetGrade(), nextEnchantLevel);
				int sumPrice = 0;
				for (int i = 0; i < enchantResrouceItemList.Count; i++)
				{
					B1ItemData curItemdata = enchantResrouceItemList[i];
					int resoruceItemGrade = curItemdata.GetGrade();
					int curPrice = B1DataNodeHelper.GetCharacterEvolveTableEnchantPrice(nextLinkNode, resoruceItemGrade - 1);
					sumPrice += curPrice;
				}
				if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < sumPrice)
				{
					callback(B1GameResultCode.Player_GoldShortage);
					return;
				}
				int sumPower1 = 0;
				int sumPower2 = 0;
				for (int i = 0; i < enchantResrouceItemList.Count; i++)
				{
					B1ItemData curItemdata = enchantResrouceItemList[i];
					int itemPower1 = curItemdata.GetPower1();
					int itemPower2 = curItemdata.GetPower2();
					sumPower1 += itemPower1;
					sumPower2 += itemPower2;
				}
				int curEnchantExp = enchantCahracter.GetEnchantExp();
				int randVal = B1GlobalHelper.GetRandom(0, 100);
				bool isCritical = randVal <= sumPower2;
				int resultExp = 0;
				if (isCritical)
				{
					resultExp = curEnchantExp + Mathf.FloorToInt((float)sumPower1 * 1.5f);
				}
				else
				{
					resultExp = curEnchantExp + sumPower1;
				}
				int resultEnchantLevel = enchantCahracter.GetEnchantLevel();
				while (true)
				{
					nextEnchantLevel = resultEnchantLevel + 1;
					nextLinkNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveNode, enchantCahracter.GetGrade(), nextEnchantLevel);
					int nextMaxExp = B1DataNodeHelper.GetCharacterEvolveTableEnchantExp(nextLinkNode);
					if (resultExp >= nextMaxExp)
					{
						resultExp -= nextMaxExp;
						resultEnchantLevel++;
						// On reaching the max enchant level, leftover exp is dropped.
						if (resultEnchantLevel >= enchantCahracter.GetMaxEnchantLevel())
						{
							resultExp = 0;
							break;
						}
					}
					else
					{
						break;
					}
				}
				enchantCahracter.SetEnchantExp(resultExp);
				enchantCahracter.SetEnchantLevel(resultEnchantLevel);
				MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(sumPrice);
				int useCoumt = enchantResrouceItemList.Count;
				for (int i = 0; i < useCoumt; i++)
				{
					MonoSingleton<B1GameClient>.Instance.ItemInven.RemoveItem(enchantResrouceItemList[i]);
				}
				if (useCoumt > 0)
				{
					uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("CharEnchant");
					int count = useCoumt;
					int count2 = 0;
					MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, count, count2, -1, -1, -1);
				}
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("CharEnchant", sumPrice);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Raises a character's grade once its enchant level is at max. Resources come from the next
	/// grade's row at enchant 0, skipping ids 0 and uint.MaxValue. Each inventory item matching a
	/// required id with enough stack counts once; fewer matches than required ids is a shortage.
	/// Then grade rises, enchant resets to 0, gold is paid and each required id's first match is
	/// reduced.
	/// </summary>
	public void TryRequestCharEvolve(B1CharacterData evolveCharacter, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				if (evolveCharacter.GetGrade() >= evolveCharacter.GetMaxGrade())
				{
					callback(B1GameResultCode.Char_Evolve_GradeMax);
				}
				else if (evolveCharacter.GetEnchantLevel() < evolveCharacter.GetMaxEnchantLevel())
				{
					callback(B1GameResultCode.Char_Evolve_NotEnchantLevelMax);
				}
				else
				{
					int nextGrade = evolveCharacter.GetGrade() + 1;
					nextGrade = Mathf.Min(nextGrade, evolveCharacter.GetMaxGrade());
					B1DataNode evolveNode = B1DataNodeHelper.GetCharacterEvolveTable();
					B1DataNode linkNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveNode, nextGrade, 0);
					// Shared static scratch lists, cleared before use here.
					List<uint> reqResourcePossiblityItemArray = B1GlobalStaticValue.TempUIntList;
					List<int> reqResorceItemStackCountArray = B1GlobalStaticValue.TempIntList;
					reqResourcePossiblityItemArray.Clear();
					reqResorceItemStackCountArray.Clear();
					int reqResourceItemCount = B1DataNodeHelper.GetCharacterEvolveTableResourceItemSlotCount(linkNode);
					for (int i = 0; i < reqResourceItemCount; i++)
					{
						uint tableId = B1DataNodeHelper.GetCharacterEvolveTableResourceItemTableID(linkNode, i);
						if (tableId != 0u && tableId != uint.MaxValue)
						{
							reqResourcePossiblityItemArray.Add(tableId);
							int stackCount = B1DataNodeHelper.GetCharacterEvolveTableResourceItemStackCount(linkNode, i);
							reqResorceItemStackCountArray.Add(stackCount);
						}
					}
					List<B1ItemData> resultItemArray = B1GlobalStaticValue.TempItemList;
					resultItemArray.Clear();
					int itemCount = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount();
					for (int i = 0; i < itemCount; i++)
					{
						B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
						uint curTableId = itemData.GetTableId();
						for (int j = 0; j < reqResourcePossiblityItemArray.Count; j++)
						{
							if (curTableId == reqResourcePossiblityItemArray[j] && itemData.GetStackCount() >= reqResorceItemStackCountArray[j])
							{
								resultItemArray.Add(itemData);
								break;
							}
						}
					}
					if (resultItemArray.Count < reqResourcePossiblityItemArray.Count)
					{
						callback(B1GameResultCode.Char_Evolve_NotEnoughResources);
					}
					else
					{
						int usePrice = B1DataNodeHelper.GetCharacterEvolveTableEvolvePrice(linkNode);
						if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < usePrice)
						{
							callback(B1GameResultCode.Player_GoldShortage);
						}
						else
						{
							// A failed time request is reported by the outer else branch.
							evolveCharacter.IncreaseGrade();
							evolveCharacter.SetEnchantLevel(0);
							MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(usePrice);
							int decreaseArcStone = 0;
							for (int i = 0; i < reqResourcePossiblityItemArray.Count; i++)
							{
								uint reqItemTableId = reqResourcePossiblityItemArray[i];
								if (reqItemTableId != 0u && reqItemTableId != uint.MaxValue)
								{
									for (int j = 0; j < resultItemArray.Count; j++)
									{
										if (resultItemArray[j].GetTableId() == reqItemTableId)
										{
											int resourceStackCount = B1DataNodeHelper.GetCharacterEvolveTableResourceItemStackCount(linkNode, i);
											resultItemArray[j].DecreaseStackCount(resourceStackCount, true);
											decreaseArcStone += resourceStackCount;
											break;
										}
									}
								}
							}
							MonoSingleton<B1AnalyticsManager>.Instance.RecordArcstoneUse("CharEvolve", decreaseArcStone);
							uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("CharEvolve");
							MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 1, 0, -1, -1, -1);
							bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
							MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
							MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
							MonoSingleton<B1GameClient>.Instance.Save();
							MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("CharEvolve", usePrice);
							callback(result);
						}
					}
				}
			}
			else
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Levels a character with resource items of its required type. The gold price is the sum of
	/// GetUsePrice and the exp the sum of Power1, applied by LevelUp; resources leave inventory and
	/// the quest counts them.
	/// </summary>
	public void TryRequestCharLevelUp(B1CharacterData levelUpCahracter, List<B1ItemData> levelUpResrouceItemList, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				if (levelUpResrouceItemList == null || levelUpResrouceItemList.Count <= 0)
				{
					callback(B1GameResultCode.Char_LevelUp_NeedResourceSelect);
					return;
				}
				int resourceItemType = B1DataNodeHelper.GetCharacterTableLevelUpResourceItemType(levelUpCahracter.GetTableId());
				for (int i = 0; i < levelUpResrouceItemList.Count; i++)
				{
					B1ItemData checkItem = levelUpResrouceItemList[i];
					if (resourceItemType != checkItem.GetItemType())
					{
						callback(B1GameResultCode.Char_LevelUp_InvalidResources);
						return;
					}
				}
				if (levelUpCahracter.IsMaxLevel())
				{
					callback(B1GameResultCode.Item_Evolve_MaxEvolveState);
					return;
				}
				int sumPrice = 0;
				for (int i = 0; i < levelUpResrouceItemList.Count; i++)
				{
					B1ItemData curItemdata = levelUpResrouceItemList[i];
					int curPrice = curItemdata.GetUsePrice();
					sumPrice += curPrice;
				}
				if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < sumPrice)
				{
					callback(B1GameResultCode.Player_GoldShortage);
					return;
				}
				int sumExp = 0;
				for (int i = 0; i < levelUpResrouceItemList.Count; i++)
				{
					B1ItemData curItemdata = levelUpResrouceItemList[i];
					int itemExp = curItemdata.GetPower1();
					sumExp += itemExp;
				}
				int prevLevel = levelUpCahracter.GetLevel();
				bool isLevelChanged = levelUpCahracter.LevelUp(sumExp);
				if (isLevelChanged)
				{
					MonoSingleton<B1AnalyticsManager>.Instance.RecordCharacterLevel(levelUpCahracter.GetTableId(), prevLevel, levelUpCahracter.GetLevel());
				}
				MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("CharLevelUp", sumPrice);
				MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(sumPrice);
				int useCoumt = levelUpResrouceItemList.Count;
				for (int i = 0; i < useCoumt; i++)
				{
					MonoSingleton<B1GameClient>.Instance.ItemInven.RemoveItem(levelUpResrouceItemList[i]);
				}
				uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("CharLevelUpItemUse");
				MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, useCoumt, 0, -1, -1, -1);
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(isLevelChanged, true);
				MonoSingleton<B1GameClient>.Instance.Save();
			}
			callback(result);
		});
	}

	/// <summary>
	/// Buys shop entry shopTableId. An "OnlyOne" limit allows a single purchase. Gold or Cash
	/// prices are checked and deducted, and any other price type charges nothing. Gold goods
	/// progress the BuyGold quest and Shield goods add shield; other goods give nothing here. The
	/// buy count rises either way.
	/// </summary>
	public void TryShopBuy(uint shopTableId, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				string shopBuyLimitType = B1DataNodeHelper.GetShopBuyLimitType(shopTableId);
				if (shopBuyLimitType.Equals("OnlyOne"))
				{
					int buyCount2 = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(shopTableId);
					if (buyCount2 >= 1)
					{
						callback(B1GameResultCode.Shop_BuyCountLimmited);
						return;
					}
				}
				string priceType = B1DataNodeHelper.GetShopPriceType(shopTableId);
				int price = (int)B1DataNodeHelper.GetShopPrice(shopTableId);
				string takeGoodsType = B1DataNodeHelper.GetShopTakeGoodsType(shopTableId);
				int takeGoodsCount = B1DataNodeHelper.GetShopTakeGoodsCount(shopTableId);
				if (priceType.Equals("Gold"))
				{
					if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < price)
					{
						callback(B1GameResultCode.Player_GoldShortage);
						return;
					}
					MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(price);
				}
				else if (priceType.Equals("Cash"))
				{
					if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < price)
					{
						callback(B1GameResultCode.Player_CashShortage);
						return;
					}
					bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(price);
				}
				if (takeGoodsType.Equals("Gold"))
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(takeGoodsCount);
					uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("BuyGold");
					MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 1, 0, -1, -1, -1);
					bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				}
				else if (takeGoodsType.Equals("Shield"))
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(takeGoodsCount);
				}
				MonoSingleton<B1GameClient>.Instance.Shop.IncreaseBuyCount(shopTableId);
				MonoSingleton<B1GameClient>.Instance.Save();
			}
			callback(result);
		});
	}

	/// <summary>
	/// Marks a tutorial complete and saves; the result is always Success.
	/// </summary>
	public void TryTutorialComplete(uint tutorialTableID, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.Tutorial.TutorialComplete(tutorialTableID);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Marks a story complete and saves; the result is always Success.
	/// </summary>
	public void TryStoryComplete(uint storyTableID, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.Tutorial.StoryComplete(storyTableID);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Buys a character not yet owned. Gold is used only when it is not cash-only and its unlock
	/// stage is cleared; otherwise cash. The new character gets its start level, skill 0 at level
	/// 1, and default weapon and armor equipped directly, not through inventory. The conquest main
	/// reward drop table is flagged and rebuilt.
	/// </summary>
	public void TryCharacterBuyAsync(uint charTableId, CallbackGameResultCode callback)
	{
		bool hasChar = MonoSingleton<B1GameClient>.Instance.CharInven.HasCharacter(charTableId);
		if (hasChar)
		{
			callback(B1GameResultCode.Char_AleadyHas);
		}
		else
		{
			B1DataNode charTableNode = B1DataNodeHelper.GetCharacterNode(charTableId);
			int stageClearAreaIndex = B1DataNodeHelper.GetCharacterBuyConditionClearAreaIndex(charTableId);
			int stageClearDifficultyIndex = B1DataNodeHelper.GetCharacterBuyConditionClearDifficultyIndex(charTableId);
			int stageClearStageIndex = B1DataNodeHelper.GetCharacterBuyConditionClearStageIndex(charTableId);
			bool cashOnly = B1DataNodeHelper.GetCharacterBuyCashOnly(charTableNode);
			bool stageClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(stageClearAreaIndex, stageClearDifficultyIndex, stageClearStageIndex);
			if (!cashOnly && stageClear)
			{
				int priceGold = (int)B1DataNodeHelper.GetCharacterBuyPriceGold(charTableId);
				if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < priceGold)
				{
					callback(B1GameResultCode.Player_GoldShortage);
					return;
				}
				bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(priceGold);
			}
			else
			{
				int priceCash = (int)B1DataNodeHelper.GetCharacterBuyPriceCash(charTableId);
				if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < priceCash)
				{
					callback(B1GameResultCode.Player_CashShortage);
					return;
				}
				bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(priceCash);
			}
			B1CharacterData charData = new B1CharacterData(charTableId);
			int charStartLevel = B1DataNodeHelper.GetCharacterStartLevel(charData.GetTableId());
			charData.SetLevel(charStartLevel);
			charData.SetSkillLevel(0, 1);
			uint weaponItemTableId = B1DataNodeHelper.GetCharacterDefaultWeaponItemID(charData.GetTableId());
			B1ItemData weapon = new B1ItemData(weaponItemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
			bool UpdateEquip = charData.ItemEquip(weapon);
			uint armorItemTableId = B1DataNodeHelper.GetCharacterDefaultArmorItemID(charData.GetTableId());
			B1ItemData armor = new B1ItemData(armorItemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
			UpdateEquip = charData.ItemEquip(armor);
			MonoSingleton<B1GameClient>.Instance.CharInven.AddCharacter(charData);
			MonoSingleton<B1GameClient>.Instance.ConquestMode.SetNeedBuildMainRewardDropTable(true);
			MonoSingleton<B1GameClient>.Instance.ConquestMode.BuildMainRewardDropTable(true);
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.Success);
		}
	}

	/// <summary>
	/// Sets every owned character's level (capped at its max), grade and enchant level, and raises
	/// each skill whose required character level is met.
	/// </summary>
	public void TryAllCharLevelChange(int charLevel, int charGrade, int charEnchantLevel, CallbackGameResultCode callback)
	{
		for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterSlotCount(); i++)
		{
			B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterByInvenIndex(i);
			charLevel = Math.Min(charLevel, charData.GetMaxLevel());
			charData.SetLevel(charLevel);
			charData.SetGrade(charGrade);
			charData.SetEnchantLevel(charEnchantLevel);
			for (int j = 0; j < charData.GetSkillIDList().Length; j++)
			{
				int requireSkillCharLevel = B1DataNodeHelper.GetCharacterSkillRequireCharLevel(charData.GetSkillIDList()[j], charLevel);
				if (requireSkillCharLevel <= charLevel)
				{
					charData.SetSkillLevel(j, charLevel);
				}
			}
		}
		MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
		MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(true, true);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Strips each character's equipment, then equips four new items of the grade clamped to 1..5,
	/// one per equipment index, with level and enchant capped at the item's max. Stripped items are
	/// not returned to inventory.
	/// </summary>
	public void TryCheatEquipmentChange(int equipmentGrade, int equipmentLevel, int equipmentEnchantLevel, int equipmentGradePlusLevel, CallbackGameResultCode callback)
	{
		for (int j = 0; j < MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterSlotCount(); j++)
		{
			B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterByInvenIndex(j);
			List<B1ItemData> equippedItems = charData.GetEquippedItems();
			// Relies on RemoveEquipItem removing the item from the list GetEquippedItems returned;
			// otherwise this loop would not end.
			while (equippedItems.Count > 0)
			{
				B1ItemData data = equippedItems[0];
				charData.RemoveEquipItem(data);
			}
			equipmentGrade = Mathf.Clamp(equipmentGrade, 1, 5);
			for (int i = 0; i < 4; i++)
			{
				this._itemTableNodes.Clear();
				B1DataNodeHelper.GetItemDataNodesEquipmentOnly(this._itemTableNodes, i, charData.GetTableId(), equipmentGrade);
				B1DataNode itemTableNode = this._itemTableNodes[0];
				uint itemTableId = B1DataNodeHelper.GetUIntAttribute(itemTableNode, "ID");
				B1ItemData itemData = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
				equipmentLevel = Mathf.Min(equipmentLevel, itemData.GetMaxLevel());
				equipmentEnchantLevel = Mathf.Min(equipmentEnchantLevel, itemData.GetMaxEnchantLevel());
				itemData.SetLevel(equipmentLevel);
				itemData.SetEnchantLevel(equipmentEnchantLevel);
				itemData.SetGradePlusLevel(equipmentGradePlusLevel);
				itemData.CreateOptionList(MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
				charData.ItemEquip(itemData);
			}
		}
		MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
		MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(true, true);
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Feeds unequipped resource items into an item's level. The price sums GetUsePrice and the exp
	/// sums Power1. From the current level, each row's LevelUpExp is paid while the exp suffices.
	/// Example: level 3, exp 40 plus 200 and rows 100, 150 reach level 4 with 140 left. At max
	/// level the exp becomes 0.
	/// </summary>
	public void TryItemLevelUp(B1ItemData levelUpDestItem, List<B1ItemData> resourceItemList, CallbackGameResultCode callback)
	{
		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow(delegate(B1GameResultCode result, long timeNowUtc)
		{
			if (result == B1GameResultCode.Success)
			{
				if (levelUpDestItem.GetLevel() >= levelUpDestItem.GetMaxLevel())
				{
					callback(B1GameResultCode.Item_LevelUp_LevelMax);
					return;
				}
				if (resourceItemList.Count == 0)
				{
					callback(B1GameResultCode.Item_LevelUp_NotEnoughResourceItem);
					return;
				}
				for (int i = 0; i < resourceItemList.Count; i++)
				{
					if (resourceItemList[i].GetEquipped())
					{
						callback(B1GameResultCode.Item_LevelUp_NotUsableResourceItem);
						return;
					}
				}
				int usePrice = 0;
				int addExp = 0;
				for (int i = 0; i < resourceItemList.Count; i++)
				{
					usePrice += resourceItemList[i].GetUsePrice();
					addExp += resourceItemList[i].GetPower1();
				}
				if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < usePrice)
				{
					callback(B1GameResultCode.Player_GoldShortage);
					return;
				}
				int curLevel = levelUpDestItem.GetLevel();
				int maxLevel = levelUpDestItem.GetMaxLevel();
				B1DataNode enchantNode = B1DataNodeHelper.GetItemEnchantTableEnchantNode(levelUpDestItem.GetEnchantLinkId());
				B1DataNode indexNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(levelUpDestItem.GetEnchantLinkId(), maxLevel);
				B1DataNode indexCurNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(levelUpDestItem.GetEnchantLinkId(), levelUpDestItem.GetLevel());
				int maxExp = B1DataNodeHelper.GetIntAttribute(indexCurNode, "LevelUpExpAccum") + levelUpDestItem.GetExp() + addExp;
				int resultLevel = curLevel;
				int resultExp = levelUpDestItem.GetExp() + addExp;
				for (int i = curLevel; i < maxLevel; i++)
				{
					B1DataNode levelInfoNode = enchantNode.GetNode(i);
					int reqLevelExp = B1DataNodeHelper.GetIntAttribute(levelInfoNode, "LevelUpExp");
					if (resultExp >= reqLevelExp)
					{
						resultLevel++;
						resultExp -= reqLevelExp;
					}
					else
					{
						break;
					}
				}
				if (resultLevel >= maxLevel)
				{
					resultExp = 0;
				}
				levelUpDestItem.SetLevel(resultLevel);
				levelUpDestItem.SetExp(resultExp);
				int useCoumt = resourceItemList.Count;
				for (int i = 0; i < useCoumt; i++)
				{
					MonoSingleton<B1GameClient>.Instance.ItemInven.RemoveItem(resourceItemList[i]);
				}
				MonoSingleton<B1GameClient>.Instance.Player.DecreaseGold(usePrice);
				MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
				MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
				uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("ItemLevelUp");
				MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, useCoumt, 0, -1, -1, -1);
				bool atLeastQuestResetted = MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeNowUtc);
				MonoSingleton<B1GameClient>.Instance.Save();
				MonoSingleton<B1AnalyticsManager>.Instance.RecordGoldUse("ItemLevelUp", usePrice);
			}
			callback(result);
		});
	}

	/// <summary>
	/// Grants auto skill buff time: the ad duration when buyAds is true, else the cash duration
	/// after a balance check. The buff is applied before cash is deducted.
	/// </summary>
	public void TryAutoSkillBuffRecharge(bool buyAds, CallbackGameResultCode callback)
	{
		long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		if (buyAds)
		{
			MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("AutoSkill", 1);
			int reChargeTimeSec = B1DataNodeHelper.GetPlayerInfoTableAutoSkillBuffTimeSecAds(B1DataNodeHelper.GetPlayerInfoTable());
			MonoSingleton<B1GameClient>.Instance.Player.SetAutoSkillBuffTimeApply(reChargeTimeSec);
		}
		else
		{
			int price = B1DataNodeHelper.GetPlayerInfoTableAutoSkillBuffRechargePriceCash(B1DataNodeHelper.GetPlayerInfoTable());
			if (price > MonoSingleton<B1GameClient>.Instance.Player.GetCash())
			{
				callback(B1GameResultCode.Player_CashShortage);
				return;
			}
			int reChargeTimeSec = B1DataNodeHelper.GetPlayerInfoTableAutoSkillBuffTimeSecCash(B1DataNodeHelper.GetPlayerInfoTable());
			MonoSingleton<B1GameClient>.Instance.Player.SetAutoSkillBuffTimeApply(reChargeTimeSec);
			bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(price);
			MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("AutoSkillBuff", price);
		}
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Same flow for the auto replay buff: ad duration, or cash duration after a balance check.
	/// </summary>
	public void TryAutoReplayBuffRecharge(bool buyAds, CallbackGameResultCode callback)
	{
		long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		if (buyAds)
		{
			MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("AutoReplay", 1);
			int reChargeTimeSec = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffTimeSecAds(B1DataNodeHelper.GetPlayerInfoTable());
			MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayBuffTimeApply(reChargeTimeSec);
		}
		else
		{
			int price = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargePriceCash(B1DataNodeHelper.GetPlayerInfoTable());
			if (price > MonoSingleton<B1GameClient>.Instance.Player.GetCash())
			{
				callback(B1GameResultCode.Player_CashShortage);
				return;
			}
			int reChargeTimeSec = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffTimeSecCash(B1DataNodeHelper.GetPlayerInfoTable());
			MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayBuffTimeApply(reChargeTimeSec);
			bool isDecreaseSuccess = MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(price);
			MonoSingleton<B1AnalyticsManager>.Instance.RecordCrystalUse("AutoReplayBuff", price);
		}
		MonoSingleton<B1GameClient>.Instance.Save();
		callback(B1GameResultCode.Success);
	}

	/// <summary>
	/// Uploads to Google Play saved games after checking network and sign-in. The callback comes
	/// first, then success is recorded to analytics with the user's UUID.
	/// </summary>
	public void RequestCloudSaveGame(CallbackCloudSaveGameResult callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(B1GameResultCode.NetworkError, null);
		}
		else if (!MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn())
		{
			callback(B1GameResultCode.System_CloudSaveAndLoadNeedLogin, null);
		}
		else
		{
			MonoSingleton<B1GooglePlayGameManager>.Instance.SaveGame(delegate(GooglePlayResult result)
			{
				if (result.isSuccess)
				{
					callback(B1GameResultCode.System_CloudSaveSuccess, result);
					MonoSingleton<B1AnalyticsManager>.Instance.RecordCloudSaveOrLoad(MonoSingleton<B1GameClient>.Instance.User.GetUUID(), true);
				}
				else
				{
					callback(B1GameResultCode.System_CloudSaveFailed, result);
				}
			});
		}
	}

	/// <summary>
	/// Downloads the Google Play snapshot and writes its bytes over save.sav. It needs a titled
	/// snapshot with data; only the file changes, so Load must run before the data is used.
	/// </summary>
	public void RequestCloudLoadGame(CallbackCloudSaveGameResult callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(B1GameResultCode.NetworkError, null);
		}
		else if (!MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn())
		{
			callback(B1GameResultCode.System_CloudSaveAndLoadNeedLogin, null);
		}
		else
		{
			MonoSingleton<B1GooglePlayGameManager>.Instance.LoadGame(delegate(GP_SpanshotLoadResult result)
			{
				B1DebugHelper.Log("RequestCloudLoadGame LoadGame success : " + result.isSuccess);
				if (result.isSuccess)
				{
					if (result.Snapshot != null && result.Snapshot.meta != null && !string.IsNullOrEmpty(result.Snapshot.meta.Title) && result.Snapshot.bytes != null && result.Snapshot.bytes.Length > 0)
					{
						string saveFilePath2 = this.GetSaveFilePath();
						string savePath = B1StringHelper.StrBuilder.Append(saveFilePath2).Append("/save.sav").ToString();
						using (FileStream fs = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite))
						{
							fs.Write(result.Snapshot.bytes, 0, result.Snapshot.bytes.Length);
						}
						callback(B1GameResultCode.System_CloudLoadSuccess, result);
					}
					else
					{
						callback(B1GameResultCode.System_CloudLoadNotExistSavedData, result);
					}
				}
				else
				{
					callback(B1GameResultCode.System_CloudLoadFailed, result);
				}
			});
		}
	}

	/// <summary>
	/// iCloud upload with a network check but, unlike the Google Play path, no sign-in check.
	/// </summary>
	public void RequestCloudSaveGame_icloud(CallbackCloudSaveGameiCloudResult callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(B1GameResultCode.NetworkError, null);
		}
		else
		{
			MonoSingleton<B1GameCenterManager>.Instance.SaveGameToiCloud(delegate(GK_SaveResult result)
			{
				if (result.IsSucceeded)
				{
					callback(B1GameResultCode.System_CloudSaveSuccess, result);
					MonoSingleton<B1AnalyticsManager>.Instance.RecordCloudSaveOrLoad(MonoSingleton<B1GameClient>.Instance.User.GetUUID(), true);
				}
				else
				{
					callback(B1GameResultCode.System_CloudSaveFailed, result);
				}
			});
		}
	}

	/// <summary>
	/// iCloud download written over save.sav. A failure with no saved game and error code 0 is
	/// treated as no saved data rather than a failed load.
	/// </summary>
	public void RequestCloudLoadGame_iCloud(CallbackCloudLoadGameiCloudResult callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(B1GameResultCode.NetworkError, null);
		}
		else
		{
			MonoSingleton<B1GameCenterManager>.Instance.LoadGameFromiCloud(delegate(GK_SaveDataLoaded result)
			{
				B1DebugHelper.Log("RequestCloudLoadGame LoadGame success : " + result.IsSucceeded);
				if (result.IsSucceeded)
				{
					if (result.SavedGame != null)
					{
						string saveFilePath2 = this.GetSaveFilePath();
						string savePath = B1StringHelper.StrBuilder.Append(saveFilePath2).Append("/save.sav").ToString();
						using (FileStream fs = new FileStream(savePath, FileMode.Create, FileAccess.Write))
						{
							fs.Write(result.SavedGame.Data, 0, result.SavedGame.Data.Length);
						}
						callback(B1GameResultCode.System_CloudLoadSuccess, result);
					}
					else
					{
						callback(B1GameResultCode.System_CloudLoadNotExistSavedData, result);
					}
				}
				else if (result.HasError && result.SavedGame == null && result.Error.Code == 0)
				{
					callback(B1GameResultCode.System_CloudLoadNotExistSavedData, result);
				}
				else
				{
					callback(B1GameResultCode.System_CloudLoadFailed, result);
				}
			}, false);
		}
	}

	/// <summary>
	/// Every save path here is built on this internal path plus "/save.sav", whatever the platform.
	/// </summary>
	public string GetSaveFilePath()
	{
		return MonoSingleton<AndroidRedironNative>.Instance.GetInternalPath();
	}

	/// <summary>
	/// Unity per-frame hook adding frame time to play time once a game exists.
	/// </summary>
	public void Update()
	{
		if (this.User != null)
		{
			this.User.IncreasePlayTimeSec(Time.deltaTime);
		}
	}

	/// <summary>
	/// Grants every pending consecutive login reward after Login runs. Each reward goes by id:
	/// gold, cash, shield, a gacha ticket mapped by index to a gacha table, or an item. Gacha
	/// rewards call TryGacha skipping the inventory check with an empty callback; the draw happens
	/// in its own time callback with its own save, so those items are not in the returned lists.
	/// </summary>
	public void TryAcquireConsecutiveLoginReward(CallbackAcquireAttendanceRewardCallback callback)
	{
		MonoSingleton<B1GameClient>.Instance.Attendance.Login();
		if (!MonoSingleton<B1GameClient>.Instance.Attendance.HasNoticeConsecutiveLoginReward())
		{
			callback(B1GameResultCode.Attendence_NotExistReward, null, null);
		}
		else
		{
			// The returned lists are shared static scratch lists, valid until the next user of
			// them clears them.
			List<uint> acquiredItemTableId = B1GlobalStaticValue.TempUIntList;
			acquiredItemTableId.Clear();
			List<int> acquiredItemCount = B1GlobalStaticValue.TempIntList;
			acquiredItemCount.Clear();
			uint[] gachaTableIdList = MonoSingleton<B1GameClient>.Instance.Attendance.GetGachaRewardItemTableIdList();
			uint[] gachaTableIdList2 = MonoSingleton<B1GameClient>.Instance.Attendance.GetGachaTableIdList();
			while (true)
			{
				uint itemTableId = 0u;
				int itemCount = 0;
				bool giveReward = MonoSingleton<B1GameClient>.Instance.Attendance.AcquireCheckConsecutiveLoginReward(out itemTableId, out itemCount);
				if (!giveReward)
				{
					break;
				}
				acquiredItemTableId.Add(itemTableId);
				acquiredItemCount.Add(itemCount);
				B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
				uint goldItemTableId = B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoNode);
				uint cashItemTableId = B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoNode);
				uint shieldItemTableId = B1DataNodeHelper.GetPlayerInfoTableShieldItemTableId(playerInfoNode);
				if (goldItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(itemCount);
				}
				else if (cashItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(itemCount);
				}
				else if (shieldItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(itemCount);
				}
				else
				{
					uint checkGachaTableId = 0u;
					for (int i = 0; i < gachaTableIdList.Length; i++)
					{
						if (itemTableId == gachaTableIdList[i] && i < gachaTableIdList2.Length)
						{
							checkGachaTableId = gachaTableIdList2[i];
							break;
						}
					}
					if (checkGachaTableId > 0u)
					{
						MonoSingleton<B1GameClient>.Instance.TryGacha(checkGachaTableId, true, delegate(B1GameResultCode result, List<B1ItemData> itemList)
						{
						});
					}
					else
					{
						// Items missing or at zero stack get a new stack from the client's
						// FixedRandomData; non-stackable items are created one per count.
						bool isStackable = B1DataNodeHelper.GetItemStackEnable(itemTableId);
						if (isStackable)
						{
							B1ItemData data = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
							if (data == null || data.GetStackCount() <= 0)
							{
								data = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.FixedRandomData);
								MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data, true);
							}
							data.IncreaseStackCount(itemCount);
						}
						else
						{
							for (int j = 0; j < itemCount; j++)
							{
								B1ItemData data2 = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
								MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data2, true);
							}
						}
					}
				}
			}
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.Success, acquiredItemTableId, acquiredItemCount);
		}
	}

	/// <summary>
	/// Same flow as the consecutive login rewards for accumulated login rewards, without the gacha
	/// mapping.
	/// </summary>
	public void TryAcquireAccumLoginReward(CallbackAcquireAttendanceRewardCallback callback)
	{
		MonoSingleton<B1GameClient>.Instance.Attendance.Login();
		if (!MonoSingleton<B1GameClient>.Instance.Attendance.HasNoticeAccumLoginReward())
		{
			callback(B1GameResultCode.Attendence_NotExistReward, null, null);
		}
		else
		{
			List<uint> acquiredItemTableId = B1GlobalStaticValue.TempUIntList;
			acquiredItemTableId.Clear();
			List<int> acquiredItemCount = B1GlobalStaticValue.TempIntList;
			acquiredItemCount.Clear();
			while (true)
			{
				uint itemTableId = 0u;
				int itemCount = 0;
				bool giveReward = MonoSingleton<B1GameClient>.Instance.Attendance.AcquireCheckAccumLoginReward(out itemTableId, out itemCount);
				if (!giveReward)
				{
					break;
				}
				acquiredItemTableId.Add(itemTableId);
				acquiredItemCount.Add(itemCount);
				B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
				uint goldItemTableId = B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoNode);
				uint cashItemTableId = B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoNode);
				uint shieldItemTableId = B1DataNodeHelper.GetPlayerInfoTableShieldItemTableId(playerInfoNode);
				if (goldItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(itemCount);
				}
				else if (cashItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(itemCount);
				}
				else if (shieldItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(itemCount);
				}
				else
				{
					bool isStackable = B1DataNodeHelper.GetItemStackEnable(itemTableId);
					if (isStackable)
					{
						B1ItemData data = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
						if (data == null || data.GetStackCount() <= 0)
						{
							data = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.FixedRandomData);
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data, true);
						}
						data.IncreaseStackCount(itemCount);
					}
					else
					{
						for (int j = 0; j < itemCount; j++)
						{
							B1ItemData data2 = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data2, true);
						}
					}
				}
			}
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.Success, acquiredItemTableId, acquiredItemCount);
		}
	}

	/// <summary>
	/// Same flow for play-time rewards.
	/// </summary>
	public void TryAcquirePlayTimeReward(CallbackAcquireAttendanceRewardCallback callback)
	{
		MonoSingleton<B1GameClient>.Instance.Attendance.Login();
		if (!MonoSingleton<B1GameClient>.Instance.Attendance.HasNoticePlayTimeReward())
		{
			callback(B1GameResultCode.Attendence_NotExistReward, null, null);
		}
		else
		{
			List<uint> acquiredItemTableId = B1GlobalStaticValue.TempUIntList;
			acquiredItemTableId.Clear();
			List<int> acquiredItemCount = B1GlobalStaticValue.TempIntList;
			acquiredItemCount.Clear();
			while (true)
			{
				uint itemTableId = 0u;
				int itemCount = 0;
				bool giveReward = MonoSingleton<B1GameClient>.Instance.Attendance.AcquireCheckPlaytimeReward(out itemTableId, out itemCount);
				if (!giveReward)
				{
					break;
				}
				acquiredItemTableId.Add(itemTableId);
				acquiredItemCount.Add(itemCount);
				B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
				uint goldItemTableId = B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoNode);
				uint cashItemTableId = B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoNode);
				uint shieldItemTableId = B1DataNodeHelper.GetPlayerInfoTableShieldItemTableId(playerInfoNode);
				if (goldItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(itemCount);
				}
				else if (cashItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(itemCount);
				}
				else if (shieldItemTableId == itemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(itemCount);
				}
				else
				{
					bool isStackable = B1DataNodeHelper.GetItemStackEnable(itemTableId);
					if (isStackable)
					{
						B1ItemData data = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
						if (data == null || data.GetStackCount() <= 0)
						{
							data = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.FixedRandomData);
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data, true);
						}
						data.IncreaseStackCount(itemCount);
					}
					else
					{
						for (int j = 0; j < itemCount; j++)
						{
							B1ItemData data2 = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
							MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data2, true);
						}
					}
				}
			}
			MonoSingleton<B1GameClient>.Instance.Save();
			callback(B1GameResultCode.Success, acquiredItemTableId, acquiredItemCount);
		}
	}

	/// <summary>
	/// Converts rest points into rewards without calling Login. Each count is floor(points ×
	/// per-point rate), doubled when doubleAcquire. Example: 37 points at 0.5 give 18, or 36. Buff
	/// items apply count × 60 seconds and are left out of the returned lists; player exp items
	/// level the player. Rest points reset afterwards.
	/// </summary>
	public void TryAcquireRestReward(bool doubleAcquire, CallbackAcquireAttendanceRewardCallback callback)
	{
		if (!MonoSingleton<B1GameClient>.Instance.Attendance.HasNoticeRestRewardAcquire())
		{
			callback(B1GameResultCode.Attendence_NotExistReward, null, null);
		}
		else
		{
			List<uint> acquiredItemTableId = B1GlobalStaticValue.TempUIntList;
			acquiredItemTableId.Clear();
			List<int> acquiredItemCount = B1GlobalStaticValue.TempIntList;
			acquiredItemCount.Clear();
			uint[] restItemTableIdList = MonoSingleton<B1GameClient>.Instance.Attendance.GetRestRewardItemTableIdList();
			float[] restItemCountList = MonoSingleton<B1GameClient>.Instance.Attendance.GetRestRewardCountPerPointList();
			int recoveryRestPoint = MonoSingleton<B1GameClient>.Instance.Attendance.GetRestPoint();
			uint autoSkillBuffItemTableId = MonoSingleton<B1GameClient>.Instance.Attendance.GetAutoSkillBuffItemTableId();
			uint autoReplayBuffItemTableId = MonoSingleton<B1GameClient>.Instance.Attendance.GetAutoReplayBuffItemTableId();
			uint goldBuffItemTableId = MonoSingleton<B1GameClient>.Instance.Attendance.GetGoldBuffItemTableId();
			for (int i = 0; i < restItemTableIdList.Length; i++)
			{
				// A shorter rate list is logged and stops the loop.
				if (i >= restItemCountList.Length)
				{
					B1DebugHelper.LogError("i >= rewardItemCountPerPointList.Length");
					break;
				}
				uint itemTableId = restItemTableIdList[i];
				float itemCountPerPoint = restItemCountList[i];
				int itemCount = Mathf.FloorToInt((float)recoveryRestPoint * itemCountPerPoint);
				if (itemCount > 0)
				{
					if (doubleAcquire)
					{
						itemCount *= 2;
					}
					if (itemTableId != autoSkillBuffItemTableId && itemTableId != autoReplayBuffItemTableId && itemTableId != goldBuffItemTableId)
					{
						acquiredItemTableId.Add(itemTableId);
						acquiredItemCount.Add(itemCount);
					}
					B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
					uint goldItemTableId = B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoNode);
					uint cashItemTableId = B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoNode);
					uint shieldItemTableId = B1DataNodeHelper.GetPlayerInfoTableShieldItemTableId(playerInfoNode);
					uint playerExpItemTableId = B1DataNodeHelper.GetPlayerInfoTablePlayerExpItemTableId(playerInfoNode);
					if (playerExpItemTableId == itemTableId)
					{
						bool isLevelChanged = MonoSingleton<B1GameClient>.Instance.Player.LevelUp(itemCount);
						if (isLevelChanged)
						{
							uint questTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
							bool isQuestCompleted = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetId, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
						}
					}
					else if (goldItemTableId == itemTableId)
					{
						MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(itemCount);
					}
					else if (cashItemTableId == itemTableId)
					{
						MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(itemCount);
					}
					else if (shieldItemTableId == itemTableId)
					{
						MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(itemCount);
					}
					else if (itemTableId == autoSkillBuffItemTableId)
					{
						int reChargeTimeSec = itemCount * 60;
						MonoSingleton<B1GameClient>.Instance.Player.SetAutoSkillBuffTimeApply(reChargeTimeSec);
					}
					else if (itemTableId == goldBuffItemTableId)
					{
						int reChargeTimeSec2 = itemCount * 60;
						MonoSingleton<B1GameClient>.Instance.Player.SetGoldBuffTimeApply(reChargeTimeSec2);
					}
					else if (itemTableId == autoReplayBuffItemTableId)
					{
						int reChargeTimeSec3 = itemCount * 60;
						MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayBuffTimeApply(reChargeTimeSec3);
					}
					else
					{
						bool isStackable = B1DataNodeHelper.GetItemStackEnable(itemTableId);
						if (isStackable)
						{
							B1ItemData data = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
							if (data == null || data.GetStackCount() <= 0)
							{
								data = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.FixedRandomData);
								MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data, true);
							}
							data.IncreaseStackCount(itemCount);
						}
						else
						{
							for (int j = 0; j < itemCount; j++)
							{
								B1ItemData data2 = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
								MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(data2, true);
							}
						}
					}
				}
			}
			MonoSingleton<B1GameClient>.Instance.Attendance.ResetRestPoint();
			MonoSingleton<B1GameClient>.Instance.Save();
			MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("RestRewardDbl", 1);
			callback(B1GameResultCode.Success, acquiredItemTableId, acquiredItemCount);
		}
	}

	/// <summary>
	/// Reward lists are null when nothing was granted.
	/// </summary>
	public delegate void CallbackAcquireAttendanceRewardCallback(B1GameResultCode resultCode, List<uint> acquiredItemTableId, List<int> acquiredItemCount);


	public delegate void CallbackCloudLoadGameiCloudResult(B1GameResultCode gameResultCode, GK_SaveDataLoaded result);


	public delegate void CallbackCloudSaveGameResult(B1GameResultCode gameResultCode, GooglePlayResult result);


	public delegate void CallbackCloudSaveGameiCloudResult(B1GameResultCode gameResultCode, GK_SaveResult result);


	public delegate void CallbackGameResultCode(B1GameResultCode gameResultCode);


	/// <summary>
	/// Used by the stage ends, auto clear, rank reward and the no-play clears; the list is null on
	/// failure or give-up, else the shared _rewardItems.
	/// </summary>
	public delegate void CallbackTryAdventureModeStageEnd(B1GameResultCode gameResultCode, List<KeyValuePair<B1ItemData, int>> rewardItems);


	/// <summary>
	/// The list is null on refusal, else the shared _gachaItems.
	/// </summary>
	public delegate void CallbackTryGacha(B1GameResultCode gameResultCode, List<B1ItemData> gachaItems);


	public delegate void CallbackTryInfinityModeRewardBoxOpen(B1GameResultCode gameResultCode, List<B1ItemData> resultItems);


	/// <summary>
	/// The item is null on refusal.
	/// </summary>
	public delegate void CallbackTryItemCompose(B1GameResultCode gameResultCode, B1ItemData resultItem);


	public delegate void CallbackTryItemEquip(B1GameResultCode gameResultCode);


	public delegate void CallbackTryItemExtract(B1GameResultCode gameResultCode);


	public delegate void CallbackTryItemUnEquip(B1GameResultCode gameResultCode);


	public delegate void CallbackTryQuestComplete(B1GameResultCode gameResultCode);
}
