using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One entry of the item list popup. The list item is a table id with a count; the Set*Base
/// methods pick how the entry is laid out.
/// </summary>
public class B1UIPopupItemListSlotIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public dfSprite RarityBG;
	public dfSprite Icon;
	public dfLabel NameLabel;
	public dfLabel CountLabel;

	dfControl panel;
	[SerializeField] bool _showName = false;

	void Awake()
	{
		panel = B1ObjectHelper.GetSafeComponent<dfControl>(this);
	}

	dfControl IDFVirtualScrollingTile.GetDfPanel()
	{
		return panel;
	}

	public int VirtualScrollItemIndex { get; set; }

	public void OnScrollPanelItemVirtualize(object backingListItem)
	{
		KeyValuePair<uint, int> dataObject = (KeyValuePair<uint, int>)backingListItem;
		uint itemTableId = dataObject.Key;
		int itemCount = dataObject.Value;

		B1DataNode itemNode = B1DataNodeHelper.GetItemNode(itemTableId);
		B1GlobalHelper.SetImage(RarityBG, B1LobbyManager.Instance.ItemRarityBGName(B1DataNodeHelper.GetItemTableRarity(itemNode)));
		B1GlobalHelper.SetImage(Icon, B1DataNodeHelper.GetItemIconName(itemTableId));

		NameLabel.IsVisible = _showName;
		if (_showName)
			NameLabel.Text = B1DataNodeHelper.GetItemName(itemTableId);

		CountLabel.IsVisible = itemCount > 0;
		CountLabel.Text = B1StringHelper.StrBuilder.Append("x").Append(itemCount).ToString();
	}

	public void SetItemTableIdAndCountBase()
	{
		_showName = false;
	}

	public void SetShopItemListBase()
	{
		_showName = true;
	}

	public void SetQuestRewardBase()
	{
		_showName = true;
	}
}
