/*
 * Shows the items from the last gacha draw and, when a table id was given, a priced retry row for
 * that table. UpdateUI reads the client's last gacha items and their counts as parallel lists: a
 * single item uses one large slot, and more items are spread over the slot panel list starting at
 * _startSlotIndex. SetGachaRetry and SetStartSlotIndex only store values that UpdateUI reads, so
 * they take effect only when called before it runs. Leave hides every slot and resets both values
 * to 0, so a later opening without them shows only the OK button and starts at slot 0.
 */
using UnityEngine;
using Spine.Unity;

public class B1PopupRewardBoxResult : B1PopupBase
{
    private B1UIPopupRewardBoxResultIdentity _identity;
    private bool _isGachaResult = false;
    private uint _gachaTableId = 0;
    /// <summary>
    /// Index of the first multi-slot panel that gets an item; panels before it are hidden.
    /// </summary>
    private int _startSlotIndex = 0;

    public B1PopupRewardBoxResult(string name)
        : base(name)
    {
    }

    public override void Enter()
    {
        if (_identity == null)
        {
            dfPanel popupPanel = B1LobbyManager.Instance.GetPanel(PopupName);
            _identity = B1ObjectHelper.GetSafeComponent<B1UIPopupRewardBoxResultIdentity>(popupPanel);

            // AgainGachaBtn is enabled once, on the first Enter; UpdateUI decides its visibility
            // on every update.
            _identity.AgainGachaBtn.Enable();
        }

        UpdateUI();
    }

    public override void Leave()
    {
        // Stops every backlight tween and hides the item control in each multi-slot panel and the
        // single slot, so no earlier results show when the popup opens again.
        _identity.GachaBoxBacklightTween.Deactive();

        for (int i = 0; i < _identity.GachaBoxSlotPanelList.Length; ++i)
        {
            for (int j = 0; j < _identity.GachaBoxSlotPanelList[i].Controls.Count; ++j)
            {
                B1UIInvenIdentity inven = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(_identity.GachaBoxSlotPanelList[i].Controls[j]);
                inven.BackLightTween.Deactive();
                inven.gameObject.SetActive(false);
            }
        }

        B1UIInvenIdentity inven2 = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(_identity.GachaBoxSlotObject);
        inven2.BackLightTween.Deactive();
        inven2.gameObject.SetActive(false);

        _gachaTableId = 0;
        _startSlotIndex = 0;
    }

    public override void Pause(bool invisible = false)
    {
    }

    public override void Resume()
    {
    }

    public override void UpdateUI()
    {
        if (_identity == null)
            return;

        // 가챠 결과
        if (MonoSingleton<B1GameClient>.Instance.GetLastGachaItems().Count == 1)
        {
            // Single-item layout: the box backlight plays, each multi-slot panel is hidden with
            // its tweens stopped, and the one item and its count, read at index 0 of both lists,
            // fill GachaBoxSlotObject.
            _identity.GachaBoxBacklightTween.Play();

            for (int i = 0; i < _identity.GachaBoxSlotPanelList.Length; ++i)
            {
                _identity.GachaBoxSlotPanelList[i].IsVisible = false;

                for (int j = 0; j < _identity.GachaBoxSlotPanelList[i].Controls.Count; ++j)
                {
                    B1UIInvenIdentity inven = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(_identity.GachaBoxSlotPanelList[i].Controls[j]);
                    inven.BackLightTween.Deactive();
                }
            }

            _identity.GachaBoxSlotObject.SetActive(true);
            B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.GetLastGachaItems()[0];
            int itemCount = MonoSingleton<B1GameClient>.Instance.GetLastGachaItemCounts()[0];

            _identity.GachaBoxSlotPanel.IsVisible = true;

            B1UIInvenIdentity inven1 = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(_identity.GachaBoxSlotObject);
            inven1.UpdateUI(itemData, uint.MaxValue, false, false, false, false);
            // The count label is set only for stackable items.
            if (itemData.GetStackEnable())
            {
                inven1.SetCount(itemCount);
            }
            inven1.BackLightTween.Play();
        }
        else if(MonoSingleton<B1GameClient>.Instance.GetLastGachaItems().Count > 1)
        {
            // Multi-item layout. With an empty item list neither layout branch runs, and the slots
            // keep whatever they last showed.
            _identity.GachaBoxBacklightTween.Deactive();

            B1UIInvenIdentity backupInven = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(_identity.GachaBoxSlotObject);
            backupInven.BackLightTween.Deactive();

            _identity.GachaBoxSlotObject.SetActive(false);

            int addIndex = 0;

            // Panels before _startSlotIndex are hidden, then addIndex walks the items and panels
            // left once items run out are hidden. For example 10 panels, start 2 and 3 items:
            // panels 0 and 1 are hidden, 2 to 4 show items 0 to 2, and 5 to 9 are hidden.
            for (int i = 0; i < _identity.GachaBoxSlotPanelList.Length; ++i)
            {
                if (i >= _startSlotIndex)
                {
                    B1ItemData itemData = null;

                    if (addIndex < MonoSingleton<B1GameClient>.Instance.GetLastGachaItems().Count)
                        itemData = MonoSingleton<B1GameClient>.Instance.GetLastGachaItems()[addIndex];

                    if (itemData != null)
                    {
                        _identity.GachaBoxSlotPanelList[i].IsVisible = true;

                        dfControl child = null;
                        // A panel gets its item control by cloning GachaBoxSlotObject the first
                        // time it is used; later openings reuse Controls[0].
                        if (_identity.GachaBoxSlotPanelList[i].Controls.Count == 0)
                        {
                            child = _identity.GachaBoxSlotPanelList[i].AddPrefab(_identity.GachaBoxSlotObject.gameObject);
                            child.RelativePosition = Vector3.zero;
                        }

                        if (child == null)
                        {
                            child = _identity.GachaBoxSlotPanelList[i].Controls[0];
                        }

                        _identity.GachaBoxSlotPanelList[i].gameObject.SetActive(true);
                        child.gameObject.SetActive(true);

                        B1UIInvenIdentity inven = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(child);
                        // Counts are read at the item's index, so the counts list must be at least
                        // as long as the items list.
                        int itemCount = MonoSingleton<B1GameClient>.Instance.GetLastGachaItemCounts()[addIndex];
                        inven.UpdateUI(itemData, uint.MaxValue, false, false, false, false);
                        if (itemData.GetStackEnable())
                        {
                            inven.SetCount(itemCount);
                        }

                        // Grade 4 and above get the backlight. Lower grades have it stopped
                        // explicitly because the control is reused from earlier draws.
                        if (itemData.GetGrade() >= 4)
                        {
                            inven.BackLightTween.Play();
                        }
                        else
                        {
                            inven.BackLightTween.Deactive();
                        }
                    }
                    else
                    {
                        _identity.GachaBoxSlotPanelList[i].gameObject.SetActive(false);
                    }

                    ++addIndex;
                }
                else
                {
                    _identity.GachaBoxSlotPanelList[i].gameObject.SetActive(false);
                }
            }
        }

        // Retry row: a held free gacha item comes first and shows its own icon with a price of 1;
        // otherwise cash point and gold tables show their price, while any other price type, or no
        // table id, shows only the OK button.
        if(_gachaTableId > 0)
        {
            B1DataNode gachaTable = B1DataNodeHelper.GetGachaTableNode(_gachaTableId);
            int priceType = B1DataNodeHelper.GetGachaTablePriceType(gachaTable);
            int priceValue = B1DataNodeHelper.GetGachaTablePrice(gachaTable);
            uint gachaFreeId = B1DataNodeHelper.GetGachaTableFreeGachaItemTableId(gachaTable);

            B1ItemData freeItem = null;

            // gachaFreeId 0 means the table names no free item, so no inventory lookup is made.
            if (gachaFreeId > 0)
                freeItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(gachaFreeId);

            if(freeItem != null && freeItem.GetStackCount() > 0)
            {
                _identity.AgainGachaBtn.IsVisible = true;
                _identity.GachaOKBtn.IsVisible = true;
                _identity.PricePanel.IsVisible = true;
                _identity.OkBtn.IsVisible = false;
                _identity.PriceTypeIcon.SpriteName = freeItem.GetIconName();
                _identity.PriceLabel.Text = "1";
            }
            else if(priceType == (int)PriceType.CashPoint)
            {
                _identity.AgainGachaBtn.IsVisible = true;
                _identity.GachaOKBtn.IsVisible = true;
                _identity.PricePanel.IsVisible = true;
                _identity.OkBtn.IsVisible = false;
                _identity.PriceTypeIcon.SpriteName = "icon_key";
                _identity.PriceTypeIcon.IsVisible = true;
                _identity.PriceLabel.Text = priceValue.ToString();
            }
            else if(priceType == (int)PriceType.Gold)
            {
                _identity.AgainGachaBtn.IsVisible = true;
                _identity.GachaOKBtn.IsVisible = true;
                _identity.PricePanel.IsVisible = true;
                _identity.OkBtn.IsVisible = false;
                _identity.PriceTypeIcon.SpriteName = "icon_gold";
                _identity.PriceTypeIcon.IsVisible = false;
                _identity.PriceLabel.Text = priceValue.ToString();
            }
            else
            {
                _identity.AgainGachaBtn.IsVisible = false;
                _identity.GachaOKBtn.IsVisible = false;
                _identity.PricePanel.IsVisible = false;
                _identity.OkBtn.IsVisible = true;
            }
        }
        else
        {
            _identity.AgainGachaBtn.IsVisible = false;
            _identity.GachaOKBtn.IsVisible = false;
            _identity.PricePanel.IsVisible = false;
            _identity.OkBtn.IsVisible = true;
        }
    }

    public override void Update()
    {
    }

    public void SetGachaRetry( uint gachaTableId )
    {
        _gachaTableId = gachaTableId;
    }

    public void SetStartSlotIndex( int index )
    {
        _startSlotIndex = index;
    }

    public void OnClickOK()
    {
        B1LobbyManager.Instance.ClosePopup("Popup_RewardBoxResult", false);
    }

    /// <summary>
    /// The retry goes through the gacha lobby's OnClickBuyAgain, which requests the draw without a
    /// confirm popup, and then this popup closes; nothing happens when no table id was set.
    /// </summary>
    public void OnClickAgainGachaOK()
    {
        if (_gachaTableId > 0)
        {
            B1LobbyGacha _lobby = B1LobbyManager.Instance.GetLobby("Gacha") as B1LobbyGacha;
            _lobby.OnClickBuyAgain(_gachaTableId);

            B1LobbyManager.Instance.ClosePopup("Popup_RewardBoxResult", false);
        }
    }
}
