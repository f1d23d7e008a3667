/// <summary>
/// Fills one compose-result slot. Hiding blanks the rarity background, the icon and every grade
/// sprite. Otherwise it sets the images for the table id and rarity and lights one grade sprite per
/// grade level.
/// </summary>
public class B1UIComposeResultItemSlotIdentity : UnityEngine.MonoBehaviour
{
    public dfSprite RarityBG;
    public dfSprite Icon;
    public dfSprite[] Grades;

    public B1UIComposeResultItemSlotIdentity() { }

    public void UpdateSlot(bool isHide, uint tableId = 0, int rarity = 1)
    {
        RarityBG.IsVisible = !isHide;
        Icon.IsVisible = !isHide;

        for (int i = 0; i < Grades.Length; ++i)
        {
            Grades[i].IsVisible = !isHide;
        }

        if (isHide)
            return;

        B1GlobalHelper.SetImage(RarityBG, B1LobbyManager.Instance.ItemRarityBGName(rarity));

        var iconName = B1DataNodeHelper.GetItemIconName(tableId);
        B1GlobalHelper.SetImage(Icon, iconName);

        var itemGrade = B1DataNodeHelper.GetItemGrade(tableId);
        for (int i = 0; i < Grades.Length; ++i)
        {
            // With itemGrade 3 and five sprites, indexes 0–2 show and 3–4 hide, and a grade above
            // the array length shows them all.
            Grades[i].IsVisible = itemGrade >= i + 1;
        }
    }
}
