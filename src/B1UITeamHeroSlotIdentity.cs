using UnityEngine;

/// <summary>
/// One hero slot of the team (Hero) section. The hero model is placed on SelectArea by
/// B1LobbyTeam.
/// </summary>
public class B1UITeamHeroSlotIdentity : MonoBehaviour
{
	public uint CharTableId = uint.MaxValue;

	public dfControl HeroSlot;
	public dfControl SelectArea;
	public dfLabel NameLabel;
	public dfLabel LevelLabel;
	public dfControl Notice;

	public void UpdateUI(uint charTableId)
	{
		CharTableId = charTableId;
		NameLabel.Text = B1StringHelper.CharacterNameString(charTableId);

		// A hero the player does not own yet shows no level.
		B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charTableId);
		LevelLabel.IsVisible = (charData != null);
		if (charData != null)
			LevelLabel.Text = B1StringHelper.LevelString(charData.GetLevel());
	}
}
