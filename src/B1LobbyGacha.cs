/*
 * Runs the lobby's gacha screen. On entry it collects the shop-visible gacha table ids into a
 * virtualized scroll list and asks the server for the current time. Every buy path goes through
 * DoGacha, which chooses between a free item, a confirm popup and a rewarded ad, and each ends in
 * RequestGacha. A successful draw plays a looping box animation, then coroutines started on the
 * lobby manager lower the input blocks, play a screen-change effect and finally open the reward
 * result popup with the table id for a retry. _lastGachaTableId is the state all these steps read,
 * with uint.MaxValue meaning no table chosen yet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class B1LobbyGacha : B1LobbyBase
{
    /// <summary>
    /// Table id of the most recent draw attempt; uint.MaxValue is the "none yet" value that
    /// OnClickAgainGacha, DoGacha and RequestGacha check. RequestGacha reads its id only from here,
    /// and DelayOpenPopupGachaResult passes it to the result popup for the retry button.
    /// </summary>
    public uint _lastGachaTableId = uint.MaxValue;

    private B1UILobbyGachaIdentity _lobbyGachaIdentity;

    private int MinimumGachaTime = 2;
    private Vector2 GachaSlotTerm = Vector2.zero;
    private Vector2 PressedMousePos = Vector2.zero;
    private List<GameObject> InvenSlots = new List<GameObject>();
    private bool IsGachaEnd = false;
    private bool IsCallback = false;
    private long CallbackWeaponObjectID = 0;

    /// <summary>
    /// Ids of gacha tables whose shop-visible flag is set, in data-node order; filled on the first
    /// Enter only and handed to the scroll panel as its virtualized data source.
    /// </summary>
    private List<uint> m_gachaSlotTableIdLsit = new List<uint>();

    private dfControl PressedInvenControl = null;
    private GameObject SelectedInven = null;

    private GameObject TrytoGachaObj = null;
    private GameObject GachaScreenChangeEffect = null;

    public B1LobbyGacha(string name)
        : base(name)
    {
    }

    public override void Enter()
    {
        // The identity lookup and table scan run only on the first Enter, so later visits reuse
        // the list instead of appending the same ids again.
        if (_lobbyGachaIdentity == null)
        {
            dfPanel lobbyPanel = B1LobbyManager.Instance.GetPanel("Gacha");
            _lobbyGachaIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyGachaIdentity>(lobbyPanel);

            List<B1DataNode> nodes = B1DataNodeHelper.GetNodes("GachaTable.Gacha");

            for (int i = 0; i < nodes.Count; ++i)
            {
                bool visible = B1DataNodeHelper.GetGachaTableGachaShopVisible(nodes[i]);
                if (visible)
                {
                    uint gachaTableId = B1DataNodeHelper.GetUIntAttribute(nodes[i], "ID");
                    m_gachaSlotTableIdLsit.Add(gachaTableId);
                }
            }
        }
        // Server time is requested on every Enter, and UpdateUI is called here rather than from
        // the time callback.
        RequestTime();

        UpdateUI();
    }

    /// <summary>
    /// Fetches the server's UTC time and passes it to the client's gacha state on success; popups
    /// stay blocked and the loading indicator shown until the callback runs, and any other result
    /// opens a notice popup for that result code.
    /// </summary>
    public void RequestTime()
    {
        B1LobbyManager.Instance.PopupEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow((B1GameResultCode result, long timeNowUtc) =>
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);

            if (result == B1GameResultCode.Success)
            {
                MonoSingleton<B1GameClient>.Instance.Gacha.UpdateTime(timeNowUtc);
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
            }
        });
    }

    public override void Leave()
    {
    }

    public override void Pause(bool invisible = false)
    {
    }

    public override void Resume()
    {
    }

    /// <summary>
    /// Scrolls the slot panel to the top and rebinds it to the cached id list; does nothing until
    /// Enter has found the UI identity.
    /// </summary>
    public override void UpdateUI()
    {
        if (_lobbyGachaIdentity == null) { return; }

        List<B1DataNode> nodes = B1DataNodeHelper.GetNodes("GachaTable.Gacha");

        _lobbyGachaIdentity.GachaSlotScrollPanel.ScrollToTop();
        _lobbyGachaIdentity.GachaSlotScrollPanel.Virtualize<uint>(m_gachaSlotTableIdLsit);
    }

    public override void Update()
    {
    }

    /// <summary>
    /// A buy from a list slot goes through the confirm and price checks in DoGacha.
    /// </summary>
    public void OnClickBuy(uint gachaTableId)
    {
        DoGacha(gachaTableId);
    }

    public void OnClickBuyAgain(uint gachaTableId)
    {
        // questionPopup false makes DoGacha call RequestGacha at once, skipping the confirm popup
        // and the ad branch alike.
        DoGacha(gachaTableId, false);
    }

    /// <summary>
    /// The four fixed-button handlers use table ids 1 to 4, the same ids for which RequestGacha
    /// plays the Levelup sound.
    /// </summary>
    public void OnClickNormalGachaBuy1()
    {
        uint gachaTableId = 1U;
        DoGacha(gachaTableId);
    }

    public void OnClickNormalGachaBuy10()
    {
        uint gachaTableId = 2U;
        DoGacha(gachaTableId);
    }

    public void OnClickPremiumGachaBuy1()
    {
        uint gachaTableId = 3U;
        DoGacha(gachaTableId);
    }

    public void OnClickPremiumGachaBuy10()
    {
        uint gachaTableId = 4U;
        DoGacha(gachaTableId);
    }

    /// <summary>
    /// Repeats the previous table's draw through the normal confirm path; ignored until some table
    /// id has been stored.
    /// </summary>
    public void OnClickAgainGacha()
    {
        if (_lastGachaTableId != uint.MaxValue)
        {
            DoGacha(_lastGachaTableId);
        }

    }

    /// <summary>
    /// Chooses how a draw starts: questionPopup false, or a held free gacha item with a positive
    /// stack, goes straight to RequestGacha; otherwise the table's price type picks a confirm popup
    /// for cash point or gold, or a rewarded ad.
    /// </summary>
    protected void DoGacha(uint gachaTableId, bool questionPopup = true)
    {
        if (gachaTableId == uint.MaxValue)
            return;

        // Stored before any branch, so a cancelled confirm popup or an ad that never plays still
        // leaves this id for RequestGacha and the again button.
        _lastGachaTableId = gachaTableId;

        B1DataNode gachaTable = B1DataNodeHelper.GetGachaTableNode(_lastGachaTableId);
        uint freeGachaItemId = B1DataNodeHelper.GetGachaTableFreeGachaItemTableId(gachaTable);

        B1ItemData freeItem = null;
        // A free item id of 0 means the table names no free item, so no inventory lookup is made
        // and the price branches are used.
        if (freeGachaItemId > 0)
        {
            freeItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(freeGachaItemId);
        }

        if (questionPopup == false || (freeItem != null && freeItem.GetStackCount() > 0))
        {
            RequestGacha();
        }
        else
        {
            int priceType = B1DataNodeHelper.GetGachaTablePriceType(gachaTable);
            int priceValue = B1DataNodeHelper.GetGachaTablePrice(gachaTable);

            string priceDescription = string.Empty;

            if (priceType == (int)PriceType.CashPoint)
            {
                priceDescription = B1GlobalHelper.PriceString(null, priceValue, "cashpoint", true, string.Empty, string.Empty);

                string title = B1DataNodeHelper.GetGachaTableTitle(gachaTable);
                string message = B1DataNodeHelper.GetGachaTableBuyDesc(gachaTable);
                // OK in the confirm popup calls RequestGacha, which draws from the
                // _lastGachaTableId stored above.
                B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, message, priceDescription, RequestGacha);
            }
            else if (priceType == (int)PriceType.Gold)
            {
                priceDescription = B1GlobalHelper.PriceString(null, priceValue, "gold", true, string.Empty, string.Empty);

                string title = B1DataNodeHelper.GetGachaTableTitle(gachaTable);
                string message = B1DataNodeHelper.GetGachaTableBuyDesc(gachaTable);
                B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, message, priceDescription, RequestGacha);
            }
            else if (priceType == (int)PriceType.Ads)
            {
                // The last draw time for this table and the current time come from the client's
                // gacha state and UnbiasedTime, both in ticks.
                long lastGachaTimeTicks = MonoSingleton<B1GameClient>.Instance.Gacha.GetLastGachaTimeUtc(_lastGachaTableId);
                long nowTimeTicks = UnbiasedTime.Instance.UtcNow().Ticks;

                long adsCoolTimeSec = B1DataNodeHelper.GetGachaTableAdsCoolTimeSec(gachaTable);

                // Next allowed time is the last draw plus the cooldown at 10,000,000 ticks per
                // second; for example a 300 s cooldown adds 3,000,000,000 ticks. If now is still
                // earlier, the method returns without showing an ad or a message.
                long nextGachaTimeTicks = lastGachaTimeTicks + (adsCoolTimeSec * System.TimeSpan.TicksPerSecond);

                bool canVisitable = nowTimeTicks >= nextGachaTimeTicks;
                if (canVisitable)
                {
                    // Checked before the ad is shown: a full item inventory opens the
                    // Gacha_ItemInvenMax notice and returns without playing an ad.
                    if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
                    {
                        B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Gacha_ItemInvenMax, null, null);
                        return;
                    }

                    // Loading and top-popup blocking stay on until the ad reports its result and
                    // are cleared for every result.
                    B1LobbyManager.Instance.LoadingActive(true);
                    B1LobbyManager.Instance.PopupTopEventBlock(true);

                    MonoSingleton<B1AdsManager>.Instance.Show((B1AdsManager.ShowResult result) =>
                    {
                        B1LobbyManager.Instance.LoadingActive(false);
                        B1LobbyManager.Instance.PopupTopEventBlock(false);

                        switch (result)
                        {
                            case B1AdsManager.ShowResult.Finished:
                            {
                                // Only a Finished ad leads to a draw. Tables 8, 9 and 10 each also
                                // record one ad view under their own analytics key, while Skipped
                                // and Failed only write a log line.
                                RequestGacha();

                                if(_lastGachaTableId == 8)
                                {
                                    MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("Gacha_Eq", 1);
                                }
                                else if(_lastGachaTableId == 9)
                                {
                                    MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("Gacha_Mt", 1);
                                }
                                else if(_lastGachaTableId == 10)
                                {
                                    MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("Gacha_Arc", 1);
                                }
                            }
                            break;
                            case B1AdsManager.ShowResult.Skipped: { B1DebugHelper.LogWarning("Video was skipped."); } break;
                            case B1AdsManager.ShowResult.Failed: { B1DebugHelper.LogError("Video failed to show."); } break;
                        }
                    }, false);
                }
            }
        }
    }

    /// <summary>
    /// Sends the draw for _lastGachaTableId with input, popup input and loading all blocked. On
    /// success only the loading indicator is lowered here, and the two input blocks stay up until
    /// GachaResultDelay lowers them after the box animation; on failure both are lowered at once.
    /// </summary>
    public void RequestGacha()
    {
        if (_lastGachaTableId == uint.MaxValue)
            return;

        B1LobbyManager.Instance.EventBlock(true);
        B1LobbyManager.Instance.PopupEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        MonoSingleton<B1GameClient>.Instance.TryGacha(_lastGachaTableId, false, (B1GameResultCode result, List<B1ItemData> gachaItems) =>
        {
            B1LobbyManager.Instance.LoadingActive(false);
            if (result == B1GameResultCode.Success)
            {
                if ( TrytoGachaObj == null)
                {
                    // The box effect is instantiated on the first successful draw and reused for
                    // later ones.
                    TrytoGachaObj = GameObject.Instantiate(B1LobbyManager.Instance._GachaBoxEffect_Object) as GameObject;
                }
                if ( TrytoGachaObj != null)
                {
                    TrytoGachaObj.SetActive(true);

                    float gachaAnimTime = 1.0f;

                    SkeletonAnimation animation = B1ObjectHelper.GetSafeComponent<SkeletonAnimation>(TrytoGachaObj);
                    if (animation != null)
                    {
                        B1DataNode gachaTable = B1DataNodeHelper.GetGachaTableNode(_lastGachaTableId);
                        string PlayAnimName = B1DataNodeHelper.GetGachaTableAnimName(gachaTable);

                        animation.state.SetAnimation(0, PlayAnimName, true);
                        // The wait is the clip's length divided by playback speed, looked up by
                        // the component's AnimationName; for example a 2 s clip at timeScale 2
                        // gives a 1 s wait. Without a SkeletonAnimation the 1 s default is used.
                        gachaAnimTime = animation.skeletonDataAsset.GetSkeletonData(false).FindAnimation(animation.AnimationName).Duration / animation.timeScale;
                    }

                    B1LobbyManager.Instance.BlindActive(true);
                    // true makes the final popup step flag the quest lobby for a UI refresh.
                    bool updateQuestProgress = true;
                    B1LobbyManager.Instance.StartCoroutine(GachaResultDelay(updateQuestProgress, gachaAnimTime));

                    if(_lastGachaTableId == 1 || _lastGachaTableId == 2 || _lastGachaTableId == 3 || _lastGachaTableId == 4)
                    {
                        MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
                    }
                }
            }
            else
            {
                B1LobbyManager.Instance.EventBlock(false);
                B1LobbyManager.Instance.PopupEventBlock(false);

                if (result == B1GameResultCode.NetworkError)
                {
                    // On NetworkError the notice is given a callback that calls RequestGacha again
                    // for the same _lastGachaTableId; other failures only show the notice.
                    B1LobbyManager.Instance.OpenPopupNotice(result, ()=>
                    {
                        RequestGacha();
                    },
                    null
                    );
                }
                else
                {
                    B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
                }
            }
        });
    }

    /// <summary>
    /// Replays the box-opening sequence for the given table id without contacting the server. It
    /// takes the animation from gachaTableId but leaves _lastGachaTableId unchanged, so the result
    /// popup's retry still uses the previous id. It raises no input blocks itself, though
    /// GachaResultDelay still lowers them, and it plays Levelup for every table.
    /// </summary>
    public void GachaEffectStartForLastGachaItem( uint gachaTableId )
    {
        if (TrytoGachaObj == null)
        {
            TrytoGachaObj = GameObject.Instantiate(B1LobbyManager.Instance._GachaBoxEffect_Object) as GameObject;
        }
        if (TrytoGachaObj != null)
        {
            TrytoGachaObj.SetActive(true);

            float gachaAnimTime = 1.0f;

            SkeletonAnimation animation = B1ObjectHelper.GetSafeComponent<SkeletonAnimation>(TrytoGachaObj);
            if (animation != null)
            {
                B1DataNode gachaTable = B1DataNodeHelper.GetGachaTableNode(gachaTableId);
                string PlayAnimName = B1DataNodeHelper.GetGachaTableAnimName(gachaTable);

                animation.state.SetAnimation(0, PlayAnimName, true);
                gachaAnimTime = animation.skeletonDataAsset.GetSkeletonData(false).FindAnimation(animation.AnimationName).Duration / animation.timeScale;
            }

            B1LobbyManager.Instance.BlindActive(true);
            bool updateQuestProgress = true;
            B1LobbyManager.Instance.StartCoroutine(GachaResultDelay(updateQuestProgress, gachaAnimTime));

            MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
        }
    }

    /// <summary>
    /// Runs after the box animation: it marks the draw ended, lowers both input blocks and the
    /// blind, hides the box, and plays the screen-change effect once, scheduling it to hide after
    /// the clip's length (not divided by timeScale).
    /// </summary>
    public IEnumerator GachaResultDelay(bool updateQuestProgress, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        IsGachaEnd = true;
        B1LobbyManager.Instance.EventBlock(false);
        B1LobbyManager.Instance.PopupEventBlock(false);
        B1LobbyManager.Instance.BlindActive(false);

        if (TrytoGachaObj != null)
            TrytoGachaObj.SetActive(false);

        if (GachaScreenChangeEffect == null)
        {
            GachaScreenChangeEffect = GameObject.Instantiate(B1LobbyManager.Instance._Enchant_Effect_Result) as GameObject;
        }
        if(GachaScreenChangeEffect != null)
        {
            GachaScreenChangeEffect.SetActive(true);
            SkeletonAnimation spineAnimation = B1ObjectHelper.GetSafeComponent<SkeletonAnimation>(GachaScreenChangeEffect);
            if(spineAnimation != null)
            {
                spineAnimation.state.SetAnimation(0, spineAnimation.AnimationName, false);

                float effectAnimTime = spineAnimation.skeletonDataAsset.GetSkeletonData(false).FindAnimation(spineAnimation.AnimationName).Duration;
                B1LobbyManager.Instance.StartCoroutine(GachaScreenChangeEffectDelayDeactive(effectAnimTime));
            }
        }

        // The reward popup opens after the lobby manager's _Enchant_Result_DelayTime, so the
        // screen-change effect starts first.
        B1LobbyManager.Instance.StartCoroutine(DelayOpenPopupGachaResult(updateQuestProgress, B1LobbyManager.Instance._Enchant_Result_DelayTime));

        UpdateUI();

        B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
        // Flags the character info popup's inventory view for an update, since the draw has added
        // items.
        popupCharInfo.SetNeedUpdateUIInventory(true);
    }

    /// <summary>
    /// Hides the screen-change effect once its one-shot animation has had time to play; the object
    /// is kept for the next draw.
    /// </summary>
    public IEnumerator GachaScreenChangeEffectDelayDeactive(float delay)
    {
        yield return new WaitForSeconds(delay);

        if(GachaScreenChangeEffect != null)
        {
            GachaScreenChangeEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps both input blocks up for the delay, then lowers them and the blind, plays the Gacha
    /// sound and opens the reward popup. Afterwards it refreshes the quest lobby when
    /// updateQuestProgress is true, the lobby UI and the Hero lobby's notices.
    /// </summary>
    public IEnumerator DelayOpenPopupGachaResult(bool updateQuestProgress, float delay)
    {
        B1LobbyManager.Instance.EventBlock(true);
        B1LobbyManager.Instance.PopupEventBlock(true);
        yield return new WaitForSeconds(delay);
        B1LobbyManager.Instance.EventBlock(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        B1LobbyManager.Instance.BlindActive(false);

        MonoSingleton<B1SoundManager>.Instance.PlaySound("Gacha");

        B1PopupRewardBoxResult popup = B1LobbyManager.Instance.GetPopup("Popup_RewardBoxResult") as B1PopupRewardBoxResult;
        // The table id is handed over before OpenPopup, so the popup already has it when it builds
        // its retry price row.
        popup.SetGachaRetry(_lastGachaTableId);
        B1LobbyManager.Instance.OpenPopup("Popup_RewardBoxResult", false);

        if (TrytoGachaObj != null)
            TrytoGachaObj.SetActive(false);

        if (updateQuestProgress == true)
        {
            B1LobbyQuest lobby = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
            lobby.SetNeedUpdateUI(true);
        }

        B1LobbyManager.Instance.UpdateUILobby();

        B1LobbyTeam lobbyTeam = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
        lobbyTeam.SetNeedUpdateUINotice(true);
        lobbyTeam.UpdateUINotice();
    }

    /// <summary>
    /// Sets popup input blocking to the given value after delay seconds.
    /// </summary>
    public IEnumerator DelayPopupEventBlock(bool visible, float delay)
    {
        yield return new WaitForSeconds(delay);
        B1LobbyManager.Instance.PopupEventBlock(visible);
    }

    public void UpdateQuestProgress()
    {
    }
}
