using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One entry of the item list popup. The Set*Base methods pick how the list item is read: an item
/// table id with a count, a shop table id with the index into its ItemIDList/ItemCountList, or a
/// quest table id with the index of its quest group (shown by its reward title).
/// </summary>
public class B1UIPopupItemListSlotIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public dfSprite RarityBG;
	public dfSprite Icon;
	public dfLabel NameLabel;
	public dfLabel CountLabel;

	dfControl panel;
	[SerializeField] bool _showName = false;
	[SerializeField] bool _shopItemList = false;
	[SerializeField] bool _questReward = false;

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

		if (_questReward)
		{
			B1DataNode questGroupNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(dataObject.Key, dataObject.Value);
			RarityBG.IsVisible = false;
			Icon.IsVisible = false;
			CountLabel.IsVisible = false;
			NameLabel.IsVisible = true;
			NameLabel.Text = B1DataNodeHelper.GetQuestTableRewardTitle(questGroupNode);
			return;
		}

		if (_shopItemList)
		{
			B1DataNode shopNode = B1DataNodeHelper.GetShopNode(dataObject.Key);
			itemTableId = B1DataNodeHelper.GetShopTableItemIDList(shopNode)[dataObject.Value];
			itemCount = B1DataNodeHelper.GetShopTableItemCountList(shopNode)[dataObject.Value];
		}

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
		_shopItemList = false;
		_questReward = false;
	}

	public void SetShopItemListBase()
	{
		_showName = true;
		_shopItemList = true;
		_questReward = false;
	}

	public void SetQuestRewardBase()
	{
		_showName = true;
		_shopItemList = false;
		_questReward = true;
	}
}
