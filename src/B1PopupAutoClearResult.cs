/*
 * Shows the items and gold from an automatic clear in a popup. Enter looks up the UI identity
 * component on the panel once. SetItemList packs the item list into rows of (item table id, count)
 * pairs and hands them to the virtualized inventory scroll, SetGold fills the gold label, and OK
 * closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class B1PopupAutoClearResult : B1PopupBase
{
    private B1UIPopupAutoClearResultIdentity _identity;
    /// <summary>
    /// Items grouped into rows of up to five (item table id, count) pairs, used as the data for the
    /// virtualized inventory scroll. It is cleared and rebuilt on each SetItemList call.
    /// </summary>
    List<List<KeyValuePair<uint, int>>> invenSlotRowBakingList = new List<List<KeyValuePair<uint, int>>>();

    public B1PopupAutoClearResult(string name) : base(name)
    {
    }

    public override void Enter()
    {
        if (_identity == null)
        {
            dfPanel panel = B1LobbyManager.Instance.GetPanel(PopupName);
            _identity = B1ObjectHelper.GetSafeComponent<B1UIPopupAutoClearResultIdentity>(panel);
        }
    }

    public override void Leave()
    {
    }

    public override void Pause(bool invisible = false)
    {
    }

    public override void Resume()
    {
        UpdateUI();
    }

    public override void UpdateUI()
    {
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Uses _identity without a null check, so Enter has to have run first.
    /// </summary>
    public void SetItemList(List<KeyValuePair<B1ItemData, int>> itemList)
    {
        int slotTileSize = 5;
        int maxIndex = 0;
        invenSlotRowBakingList.Clear();
        for (int i = 0; i < itemList.Count; ++i)
        {
            // The row index is the item position divided by five. With 12 items, positions 0-4
            // fill row 0, 5-9 fill row 1 and 10-11 fill row 2, and a row is added the first time
            // its index is reached.
            maxIndex = i / slotTileSize;

            if(maxIndex >= invenSlotRowBakingList.Count)
            {                    
                invenSlotRowBakingList.Add(new List<KeyValuePair<uint, int>>());
            }
            invenSlotRowBakingList[maxIndex].Add(new KeyValuePair<uint, int>(itemList[i].Key.GetTableId(), itemList[i].Value));
        }

        // The row template is switched to table-id-and-count mode before the rows are virtualized.
        B1UIInvenSlotRowIdenty invenSlotRow = B1ObjectHelper.GetSafeComponent<B1UIInvenSlotRowIdenty>(_identity.InvenScrollPanel.VirtualScrollingTile);
        invenSlotRow.isItemTableIdAndCountBase = true;
        invenSlotRow.isItemTableIdBase = false;

        _identity.InvenScrollPanel.ScrollToTop();
        _identity.InvenScrollPanel.Virtualize(invenSlotRowBakingList);
    }

    public void SetGold(int goldCount)
    {
        // A gold count of 250 is shown as "x250".
        _identity.GoldCountLabel.Text = B1StringHelper.StrBuilder.Append("x").Append(goldCount).ToString();
    }

    public void OnClickOK()
    {
        B1LobbyManager.Instance.ClosePopup("Popup_AutoClearResult", false);
    }
}
