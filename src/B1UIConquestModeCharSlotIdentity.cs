/*
 * Drives one character slot in the conquest-mode team setup, with uint.MaxValue in CharTableId
 * marking an empty slot. UpdateUI toggles the slot and character panels against the plus icon and
 * hint label for the empty case. For a filled slot it fills grade, name, HP or revival countdown,
 * potion button and team check from B1GameClient's character inventory and conquest state. The
 * click handlers fetch Popup_ConquestModeGameReady from the lobby manager and forward to it.
 */
using UnityEngine;

public class B1UIConquestModeCharSlotIdentity : MonoBehaviour
{
	/// <summary>
	/// uint.MaxValue is the empty-slot marker tested throughout UpdateUI.
	/// </summary>
	public uint CharTableId = uint.MaxValue;
	public dfControl SlotPanel = null;		
	public dfSprite CharacterSelectPlus = null;
	public dfLabel CharacterSelectDescLabel = null;
	public dfControl CharacterPanel = null;

	public dfSprite CharacterGrade;
	public dfLabel NameLabel;
	
	public dfLabel HPLabel;
	public dfProgressBar HPProgress;
	public dfControl HPPotionBtn;
	public dfControl HPPotionBtnIcon;
	public dfLabel HPPotionBtnLabel;
	public dfControl Check; 
	public dfSprite Arrow;
	
	public Transform _cachedCharPosTransform = null;
	
	void Awake()
	{
		// Overwrites any inspector value with this object's own dfControl.
		SlotPanel = B1ObjectHelper.GetSafeComponent<dfControl>(this);	
	}
	
	public void UpdateUI(uint charTableId)
	{
		CharTableId = charTableId;

		if (SlotPanel != null)
		{
			SlotPanel.IsVisible = CharTableId == uint.MaxValue ? 
			false : 
			true;
		}

		if (CharacterPanel != null)
		{
			CharacterPanel.IsVisible = CharTableId == uint.MaxValue ? 
				false : 
				true;
		}

		if (CharacterSelectPlus != null)
		{
			CharacterSelectPlus.IsVisible = CharTableId == uint.MaxValue;
		}

		if (CharacterSelectDescLabel != null)
		{
			CharacterSelectDescLabel.IsVisible = CharTableId == uint.MaxValue;
		}

		// An empty slot stops here, so the grade, name and HP widgets keep whatever they showed
		// before.
		if (CharTableId == uint.MaxValue) {
			return;
		}
		
		B1CharacterData charInfo = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charTableId);
		charInfo.UpdateStatus();
		int charGrade = charInfo.GetGrade();
		// A grade below 1 hides the grade sprite, though its sprite name is still assigned.
		CharacterGrade.IsVisible = charGrade >= 1;
		CharacterGrade.SpriteName = B1GlobalStaticValue.GetIconCharacterGradeSpriteName2(charGrade);
		string charNameString = B1StringHelper.CharacterNameString(charTableId);
		NameLabel.Text = charNameString;

		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;

		int maxHp = Mathf.FloorToInt(charInfo.TotalHP);
		// Max HP is the floored total; current HP subtracts conquest damage and is clamped at 0,
		// e.g. total 120.7 gives max 120, and damage 150 gives current 0.
		int curHP = Mathf.Max(0, (maxHp - MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(charTableId)));
		bool dead = false;
		long deadEndUtcTime = 0;
		bool revivalAvailable = false;
		// The unbiased clock's current ticks serve as "now" for both the revival-state query and
		// the remaining-time calculation.
		long utcTimeNow = UnbiasedTime.Instance.UtcNow().Ticks;
		MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterRevivalState(utcTimeNow, charTableId, out dead, out deadEndUtcTime, out revivalAvailable);
		// A dead character shows the time left until revival in place of HP, with an empty bar.
		if (dead) {
			long remainSec = B1GlobalHelper.GetRemainTimeSec(utcTimeNow, deadEndUtcTime);
			string remainTimeStr = B1GlobalHelper.SecondsToTimeString(remainSec);
			HPLabel.Text = remainTimeStr;
			HPProgress.Value = 0.0f;
		}
		else {
			HPLabel.Text = B1StringHelper.StrBuilder.Append(curHP).Append("/").Append(maxHp).ToString();
			// Bar fill is the HP ratio, e.g. 60 of 120 gives 0.5.
			HPProgress.Value = (float)curHP / (float)maxHp;
		}
		
		if (HPPotionBtn != null) {
			// Shown whenever current HP is below max, whether or not the character is dead.
			HPPotionBtn.IsVisible = curHP < maxHp;
		}
		if (Check != null) {
			Check.IsVisible = MonoSingleton<B1GameClient>.Instance.ConquestMode.IsInTeamCharacter(CharTableId);
		}
	}

	public void OnClickChangeCharacterSlot(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickChangeCharacterSlot(control);
	}
	
	public void OnClickHPPotion(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		// Passes this slot component, not the clicked control, so the popup can reach the slot's
		// data.
		popupConquestModeGameReady.OnClickHPPotion(this);
	}
	
	public void OnClickSlot(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		// Passes the slot's table id, which is uint.MaxValue for an empty slot.
		popupConquestModeGameReady.OnClickSlot(CharTableId);
	}
}
