/*
 * Drives the lobby popup for enchanting the currently selected item. Enter hides the lobby
 * character, takes the selected item from B1LobbyManager and caches the panel's identity component
 * on first use; Leave shows the character again. RequestItemEnchant shows loading, blocks popup
 * input and asks B1GameClient to enchant. On success it plays the enchant effect and sound, then
 * schedules ItemEnchantResultDelay on the lobby manager to unblock input after the effect and
 * refresh the character, lobby, character-info popup and quest UI. A network error opens a notice
 * whose retry action is RequestItemEnchant itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1PopupEnchantItem : B1PopupBase
{
	private B1ItemData _enchantItem;
	private B1ItemData _enchantSourceItem;

	/// <summary>
	/// Plain record of where a resource item can be obtained; isValid starts false until a caller
	/// fills the indices.
	/// </summary>
	public class ResourceItemGetStageInfo
	{
		public bool isValid = false;
		
		public int areaIndex;
		public int difficultyIndex;
		public int stageIndex;
	}

	private List<ResourceItemGetStageInfo> _resourceItemGetStageInfoList = new List<ResourceItemGetStageInfo>();
	private List<GameObject> _resourceItemGetStageSlotRows = new List<GameObject>();
	private List<B1DataNode> _itemDataNodes = new List<B1DataNode>();
	
	/// <summary>
	/// -1 means no slot is selected; Enter resets it to the first slot, 0.
	/// </summary>
	private int _curSelectedResourceItemSlotIndex = -1;
	
	private B1UIPopupItemEnchantIdentity _popupItemEnchantIdentity;
	private dfPanel _popupItemEnchantPanel;

	/// <summary>
	/// Forwarded as the auto-enchant flag to TryItemEnchant.
	/// </summary>
	private bool _lastAutoItemEnchant;
	
	
	public B1PopupEnchantItem(string name) : base(name) { }
	public override void Enter()
	{
		// 캐릭터를 숨겨준다
		B1LobbyManager.Instance.SelectedCharacter.SetActive(false);

		_enchantItem = B1LobbyManager.Instance.SelectedItemObjet;
		_curSelectedResourceItemSlotIndex = 0;

		// The panel and identity component are looked up only on the first Enter and reused on
		// later entries.
		if (_popupItemEnchantIdentity == null) {
			_popupItemEnchantPanel = B1LobbyManager.Instance.GetPanel(PopupName);
			_popupItemEnchantIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupItemEnchantIdentity>(_popupItemEnchantPanel);
		}
		UpdateUI();

	}

	public override void Leave()
	{
		B1LobbyManager.Instance.SelectedCharacter.SetActive(true);
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
	}

	public override void UpdateUI()
	{
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Wraps value between color and "[/color]" only when color is non-empty; with a null or empty
	/// color the plain value is written, e.g. value "5" with color "" gives "5".
	/// </summary>
	void SetStatusString(dfControl control, string value, string color)
	{
		if (control != null) {

			string colorEnd = string.IsNullOrEmpty(color) ? string.Empty : "[/color]";

			B1GlobalHelper.SetText(control, B1StringHelper.StrBuilder.Append(color).Append(value).Append(colorEnd).ToString(), true);
		}
	}

	public void UpdateUIResourceItemGetWindow()
	{
	}
	
	
	/// <summary>
	/// Raises the click resource item slot event.
	/// </summary>
	/// <param name="selectedSlot">Selected slot.</param>
	public void OnClickResourceItemSlot(dfControl selectedSlot)
	{
		// The slot's table id is handed to the item-earning-list popup before it opens, so the
		// list is set up for that item.
		B1UIEnchantResourceItemSlotIdentity slotInfo = B1ObjectHelper.GetSafeComponent<B1UIEnchantResourceItemSlotIdentity>(selectedSlot);
		uint tableId = slotInfo.GetTableId();

		B1PopupItemEarningList popupItemEarnigPopup = B1LobbyManager.Instance.GetPopup("Popup_ItemEarningList") as B1PopupItemEarningList;
        popupItemEarnigPopup.SetItemTableId(tableId);
        B1LobbyManager.Instance.OpenPopup("Popup_ItemEarningList");
	}



	public void Enchant(bool autoEnchant)
	{
	}

	internal bool _requestEnchantCallbackEnd = false;
	internal bool _isEnchantEnd = false;

	/// <summary>
	/// Created lazily from the lobby's enchant effect prefab on the first successful enchant, then
	/// reused and toggled active instead of being re-instantiated.
	/// </summary>
	internal GameObject TryToEnchantEffectObj;
	
	public void RequestItemEnchant()
	{
		// Returns before touching loading or input blocking, so a missing item leaves the UI state
		// unchanged.
		if (_enchantItem == null) {
			return;
		}

		// Loading is switched off first thing in the callback for every result; the popup block is
		// released at once on failure but on success only when ItemEnchantResultDelay finishes.
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);

		MonoSingleton<B1GameClient>.Instance.TryItemEnchant(_enchantItem, _lastAutoItemEnchant, (result) => {

			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success) {
				if (TryToEnchantEffectObj == null) {
					GameObject SampleEnchantEffectObject = B1LobbyManager.Instance._Enchant_Effect;
					if (SampleEnchantEffectObject != null) {
						TryToEnchantEffectObj = GameObject.Instantiate(B1LobbyManager.Instance._Enchant_Effect) as GameObject;
					}
				}
				if (TryToEnchantEffectObj != null) {
					TryToEnchantEffectObj.SetActive(true);
					// Fallback wait of one second when the effect has no SkeletonAnimation.
					float specifiedDelay = 1.0f;

					Spine.Unity.SkeletonAnimation skeletonAnimation =  B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(TryToEnchantEffectObj);
					if (skeletonAnimation != null)
					{
						skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
						// Wait equals the first animation's duration divided by the playback
						// speed, e.g. a 2-second animation at timeScale 2 waits 1 second.
						specifiedDelay = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeletonAnimation.timeScale;
					}

					MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");		//강화 이펙트
					// The delay coroutine is started on the lobby manager, which owns the
					// coroutine runner.
					B1LobbyManager.Instance.StartCoroutine(ItemEnchantResultDelay(specifiedDelay));
				}
			}
			else if (result == B1GameResultCode.NetworkError) {
				B1LobbyManager.Instance.PopupEventBlock(false);
				// Passing RequestItemEnchant lets the notice retry the whole request, including
				// loading and input blocking.
				B1LobbyManager.Instance.OpenPopupNotice(result, RequestItemEnchant);
			}
			else {
				B1LobbyManager.Instance.PopupEventBlock(false);
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	public IEnumerator ItemEnchantResultDelay( float delay )
	{
		yield return new WaitForSeconds(delay);
		// Releases both the general and popup input blocks once the effect has played.
		B1LobbyManager.Instance.EventBlock(false);
		B1LobbyManager.Instance.PopupEventBlock(false);

		if (TryToEnchantEffectObj != null)
		{
			TryToEnchantEffectObj.SetActive(false);
		}

		//character stat update.
		if (B1LobbyManager.Instance.SelectedCharacter != null) {
			B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>( B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);
		}
		

		B1LobbyManager.Instance.UpdateUILobby();

		// The three update flags are set before UpdateUI so the character-info popup redraws its
		// inventory, item info and detail sections.
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.SetNeedUpdateUIInventory(true);
		popupCharInfo.SetNeedUpdateUIPopupItemInfo(true);
		popupCharInfo.SetNeedUpdateUIDetailInfo(true);
		popupCharInfo.UpdateUI();
		UpdateUI();
		UpdateQuestProgress();

		// 캐릭터를 숨겨준다
		B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
	}
	
	public void EnchantResult()
	{
	}

	public void UpdateQuestProgress()
	{
		// Lobby and quest UI are refreshed only when the gacha notice flag asks for it.
		if (MonoSingleton<B1GameClient>.Instance.Gacha.GetNeedUpdateNotice())
		{
			B1LobbyManager.Instance.UpdateUILobby();

			B1LobbyQuest lobbyQuest = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
			lobbyQuest.SetNeedUpdateUI(true);
		}
	}

	public IEnumerator DelayOpenPopup( string PopupName, float delay )
	{
		yield return new WaitForSeconds(delay);

		// Reads _enchantItem, so Enter must have set it before this coroutine runs.
		int itemEnchantLevel = _enchantItem.GetEnchantLevel();

		B1LobbyManager.Instance.OpenPopup(PopupName);
		//blind end
		B1LobbyManager.Instance.BlindPopupAcitve(false);
	}

	public IEnumerator DelayPopupEventBlock( bool visible, float delay )
	{
		yield return new WaitForSeconds(delay);
		B1LobbyManager.Instance.PopupEventBlock(visible);
		B1LobbyManager.Instance.BlindPopupAcitve(false);
	}

	public void OnClickItemEarningStageSlot(dfControl control)
	{
		B1UIResourceItemGetStageIdentity resourceItemGetStageIdentity = B1ObjectHelper.GetSafeComponent<B1UIResourceItemGetStageIdentity>(control);

		// A visible lock mark means the stage is not open yet: an OK-only notice is shown and the
		// ready popup is not opened.
		if (resourceItemGetStageIdentity.LockMark.IsVisible) {
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(7818), B1DataNodeHelper.GetSystemMessage(7819), B1DataNodeHelper.GetSystemMessage(103));
			return;
		}

		B1PopupAdventureModeGameReady popupAdventureModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeGameReady") as B1PopupAdventureModeGameReady;
		// The ready popup is opened first and then given the stage's area, stage and difficulty
		// indices.
		B1LobbyManager.Instance.OpenPopup("Popup_AdventureModeGameReady", true);

		popupAdventureModeGameReady.SetCurrentStage((uint)resourceItemGetStageIdentity.adventureStageAreaIndex, (uint)resourceItemGetStageIdentity.adventureStageIndex, (uint)resourceItemGetStageIdentity.adventureStageDifficultyIndex);
	}
}
