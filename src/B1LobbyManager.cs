/*
 * Runs the lobby scene: one MonoBehaviour, found through the static Instance by its tag, that owns
 * every lobby screen, popup, UI panel and lobby character object. Awake collects the dfPanels
 * under the UI roots into LobbyUI by GameObject name, and registers the screen and popup logic
 * objects in LobbyMap and LobbyPopup under the same string keys. ChangeLobby, OpenPopup and
 * ClosePopup swap which logic object and panel are current, and link popups through their Parent
 * references into a stack. Update refreshes the top-menu counters, forwards the frame to the
 * current screen and popup, and turns Escape into close, back or exit. Character GameObjects are
 * built from asset bundles once per name, cached in OwnCharacters, and cloned into a reuse pool on
 * demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class B1LobbyManager : MonoBehaviour
{
    /// <summary>
    /// Each key names two things at once: the GameObject that Awake registers in LobbyUI, and the
    /// entry in LobbyMap or LobbyPopup. SetPanel and SetPopupPanel find a screen's panel by this
    /// shared string. A key renamed here but not on the scene object leaves that screen without a
    /// panel.
    /// </summary>
    public const string LOBBY_TOPMENU = "Top_Menu";
    public const string LOBBY_BOTTOMMENU = "Bottom_Menu";
    public const string LOBBY_ROOT_PANEL = "RootPanel";
    public const string LOBBY_HOME = "Home";
    public const string LOBBY_TEAM = "Hero";
    public const string LOBBY_SHOP = "Shop";
    public const string LOBBY_GACHA = "Gacha";
    public const string LOBBY_FRIEND = "Friend";
    public const string LOBBY_MODESELECT = "Ready";
    public const string LOBBY_QUEST = "Quest";
    public const string LOBBY_POPUP_ItemEarningList = "Popup_ItemEarningList";
    public const string LOBBY_POPUP_CHAR_INFO = "Popup_CharInfo";
    public const string LOBBY_POPUP_CHAR_POSITION = "Popup_CharPosition";
    public const string LOBBY_POPUP_ADVENTUREMODE_STAGESELECT = "Popup_AdventureModeStageSelect";
    public const string LOBBY_POPUP_ADVENTUREMODE_GAMEREADY = "Popup_AdventureModeGameReady";
    public const string LOBBY_POPUP_ConquestMode = "Popup_ConquestMode";
    public const string LOBBY_POPUP_ConquestModeGameReady = "Popup_ConquestModeGameReady";
    public const string LOBBY_POPUP_DailyMode = "Popup_DailyMode";
    public const string LOBBY_POPUP_InfinityMode = "Popup_InfinityMode";
    public const string LOBBY_POPUP_InfinityModeRewardBoxInfo = "Popup_InfinityModeRewardBoxInfo";
    public const string LOBBY_POPUP_InfinityModeRewardList = "Popup_InfinityModeRewardList";
    public const string LOBBY_POPUP_RewardBoxResult = "Popup_RewardBoxResult";
    public const string LOBBY_POPUP_OPTION = "Popup_Option";
    public const string LOBBY_POPUP_AutoClearResult = "Popup_AutoClearResult";
    public const string LOBBY_POPUP_ItemList = "Popup_ItemList";
    public const string LOBBY_POPUP_Language = "Popup_Language";
    public const string LOBBY_POPUP_Cheat = "Popup_Cheat";
    public const string LOBBY_POPUP_NOTICE = "Popup_Notice";
    public const string LOBBY_POPUP_GameExit = "Popup_GameExit";
    public const string LOBBY_POPUP_Help = "Popup_Help";
    public const string LOBBY_POPUP_Coupon = "Popup_Coupon";
    public const string LOBBY_POPUP_AdsSelect = "Popup_AdsSelect";
    /// <summary>
    /// Awake holds the panels with these three names in the EVENT_BLOCK fields and does not put
    /// them in LobbyUI, so GetPanel cannot return them.
    /// </summary>
    public const string LOBBY_EVENTBLOCK = "EventBlock";
    public const string LOBBY_POPUP_EVENTBLOCK = "PopupEventBlock";
    public const string LOBBY_POPUPTOP_EVENTBLOCK = "PopupTopEventBlock";
    /// <summary>
    /// Awake matches this name only to keep it out of LobbyUI.
    /// </summary>
    public const string LOBBY_POPUPTOP_TutorialTouchBlockScreen = "TutorialTouchBlockScreen";
    public const string LOBBY_POPUP_Event = "Popup_Event";
    public const string LOBBY_POPUP_Attendance = "Popup_Attendance";
    /// <summary>
    /// Shown in the shield label in place of "current/max" while the player owns the infinity
    /// shield package.
    /// </summary>
    public const string ShieldMax = "MAX";

    /// <summary>
    /// Start tags for option descriptions. Each is meant to be paired with OptionDescColorEnd
    /// around the text.
    /// </summary>
    public const string OptionDescColorWhiteStart = "[color #ffffff]";
    public const string OptionDescColorMaxLevelStart = "[color #ffe200]";
    public const string OptionDescColorEnd = "[/color]";

    [SerializeField] private B1UILobbyTopMenuIdentity lobbyTopMenuIdentity;
    [SerializeField] private B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity;

    [SerializeField] public dfControl FrameLabel;

    [SerializeField] private int ExpPerSec;
    [SerializeField] private tk2dCamera ClipCameraTeam;
    [SerializeField] private tk2dCamera _clipCameraConquestModeCharChange;
    /// <summary>
    /// Sound name that Awake passes to the sound manager.
    /// </summary>
    [SerializeField] private string BGM;
    [SerializeField] private GameObject Blind;
    [SerializeField] private GameObject BlindPopup;
    /// <summary>
    /// While this object is active, Update ignores Escape entirely. ChangeLobby switches it off.
    /// </summary>
    [SerializeField] private GameObject Loading;

    /// <summary>
    /// These effect fields hold asset names, not objects. The properties below look each one up
    /// under PATH_EFFECT at the moment they are read.
    /// </summary>
    [SerializeField] public string Enchant_Effect;
    [SerializeField] private string enchantEffectResult;
    [SerializeField] private string _enchantSuccessEffect;
    [SerializeField] private string _enchantFailEffect;
    /// <summary>
    /// Exposed unchanged through _Enchant_Result_DelayTime.
    /// </summary>
    [SerializeField] private float Enchant_Result_DelayTime;

    [SerializeField] private string _itemEvolveEffect;
    [SerializeField] private string _itemEvolveEffectResult;
    [SerializeField] private string _itemEvolveSuccessEffect;

    [SerializeField] private string _blingStarEffect;

    [SerializeField] private string _gachaBoxEffect;
    [SerializeField] public string GachaAnimationNormal;
    [SerializeField] public string GachaAnimationPremium;
    [SerializeField] public string GachaAnimRewardBox1;
    [SerializeField] public string GachaAnimRewardBox2;
    [SerializeField] public string GachaAnimRewardBox3;
    [SerializeField] public string GachaAnimRewardBox4;
    [SerializeField] public string GachaAnimRewardBox5;
    [SerializeField] public string GachaAnimGoldPocket;

    [SerializeField] private string Combine_Object;

    [SerializeField] private string _skillLevelupEffectName;

    [SerializeField] private string ItemSlotIconNameWeapon;
    [SerializeField] private string ItemSlotIconNameArmor;
    [SerializeField] private string ItemSlotIconNameNecklace;
    [SerializeField] private string ItemSlotIconNameRing;

    /// <summary>
    /// Each entry pairs a rarity Key with a background sprite name, searched linearly by
    /// ItemRarityBGName.
    /// </summary>
    [SerializeField] private B1ItemGradeExpression[] itemRarityBG;

    /// <summary>
    /// Each entry's Value must be a system-message id written in decimal, because ItemRarityName
    /// runs it through uint.Parse.
    /// </summary>
    [SerializeField] private B1ItemGradeExpression[] itemRarityName;

    [SerializeField] private string AlreadyEquipIconName;
    [SerializeField] private string NewItemIconName;

    /// <summary>
    /// Starts false so the first Update writes the shield, gold and cash labels even if no change
    /// flag is set. After that, each label is rewritten only when its flag is set.
    /// </summary>
    bool _playerInfoInitialized = false;

    public string GetItemSlotIconNameWeapon()
    {
        return ItemSlotIconNameWeapon;
    }
    public string GetItemSlotIconNameArmor()
    {
        return ItemSlotIconNameArmor;
    }

    public string GetItemSlotIconNameNecklace()
    {
        return ItemSlotIconNameNecklace;
    }

    public string GetItemSlotIconNameRing()
    {
        return ItemSlotIconNameRing;
    }

    /// <summary>
    /// Reuses a pooled object when one with the same table id exists. The list is searched front to
    /// back, and the first match is removed and returned while still inactive, because
    /// EnqueLobbyPlayerObject deactivated it. Otherwise the cached OwnCharacters object for that id
    /// is cloned with Instantiate and tagged with the id. The clone copies the source's current
    /// active state. The result is null when the pool has no match and the id was never cached by
    /// SetCharacters.
    /// </summary>
    public GameObject DequeLobbyPlayerObject(uint charTableId)
    {
        GameObject obj = null;
        
        for (int i = 0; i < _lobbyPlayerObjects.Count; i++)
        {
            if (_lobbyPlayerObjects[i].Key == charTableId)
            {
                obj = _lobbyPlayerObjects[i].Value;
                _lobbyPlayerObjects.RemoveAt(i);
                break;
            }
        }

        if(obj == null)
        {
            GameObject lobbyPlayerPrefab = GetCharacter(charTableId);
            if (lobbyPlayerPrefab != null)
            {
                obj = GameObject.Instantiate(lobbyPlayerPrefab) as GameObject;
                if (obj != null)
                {
                    B1LobbyPlayer tempLobbyPlayer = obj.GetSafeComponent<B1LobbyPlayer>();
                    if (tempLobbyPlayer != null)
                    {
                        tempLobbyPlayer.TID = charTableId;
                    }
                }
            }
        }
        return obj;
    }

    /// <summary>
    /// No duplicate check: enqueuing the same object twice puts it in the pool twice. The object is
    /// deactivated so that pooled entries stay hidden until they are dequeued.
    /// </summary>
    public void EnqueLobbyPlayerObject(uint charTableId, GameObject lobbyPlayerObj)
    {
        _lobbyPlayerObjects.Add(new KeyValuePair<uint, GameObject>(charTableId, lobbyPlayerObj));
        lobbyPlayerObj.SetActive(false);
    }

    public tk2dCamera _ClipCameraTeam
    {
        get
        {
            return ClipCameraTeam;
        }
    }

    public tk2dCamera ClipCameraConquestModeCharChange { get { return _clipCameraConquestModeCharChange; } }

    /// <summary>
    /// Starts at uint.MaxValue from its field initializer until a caller sets it.
    /// </summary>
    public uint SelectedItemID { get { return selectedItemID; } set { selectedItemID = value; } }
    public B1ItemData SelectedItemObjet { get { return selectedItemObject; } set { selectedItemObject = value; } }

    /// <summary>
    /// Returns null for names that Awake did not register.
    /// </summary>
    public B1LobbyBase GetLobby(string LobbyName)
    {
        if (LobbyMap.ContainsKey(LobbyName))
            return LobbyMap[LobbyName];
        return null;
    }

    public B1PopupBase GetPopup(string PopupName)
    {
        if (LobbyPopup.ContainsKey(PopupName))
            return LobbyPopup[PopupName];
        return null;
    }

    /// <summary>
    /// Returns whatever the asset bundle manager yields for the name, cast to GameObject. No
    /// instance is created here. The result is null when the lookup fails or the object is not a
    /// GameObject. The other effect properties and getters below follow the same pattern with their
    /// own name field.
    /// </summary>
    public GameObject LevelUpEffectObject
    {
        get
        {
            var effect = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, _skillLevelupEffectName) as GameObject;

            if (effect != null)
            {
                return effect;
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject _Enchant_Effect
    {
        get
        {
            var effect = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, Enchant_Effect) as GameObject;

            if (effect != null)
            {
                return effect;
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject _Enchant_Effect_Result
    {
        get
        {
            var effect = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, enchantEffectResult) as GameObject;

            if (effect != null)
            {
                return effect;
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject EnchantSuccessEffect
    {
        get
        {
            var effect = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, _enchantSuccessEffect) as GameObject;

            if (effect != null)
            {
                return effect;
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject EnchantFailEffect
    {
        get
        {
            var effect = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, _enchantFailEffect) as GameObject;

            if (effect != null)
            {
                return effect;
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject GetItemEvolveEffect()
    {
        var effect = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, _itemEvolveEffect) as GameObject;

        if (effect != null)
        {
            return effect;
        }
        else
        {
            return null;
        }
    }

    public GameObject GetBlingStarEffect()
    {
        var effect = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, _blingStarEffect) as GameObject;

        if (effect != null)
        {
            return effect;
        }
        else
        {
            return null;
        }
    }

    public float _Enchant_Result_DelayTime
    {
        get
        {
            return Enchant_Result_DelayTime;
        }
    }

    /// <summary>
    /// Reads the length in seconds of the skeleton animation "UI_Event01" from the result effect's
    /// Spine data. The result is 0 only when the effect lookup itself returns null. The getter
    /// looks the effect up twice, and the chain assumes a SkeletonAnimation whose data contains
    /// that animation.
    /// </summary>
    public float _Enchant_Result_EndTime
    {
        get
        {
            if (_Enchant_Effect_Result != null)
            {
                return _Enchant_Effect_Result.GetSafeComponent<SkeletonAnimation>().skeletonDataAsset.GetSkeletonData(false).FindAnimation("UI_Event01").Duration;
            }

            return 0f;
        }
    }

    public GameObject _GachaBoxEffect_Object
    {
        get
        {
            var gachabox = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, _gachaBoxEffect) as GameObject;

            if (gachabox != null)
            {
                return gachabox;
            }
            else
            {
                return null;
            }
        }
    }

    public GameObject _Combine_Object
    {
        get
        {
            var combineObject = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_EFFECT, Combine_Object) as GameObject;

            if (combineObject != null)
            {
                return combineObject;
            }
            else
            {
                return null;
            }
        }
    }

    public B1LobbyBase _CurrentLobby
    {
        get
        {
            return CurrentLobby;
        }
    }

    public B1PopupBase _CurrentPopup
    {
        get
        {
            return CurrentPopup;
        }
    }

    /// <summary>
    /// Unity's object-to-bool conversion treats a destroyed SelectedObj as absent, which yields
    /// uint.MaxValue. Otherwise the selected object must carry a B1LobbyPlayer, whose TID is
    /// returned.
    /// </summary>
    public uint SelectedCharacterID
    {
        get
        {
            if (SelectedObj)
            {
                B1LobbyPlayer Character = SelectedObj.GetSafeComponent<B1LobbyPlayer>();
                return Character.TID;
            }
            return uint.MaxValue;
        }
    }

    /// <summary>
    /// Empty rather than null when no screen is current, so IsCurrentLobbyName can call Equals on
    /// it safely.
    /// </summary>
    public string CurrentLobbyName
    {
        get
        {
            if (CurrentLobby != null)
                return CurrentLobby.LobbyName;

            return string.Empty;
        }
    }

    /// <summary>
    /// Empty when no popup is open, which lets ClosePopup and Escape handling compare the name
    /// without a null check.
    /// </summary>
    public string CurrentPopupName
    {
        get
        {
            if (CurrentPopup != null)
                return CurrentPopup.PopupName;

            return string.Empty;
        }
    }

    public GameObject SelectedCharacter { get { return SelectedObj; } set { SelectedObj = value; } }
    public GameObject LeaderPlayer { get { return LeaderObj; } }
    public GameObject SecondaryPlayer { get { return SecondaryObj; } }
    public GameObject ThirdPlayer { get { return ThirdObj; } }
    public string _AlreadyEquipIconName { get { return AlreadyEquipIconName; } }
    public string _NewItemIconName { get { return NewItemIconName; } }

    /// <summary>
    /// Returns the first inspector object whose name matches exactly, using an ordinal,
    /// case-sensitive comparison. Returns null when nothing matches or the array is unset.
    /// </summary>
    public GameObject GetAnchorPositionObject(string objectName)
    {
        if(AnchorPositionObject != null)
        {
            for (int i = 0; i < AnchorPositionObject.Length; ++i)
            {
                if(string.Equals(AnchorPositionObject[i].name, objectName))
                {
                    return AnchorPositionObject[i];
                }
            }
        }

        return null;
    }
    /// <summary>
    /// An unknown panel name counts as not visible rather than throwing.
    /// </summary>
    public bool IsVisiblePanel(string panelName)
    {
        if(LobbyUI.ContainsKey(panelName))
        {
            return LobbyUI[panelName].IsVisible;
        }
        return false;
    }

    public dfPanel GetPanel(string panelName)
    {
        if (LobbyUI.ContainsKey(panelName))
        {
            return LobbyUI[panelName];
        }
        return null;
    }

    /// <summary>
    /// Looks up by character name, the OwnCharacters key, not by table id.
    /// </summary>
    public GameObject GetCharacter(string Name)
    {
        if (OwnCharacters.ContainsKey(Name))
        {
            return OwnCharacters[Name].Value;
        }
        return null;
    }

    /// <summary>
    /// Linear scan of the cache for the first entry whose stored table id matches. Used by
    /// DequeLobbyPlayerObject to find the object to clone.
    /// </summary>
    public GameObject GetCharacter(uint Key)
    {
        foreach (KeyValuePair<string, KeyValuePair<uint, GameObject>> Item in OwnCharacters)
        {
            if (Item.Value.Key == Key)
            {
                return (Item.Value.Value);
            }
        }

        return null;
    }

    /// <summary>
    /// The cast wraps negative values: -1 becomes uint.MaxValue, which matches no cached id unless
    /// one was stored with that value.
    /// </summary>
    public GameObject GetCharacter(int Key)
    {
        return GetCharacter((uint)Key);
    }

    /// <summary>
    /// Succeeds only when the name is cached and its stored table id also equals Key.
    /// </summary>
    public GameObject GetCharacter(string Name, uint Key)
    {
        if (OwnCharacters.ContainsKey(Name))
        {
            if (OwnCharacters[Name].Key == Key)
            {
                return OwnCharacters[Name].Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Detaches every cached character, moves it to the world origin and deactivates it. LeaderObj,
    /// SecondaryObj and ThirdObj keep pointing at these same objects.
    /// </summary>
    public void ResetOwnCharacterPosition()
    {
        foreach (KeyValuePair<string, KeyValuePair<uint, GameObject>> Item in OwnCharacters)
        {
            Item.Value.Value.transform.parent = null;
            Item.Value.Value.transform.position = Vector3.zero;
            Item.Value.Value.SetActive(false);
        }
    }

    /// <summary>
    /// The first entry whose Key equals rarity wins. The result is empty when nothing matches or
    /// the array is unset.
    /// </summary>
    public string ItemRarityBGName(int rarity)
    {
        if (itemRarityBG != null)
        {
            for (int i = 0; i < itemRarityBG.Length; ++i)
            {
                if (rarity == itemRarityBG[i].Key)
                    return itemRarityBG[i].Value;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// The matched Value is parsed as a message id. For example, a Value of "1203" calls
    /// GetSystemMessage(1203). Text that is not numeric makes uint.Parse throw instead of returning
    /// empty.
    /// </summary>
    public string ItemRarityName(int grade)
    {
        if (itemRarityName != null)
        {
            for (int i = 0; i < itemRarityName.Length; ++i)
            {
                if (grade == itemRarityName[i].Key)
                    return B1DataNodeHelper.GetSystemMessage(uint.Parse(itemRarityName[i].Value));
            }
        }

        return string.Empty;
    }

    public dfControl GetPopupTopRootPanel()
    {
        return _popupTopRootPanel;
    }

    /// <summary>
    /// The three screen panels are read by position: 0 is the popup-top screen, 1 the popup screen
    /// and 2 the popup-part screen. The inspector array must follow that order and hold at least
    /// three entries.
    /// </summary>
    public dfPanel GetPopupTopGameScreenPanel()
    {
        return GameScreenPanels[0];
    }
    public dfPanel GetPopupGameScreenPanel()
    {
        return GameScreenPanels[1];
    }

    public dfPanel GetPopupPartGameScreenPanel()
    {
        return GameScreenPanels[2];
    }

    public dfGUIManager GetPopupTopGUIManager()
    {
        return _popupTopGUIManager;
    }

    public dfGUIManager GetPopupGUIManager()
    {
        return _popupGUIManager;
    }

    public dfGUIManager GetLobbyPartGUIManager()
    {
        return _lobbyPartGUIManager;
    }

    [SerializeField]
    private GameObject[] AnchorPositionObject;

    [SerializeField]
    public Color OptionLevelMaxDescColor = new Color(0xff, 0xe2, 0x00, 0xff);

    [HideInInspector]
    bool _needUpdateUIQuestNotice = true;
    bool _needUpdateUITeamNotice = true;
    bool _needUpdateUIGachaNotice = true;

    [SerializeField]
    public B1UIPopupNoticeIdentity PopupNoticeIdentity;

    /// <summary>
    /// Screen logic objects by name. Only the six screens registered in Awake exist, so ChangeLobby
    /// ignores every other key.
    /// </summary>
    Dictionary<string, B1LobbyBase> LobbyMap = new Dictionary<string, B1LobbyBase>();
    Dictionary<string, B1PopupBase> LobbyPopup = new Dictionary<string, B1PopupBase>();
    /// <summary>
    /// Panels by GameObject name. Filled from the scene in Awake and at runtime through
    /// AddPopupPanel. The first registration of a name wins.
    /// </summary>
    Dictionary<string, dfPanel> LobbyUI = new Dictionary<string, dfPanel>();
    /// <summary>
    /// Records the screen requested while IsFade is set, instead of switching immediately.
    /// </summary>
    string PendingKey = string.Empty;

    /// <summary>
    /// Maps character name to a pair of table id and the instantiated lobby object. SetCharacters
    /// fills it once per name.
    /// </summary>
    Dictionary<string, KeyValuePair<uint, GameObject>> OwnCharacters = new Dictionary<string, KeyValuePair<uint, GameObject>>();
    private List<KeyValuePair<uint, GameObject>> _lobbyPlayerObjects = new List<KeyValuePair<uint, GameObject>>();

    [SerializeField] public B1LoadingScreen LoadingScreen;
    [SerializeField] public B1UILobbySceneTutorialIdentity TutorialIdentity;

    [SerializeField] public dfControl TutorialBlockScreenControl_LobbyScenePart;
    [SerializeField]
    public dfControl TutorialBlockScreenControl_LobbyScenePopup;
    [SerializeField]
    public dfControl TutorialBlockScreenControl_LobbyScenePopupTop;
    [SerializeField]
    public B1UIPopupCheatIdentity PopupCheatIdentity;

    /// <summary>
    /// CurrentPopup is the top of the popup stack, and each popup's Parent points at the one
    /// beneath it. After the last popup closes, both CurrentPopup and CurrentPopupPanel are reset
    /// to null.
    /// </summary>
    private B1LobbyBase CurrentLobby;
    private dfPanel CurrentPanel;
    private B1PopupBase CurrentPopup;
    private dfPanel CurrentPopupPanel;

    private dfPanel EVENT_BLOCK;
    private dfPanel POPUP_EVENT_BLOCK;
    private dfPanel POPUPTOP_EVENT_BLOCK;

    private bool IsFade;
    bool useBackButton = false;

    /// <summary>
    /// LeaderObj, SecondaryObj and ThirdObj are filled by PlayCharacter from the team ids and point
    /// into OwnCharacters.
    /// </summary>
    GameObject SelectedObj;
    GameObject LeaderObj;
    GameObject SecondaryObj;
    GameObject ThirdObj;

    uint selectedItemID = uint.MaxValue;
    B1ItemData selectedItemObject;

    /// <summary>
    /// Indexed by B1Enums.EUIRootSortingOrder values. Awake reads the popup-top, popup and
    /// lobby-part entries directly, so those indices must exist.
    /// </summary>
    [SerializeField]
    private Transform[] _UIRootObjects;

    private dfGUIManager _popupTopGUIManager;
    private dfGUIManager _popupGUIManager;
    private dfGUIManager _lobbyPartGUIManager;

    [SerializeField]
    public dfPanel[] GameScreenPanels;
    [SerializeField] private dfControl _popupTopRootPanel;

    //업데이트 주기
    float _timeAccumSec = 0f;


    /// <summary>
    /// Carries the team-join flag across the one-frame wait in DelayOpenCharPosition.
    /// </summary>
    bool _lastTeamJoinOrPosChange = false;

    static GameObject gLobbyManagerObj = null;
    static B1LobbyManager gLobbyManager;

    /// <summary>
    /// Looks again whenever either cached reference is null, including a destroyed object that
    /// Unity compares equal to null. Returns null when no object in the scene carries the
    /// "LobbyManager" tag.
    /// </summary>
    public static B1LobbyManager Instance
    {
        get
        {
            if (null == gLobbyManager || null == gLobbyManagerObj)
            {
                gLobbyManagerObj = GameObject.FindGameObjectWithTag("LobbyManager");
                if (null != gLobbyManagerObj)
                {
                    gLobbyManager = gLobbyManagerObj.GetSafeComponent<B1LobbyManager>();
                }
            }

            return gLobbyManager;
        }
    }

    /// <summary>
    /// Awake builds every lookup table that the rest of the class reads, so its steps must run
    /// before any screen or popup call.
    /// </summary>
    private void Awake()
    {
        if (MonoSingleton<B1GameClient>.Instance.Shop.GetBannerAdsEnabled())
        {
            MonoSingleton<B1AdMobManager>.Instance.ShowBannerAd();
            MonoSingleton<B1AdMobManager>.Instance.RequestInterstitialAd();
        }

        // Frees assets no longer referenced and forces a generation-0 collection as the lobby
        // loads.
        Resources.UnloadUnusedAssets();

        dfMaterialCache.Clear();
        GC.Collect(0, GCCollectionMode.Forced);

        // The search goes exactly two levels below each UI root, root to child to grandchild. Only
        // grandchildren carrying a dfPanel are kept, keyed by their GameObject name. Two panels
        // with the same name make Dictionary.Add throw.
        if (_UIRootObjects != null)
        {
            // Reads the popup-top, popup and lobby-part roots by their sort-order indices.
            _popupTopGUIManager = _UIRootObjects[(int)B1Enums.EUIRootSortingOrder.ePopupTop].GetComponent<dfGUIManager>();
            _popupGUIManager = _UIRootObjects[(int)B1Enums.EUIRootSortingOrder.ePopup].GetComponent<dfGUIManager>();
            _lobbyPartGUIManager = _UIRootObjects[(int)B1Enums.EUIRootSortingOrder.eLobbyPart].GetComponent<dfGUIManager>();

            for(int i = 0; i < _UIRootObjects.Length; ++i)
            {
                Transform uiRootParent = _UIRootObjects[i];

                for (int j = 0; j < uiRootParent.childCount; ++j)
                {
                    Transform child = uiRootParent.GetChild(j);

                    for (int k = 0; k < child.childCount; ++k)
                    {
                        GameObject obj = child.GetChild(k).gameObject;
                        dfPanel panel = obj.GetSafeComponent<dfPanel>();

                        if (panel != null)
                        {
                            string panelName = obj.name;
                            if (string.Equals(LOBBY_EVENTBLOCK, panelName))
                            {
                                EVENT_BLOCK = panel;
                            }
                            else if (string.Equals(LOBBY_POPUP_EVENTBLOCK, panelName))
                            {
                                POPUP_EVENT_BLOCK = panel;
                            }
                            else if (string.Equals(LOBBY_POPUPTOP_EVENTBLOCK, panelName))
                            {
                                POPUPTOP_EVENT_BLOCK = panel;
                            }
                            else if(string.Equals(LOBBY_POPUPTOP_TutorialTouchBlockScreen, panelName))
                            {
                                int tutorialBlockScreenIndex = 0;
                                tutorialBlockScreenIndex = 0;
                            }
                            else
                            {
                                LobbyUI.Add(panelName, panel);
                            }
                        }
                    }
                }
            }
        }

        MonoSingleton<B1SoundManager>.Instance.PlaySound(BGM);
        // FrameLabel must be assigned in the inspector; it is shown or hidden by the client's
        // frame-visibility setting.
        FrameLabel.gameObject.SetActive(MonoSingleton<B1GameClient>.Instance.FrameVisible());
        CurrentPopup = null;
        CurrentPopupPanel = null;

        // Each screen is constructed with the same string it is stored under, so its LobbyName
        // matches the keys that ChangeLobby compares.
        LobbyMap.Add(LOBBY_HOME, new B1LobbyHome(LOBBY_HOME));
        LobbyMap.Add(LOBBY_TEAM, new B1LobbyTeam(LOBBY_TEAM));
        LobbyMap.Add(LOBBY_SHOP, new B1LobbyShop(LOBBY_SHOP));
        LobbyMap.Add(LOBBY_GACHA, new B1LobbyGacha(LOBBY_GACHA));
        LobbyMap.Add(LOBBY_FRIEND, new B1LobbyFriend(LOBBY_FRIEND));
        LobbyMap.Add(LOBBY_QUEST, new B1LobbyQuest(LOBBY_QUEST));
        // Home is current from the start. SetPanel sets CurrentPanel only if a "Home" panel was
        // collected above.
        CurrentLobby = LobbyMap[LOBBY_HOME];
        SetPanel(LOBBY_HOME);

        // A popup's logic can be registered before its panel exists. The character-position and
        // game-exit panels are loaded later and added through AddPopupPanel. The cheat popup is
        // never added here, so OpenPopup ignores its key.
        LobbyPopup.Add(LOBBY_POPUP_OPTION, new B1PopupSystemOption(LOBBY_POPUP_OPTION));
        LobbyPopup.Add(LOBBY_POPUP_ItemEarningList, new B1PopupItemEarningList(LOBBY_POPUP_ItemEarningList));
        LobbyPopup.Add(LOBBY_POPUP_CHAR_INFO, new B1PopupCharInfo(LOBBY_POPUP_CHAR_INFO));
        LobbyPopup.Add(LOBBY_POPUP_CHAR_POSITION, new B1PopupCharPosition(LOBBY_POPUP_CHAR_POSITION));
        LobbyPopup.Add(LOBBY_POPUP_NOTICE, new B1PopupNotice(LOBBY_POPUP_NOTICE));
        LobbyPopup.Add(LOBBY_POPUP_GameExit, new B1PopupGameExit(LOBBY_POPUP_GameExit));
        LobbyPopup.Add(LOBBY_POPUP_ADVENTUREMODE_STAGESELECT, new B1PopupAdventureModeStageSelect(LOBBY_POPUP_ADVENTUREMODE_STAGESELECT));
        LobbyPopup.Add(LOBBY_POPUP_ADVENTUREMODE_GAMEREADY, new B1PopupAdventureModeGameReady(LOBBY_POPUP_ADVENTUREMODE_GAMEREADY));
        LobbyPopup.Add(LOBBY_POPUP_ConquestMode, new B1PopupConquestMode(LOBBY_POPUP_ConquestMode));
        LobbyPopup.Add(LOBBY_POPUP_ConquestModeGameReady, new B1PopupConquestModeGameReady(LOBBY_POPUP_ConquestModeGameReady));
        LobbyPopup.Add(LOBBY_POPUP_DailyMode, new B1PopupDailyMode(LOBBY_POPUP_DailyMode));
        LobbyPopup.Add(LOBBY_POPUP_InfinityMode, new B1PopupInfinityMode(LOBBY_POPUP_InfinityMode));
        LobbyPopup.Add(LOBBY_POPUP_InfinityModeRewardBoxInfo, new B1PopupInfinityModeRewardBoxInfo(LOBBY_POPUP_InfinityModeRewardBoxInfo));
        LobbyPopup.Add(LOBBY_POPUP_InfinityModeRewardList, new B1PopupInfinityModeRewardList(LOBBY_POPUP_InfinityModeRewardList));
        LobbyPopup.Add(LOBBY_POPUP_RewardBoxResult, new B1PopupRewardBoxResult(LOBBY_POPUP_RewardBoxResult));
        LobbyPopup.Add(LOBBY_POPUP_AutoClearResult, new B1PopupAutoClearResult(LOBBY_POPUP_AutoClearResult));
        LobbyPopup.Add(LOBBY_POPUP_ItemList, new B1PopupItemList(LOBBY_POPUP_ItemList));
        LobbyPopup.Add(LOBBY_POPUP_Language, new B1PopupLanguage(LOBBY_POPUP_Language));

        LobbyPopup.Add(LOBBY_POPUP_Help, new B1PopupHelp(LOBBY_POPUP_Help));
        LobbyPopup.Add(LOBBY_POPUP_Coupon, new B1PopupCoupon(LOBBY_POPUP_Coupon));
        LobbyPopup.Add(LOBBY_POPUP_AdsSelect, new B1PopupAdsSelect(LOBBY_POPUP_AdsSelect));
        LobbyPopup.Add(LOBBY_POPUP_Attendance, new B1PopupAttendance(LOBBY_POPUP_Attendance));

        // In non-live builds the cheat prefab is loaded from Resources and hidden. The popup GUI
        // manager adjusts it for the current resolution before AddPrefab copies it, so the new
        // instance starts hidden. Instance here depends on the tag lookup finding this object
        // during Awake.
        if (!B1GameDebugOption.LiveBuild)
        {
            dfGUIManager guiManager = Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

            GameObject go = Resources.Load("Prefabs/Popup_Cheat") as GameObject;
            dfControl control = go.GetComponent<dfControl>();
            control.IsVisible = false;

            guiManager.ResolutionPerform(control);

            control = Instance.GetPopupGameScreenPanel().AddPrefab(go);
            PopupCheatIdentity = control.GetComponent<B1UIPopupCheatIdentity>();
            PopupCheatIdentity.gameObject.SetActive(false);
        }

        //Lobby Popup Sizing
        bool bannerAdsEnabled = MonoSingleton<B1GameClient>.Instance.Shop.GetBannerAdsEnabled();
        if (bannerAdsEnabled && GameScreenPanels != null)
        {
            if (MonoSingleton<B1AdMobManager>.Instance.IsBannerPosTop())
            {
                float bannerViewHeight = MonoSingleton<B1AdMobManager>.Instance.GetBannerViewHeight();
                for (int i = 0; i < GameScreenPanels.Length; ++i)
                {
                    GameScreenPanels[i].Position = new Vector3(GameScreenPanels[i].Position.x, GameScreenPanels[i].Position.y - bannerViewHeight, GameScreenPanels[i].Position.z);
                    GameScreenPanels[i].Size = new Vector2(GameScreenPanels[i].Size.x, GameScreenPanels[i].Size.y - bannerViewHeight);
                }
            }
            else
            {
                float bannerViewHeight = MonoSingleton<B1AdMobManager>.Instance.GetBannerViewHeight();
                for (int i = 0; i < GameScreenPanels.Length; ++i)
                {
                    GameScreenPanels[i].Size = new Vector2(GameScreenPanels[i].Size.x, GameScreenPanels[i].Size.y - bannerViewHeight);
                }
            }
        }
    }

    /// <summary>
    /// Runs after Awake, so the tables exist. The order matters: SetCharacters builds the cache,
    /// PlayCharacter shows the team, UpdateUILobby sets the badges, and DeactiveAllUIPanel hides
    /// the panels before ChangeLobby re-shows Home. ChangeLobby also closes any open popups and
    /// calls Enter on Home again even when Home is already current.
    /// </summary>
    private void OnEnable()
    {
        SetCharacters();
        PlayCharacter();
        UpdateUILobby();

        bool enableAlarm = MonoSingleton<B1OptionManager>.Instance.GetEffectOn();

        DeactiveAllUIPanel();
        ChangeLobby(LOBBY_HOME);
    }

    public void CheckRemainPurchase()
    {
    }

    /// <summary>
    /// Each notice badge follows the matching client query: quest goals reached, any character
    /// upgrade, any gacha notice.
    /// </summary>
    public void UpdateUILobby()
    {
        SetUILobbyQuestNoticeVisible(MonoSingleton<B1GameClient>.Instance.Quest.HasQuestGoalReachedNotice());
        SetUILobbyTeamNoticeVisible(MonoSingleton<B1GameClient>.Instance.CharInven.HasAnyUpgradeNotice());
        SetUILobbyGachaNoticeVisible(MonoSingleton<B1GameClient>.Instance.Gacha.HasAnyNotice());
    }
    public void SetUILobbyQuestNoticeVisible(bool visible)
    {
        // Unlike the team and gacha setters, this one requires QuestNoticeIcon to be assigned.
        lobbyBottomMenuIdentity.QuestNoticeIcon.IsVisible = visible;
    }
    public void SetUILobbyTeamNoticeVisible(bool visible)
    {
        if(lobbyBottomMenuIdentity.TeamNoticeIcon != null)
        {
            lobbyBottomMenuIdentity.TeamNoticeIcon.IsVisible = visible;
        }
    }
    public void SetUILobbyGachaNoticeVisible(bool visible)
    {
        if (lobbyBottomMenuIdentity.GachaNoticeIcon != null)
        {
            lobbyBottomMenuIdentity.GachaNoticeIcon.IsVisible = visible;
        }
    }

    /// <summary>
    /// Fills a bar with exp divided by needExp and labels it through the ratio formatter. Example:
    /// exp 250 and needExp 1000 give a fill of 0.25 and pass 2500 with 2 to CriticalRatioString. A
    /// zero on either side shows "0%", which avoids division by zero. progress must be a
    /// dfProgressBar, or the cast yields null.
    /// </summary>
    private void SetExp(dfControl progress, dfControl expLabel, int needExp, int exp)
    {
        if (needExp == 0 || exp == 0)
        {
            (progress as dfProgressBar).Value = 0f;
            B1GlobalHelper.SetText(expLabel, "0%", true);
        }
        else
        {
            float FillamountVal = (float)exp / (float)needExp;
            (progress as dfProgressBar).Value = FillamountVal;
            B1GlobalHelper.SetText(expLabel, B1StringHelper.CriticalRatioString((int)(FillamountVal * 10000), 2), true);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
        // The shield timer refreshes once per accumulated second. Resetting the counter to 0
        // instead of subtracting 1 drops the fraction past one second, so ticks drift slightly
        // late.
        _timeAccumSec += Time.deltaTime;
        if (_timeAccumSec >= 1f)
        {
            _timeAccumSec = 0f;

            // At or above the recharge cap, the countdown is hidden and UpdateShield is not
            // called. With the infinity package, the label reads MAX. Otherwise the shield state
            // is advanced with the current UnbiasedTime ticks, and the remaining recharge seconds
            // are shown.
            if (MonoSingleton<B1GameClient>.Instance.Player.GetShield() >= MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeMaxCount())
            {
                lobbyTopMenuIdentity.ShieldRechargeLabel.IsVisible = false;
            }
            else if (MonoSingleton<B1GameClient>.Instance.Shop.HasInfinityShieldPackage())
            {
                B1GlobalHelper.SetText(lobbyTopMenuIdentity.ShieldLabel, ShieldMax, true);
                lobbyTopMenuIdentity.ShieldRechargeLabel.IsVisible = false;
            }
            else
            {
                lobbyTopMenuIdentity.ShieldRechargeLabel.IsVisible = true;
                MonoSingleton<B1GameClient>.Instance.Player.UpdateShield(UnbiasedTime.Instance.UtcNow().Ticks);
                string remainTime = B1GlobalHelper.SecondsToTimeStringMinLimited((long)MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeRemainTimeSec());
                lobbyTopMenuIdentity.ShieldRechargeLabel.Text = remainTime;
            }
        }

        // Each change flag is cleared as soon as it is read, so every change rewrites its label
        // exactly once. The first frame writes all labels because _playerInfoInitialized is still
        // false.
        if(MonoSingleton<B1GameClient>.Instance.Player.GetShieldCountChanged() || !_playerInfoInitialized)
        {
            MonoSingleton<B1GameClient>.Instance.Player.SetShieldCountChanged(false);

            if (MonoSingleton<B1GameClient>.Instance.Player.GetShield() >= MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeMaxCount())
            {
                lobbyTopMenuIdentity.ShieldRechargeLabel.IsVisible = false;
            }

            if (MonoSingleton<B1GameClient>.Instance.Shop.HasInfinityShieldPackage())
            {
                B1GlobalHelper.SetText(lobbyTopMenuIdentity.ShieldLabel, ShieldMax, true);
                lobbyTopMenuIdentity.ShieldRechargeLabel.IsVisible = false;
            }
            else
            {
                // Writes "current/max" through the shared string builder. For example, 3 shields
                // with a cap of 5 read "3/5".
                B1GlobalHelper.SetText(lobbyTopMenuIdentity.ShieldLabel, (B1StringHelper.StrBuilder.Append(MonoSingleton<B1GameClient>.Instance.Player.GetShield()).Append("/").Append(MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeMaxCount())).ToString(), true);
            }
        }

        if (MonoSingleton<B1GameClient>.Instance.Player.GetGoldChanged() || !_playerInfoInitialized)
        {
            MonoSingleton<B1GameClient>.Instance.Player.SetGoldChanged(false);
            B1GlobalHelper.PriceString(lobbyTopMenuIdentity.GoldLabel, B1LobbyHelper.Gold, "gold", false, string.Empty, string.Empty);
        }

        if (MonoSingleton<B1GameClient>.Instance.Player.GetCashChanged() || !_playerInfoInitialized)
        {
            MonoSingleton<B1GameClient>.Instance.Player.SetCashChanged(false);
            B1GlobalHelper.PriceString(lobbyTopMenuIdentity.CashLabel, B1LobbyHelper.CashPoint, "cashpoint", false, string.Empty, string.Empty);
        }

        _playerInfoInitialized = true;


        // The current screen and popup both receive Update each frame, so a paused screen under a
        // popup still gets this call.
        if (CurrentLobby != null)
            CurrentLobby.Update();

        if (CurrentPopup != null)
            CurrentPopup.Update();

        // Escape is handled in a fixed order. It is ignored while Loading is active. During a
        // visible tutorial top panel it either closes the exit popup or counts as a tutorial
        // touch. On Home with no popup it opens the exit popup. On another screen with no popup it
        // returns to Home. Otherwise it closes the top popup. If the tutorial object is active but
        // its top panel is hidden, nothing happens.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!Loading.activeSelf)
            {
                if(Instance.TutorialIdentity != null && Instance.TutorialIdentity.gameObject.activeSelf)
                {
                    if(Instance.TutorialIdentity.TutorialPanel_Top.IsVisible)
                    {
                        if(string.Equals(CurrentPopupName, B1LobbyManager.LOBBY_POPUP_GameExit))
                        {
                            ClosePopup(LOBBY_POPUP_GameExit);
                        }
                        else
                        {
                            Instance.TutorialIdentity.OnTouchEvent();
                        }
                    }
                }
                else if (CurrentPopup == null && string.Equals(CurrentLobbyName, LOBBY_HOME))
                {
                    // The exit popup's panel is loaded from Resources on first use and registered
                    // under its key. It is opened one frame later through DelayOpenGameExit. Later
                    // presses open the existing panel directly.
                    if(Instance.GetPanel(LOBBY_POPUP_GameExit) == null)
                    {
                        dfGUIManager guiManager = Instance.GetPopupTopGUIManager().GetComponent<dfGUIManager>();

                        GameObject go = Resources.Load("Prefabs/Popup_GameExit") as GameObject;
                        dfControl control = go.GetComponent<dfControl>();
                        control.IsVisible = false;

                        guiManager.ResolutionPerform(control);

                        control = Instance.GetPopupTopGameScreenPanel().AddPrefab(go);
                        control.RelativePosition = Vector3.zero;
                        Instance.AddPopupPanel(B1LobbyManager.LOBBY_POPUP_GameExit, control as dfPanel);

                        Instance.StartCoroutine(DelayOpenGameExit());
                    }
                    else
                    {
                        Instance.OpenPopup(LOBBY_POPUP_GameExit);
                    }
                }
                else if (CurrentPopup == null)
                {
                    ChangeLobby(LOBBY_HOME);
                }
                else
                {
                    // The character-info popup closes its own inner popups first. Only when none
                    // are open does Escape close the popup itself.
                    if(Instance.CurrentPopupName.Equals(LOBBY_POPUP_CHAR_INFO))
                    {
                        B1PopupCharInfo popupCharInfo = Instance.GetPopup(LOBBY_POPUP_CHAR_INFO) as B1PopupCharInfo;
                        B1PopupCharInfo.InvenState charInfoState = popupCharInfo.GetInvenState();
                        if (popupCharInfo.AnyPopupOpened())
                        {
                            popupCharInfo.CloseAllPopup();
                        }
                        else
                        {
                            ClosePopup(CurrentPopupName);
                        }
                    }
                    else
                    {
                        ClosePopup(CurrentPopupName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits one frame, then opens the exit popup whose panel was added in the previous frame.
    /// </summary>
    IEnumerator DelayOpenGameExit()
    {
        yield return null;

        Instance.OpenPopup(LOBBY_POPUP_GameExit);
    }

    
    public void ApplicationQuit()
    {
        Application.Quit();       
    }

    /// <summary>
    /// Clears useBackButton after the shared frame wait yields.
    /// </summary>
    IEnumerator DelayBackButton()
    {
        yield return B1GlobalStaticValue.frameWait;
        useBackButton = false;
    }

    private void LateUpdate()
    {
        if (CurrentLobby != null)
            CurrentLobby.LateUpdate();

        if (CurrentPopup != null)
            CurrentPopup.LateUpdate();
    }

    /// <summary>
    /// Pushes a popup. Example: on Home, opening CharInfo pauses the screen and leaves
    /// CharInfo.Parent null. Opening Option next sets Option.Parent to CharInfo and pauses
    /// CharInfo. Reopening the current popup keeps its Parent, pauses nothing and calls Enter
    /// again. An unknown key does nothing. If the key has no panel in LobbyUI, CurrentPopupPanel
    /// keeps the previous popup's panel, which is then shown and brought to front.
    /// </summary>
    public void OpenPopup(string key, bool isParentInvisible = false)
    {
        if (LobbyPopup.ContainsKey(key))
        {
            // The main event block goes on with every open and comes off only when the stack
            // empties in ClosePopup.
            EventBlock(true);

            // Hides the parent popup's panel only when asked. Otherwise it stays active beneath
            // the new one.
            if (isParentInvisible && CurrentPopupPanel != null)
            {
                CurrentPopupPanel.gameObject.SetActive(false);
            }

            // The screen is paused only by the first popup. While CurrentPopupPanel is set, nested
            // opens pause the parent popup instead.
            if (CurrentPopupPanel == null && CurrentLobby != null)
            {
                CurrentLobby.Pause(isParentInvisible);
            }

            if (LobbyPopup[key] != CurrentPopup)
                LobbyPopup[key].Parent = CurrentPopup;

            if (CurrentPopup != null && CurrentPopup != LobbyPopup[key])
            {
                CurrentPopup.Pause(isParentInvisible);
            }

            SetPopupPanel(key);

            if (CurrentPopupPanel != null)
            {
                CurrentPopupPanel.gameObject.SetActive(true);
                CurrentPopupPanel.IsVisible = true;
                CurrentPopupPanel.BringToFront();
            }

            CurrentPopup = LobbyPopup[key];
            CurrentPopup.Enter();
        }
    }

    /// <summary>
    /// Does nothing when no popup or panel is current. With isAll false, only the top popup closes,
    /// and only if key names it; any other key is ignored. Closing restores and resumes the parent,
    /// or, when none remains, removes the event block and resumes the screen. With isAll true, key
    /// is ignored and popups are popped until none remain.
    /// </summary>
    public void ClosePopup(string key, bool isAll = false)
    {
        if (CurrentPopup == null || CurrentPopupPanel == null)
        {
            return;
        }

        if (!isAll)
        {
            if (IsCurrentPopupName(key))
            {
                CurrentPopup.Leave();
                CurrentPopupPanel.gameObject.SetActive(false);

                if (CurrentPopup.Parent != null)
                {
                    CurrentPopup.Parent.Resume();
                    CurrentPopup = CurrentPopup.Parent;

                    SetPopupPanel(CurrentPopup.PopupName);

                    CurrentPopupPanel.gameObject.SetActive(true);
                    CurrentPopupPanel.IsVisible = true;
                }
                else
                {
                    EventBlock(false);
                    CurrentPopup = null;
                    CurrentPopupPanel = null;
                    if (CurrentLobby != null)
                    {
                        CurrentLobby.Resume();
                    }
                }
            }
        }
        else
        {
            while (CurrentPopup != null)
            {
                CurrentPopup.Leave();
                CurrentPopupPanel.gameObject.SetActive(false);

                // The self-parent check ends the loop instead of cycling forever on a popup whose
                // Parent is itself.
                if (CurrentPopup.Parent != null && CurrentPopup.Parent != CurrentPopup)
                {
                    CurrentPopup.Parent.Resume();
                    CurrentPopup = CurrentPopup.Parent;

                    SetPopupPanel(CurrentPopup.PopupName);

                    CurrentPopupPanel.gameObject.SetActive(true);
                    CurrentPopupPanel.IsVisible = true;
                }
                else
                {
                    EventBlock(false);
                    CurrentPopup = null;
                    CurrentPopupPanel = null;
                    if (CurrentLobby != null)
                    {
                        CurrentLobby.Resume();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unknown keys are ignored. While IsFade is set, the key is only stored in PendingKey.
    /// Otherwise every popup is closed first, then the old panel, blind and loading overlay are
    /// hidden. A different screen becomes current with Parent set to the old one, after the old
    /// one's Leave runs. Enter always runs, even for the screen already current. Example: a second
    /// ChangeLobby("Home") from Home just calls Home's Enter again.
    /// </summary>
    public void ChangeLobby(string key)
    {
        if (LobbyMap.ContainsKey(key))
        {
            if (IsFade)
            {
                PendingKey = key;
                return;
            }

            ClosePopup(CurrentPopupName, true);

            if (CurrentPanel != null)
            {
                CurrentPanel.gameObject.SetActive(false);
            }
            BlindActive(false);
            LoadingActive(false);

            if (!string.Equals(CurrentLobby.LobbyName, key))
            {
                LobbyMap[key].Parent = CurrentLobby;

                CurrentLobby.Leave();
                CurrentLobby = LobbyMap[key];
            }

            SetPanel(key);

            if (CurrentPanel != null)
            {
                CurrentPanel.gameObject.SetActive(true);
                CurrentPanel.IsVisible = true;
            }

            CurrentLobby.Enter();
        }
    }

    /// <summary>
    /// Hides the panels of every registered popup except InfinityMode and AdventureModeStageSelect,
    /// and the panels of every screen. The top and bottom menus and the event blocks are left as
    /// they are. Keys with no panel in LobbyUI are skipped by TryGetValue.
    /// </summary>
    public void DeactiveAllUIPanel()
    {
        foreach (var lobby in LobbyPopup)
        {
            if(lobby.Key.Equals(LOBBY_POPUP_InfinityMode) || lobby.Key.Equals(LOBBY_POPUP_ADVENTUREMODE_STAGESELECT))
            {
                continue;
            }

            dfPanel panel = null;
            if (LobbyUI.TryGetValue(lobby.Key, out panel))
            {
                panel.gameObject.SetActive(false);
            }
        }

        foreach (var lobby in LobbyMap)
        {
            dfPanel panel = null;
            if (LobbyUI.TryGetValue(lobby.Key, out panel))
            {
                panel.gameObject.SetActive(false);
            }
        }
    }

    public void UpdateUI()
    {
        if (CurrentLobby != null)
            CurrentLobby.UpdateUI();

        UpdateUILobby();
    }

    /// <summary>
    /// First hides the previous team, then shows the characters for the current leader, secondary
    /// and third ids. An id of 0, or an id whose character is not cached, leaves that field on its
    /// previous object, which stays hidden.
    /// </summary>
    public void PlayCharacter()
    {
        if (LeaderObj != null)
            LeaderObj.SetActive(false);

        if (SecondaryObj != null)
            SecondaryObj.SetActive(false);

        if (ThirdObj != null)
            ThirdObj.SetActive(false);

        if ((B1LobbyHelper.LeaderID > 0) && OwnCharacters.ContainsKey(B1DataNodeHelper.GetCharacterName(B1LobbyHelper.LeaderID)))
        {
            LeaderObj = OwnCharacters[B1DataNodeHelper.GetCharacterName(B1LobbyHelper.LeaderID)].Value;
            LeaderObj.SetActive(true);
        }

        if ((B1LobbyHelper.SecondaryID > 0) && OwnCharacters.ContainsKey(B1DataNodeHelper.GetCharacterName(B1LobbyHelper.SecondaryID)))
        {
            SecondaryObj = OwnCharacters[B1DataNodeHelper.GetCharacterName(B1LobbyHelper.SecondaryID)].Value;
            SecondaryObj.SetActive(true);
        }

        if ((B1LobbyHelper.ThirdID > 0) && OwnCharacters.ContainsKey(B1DataNodeHelper.GetCharacterName(B1LobbyHelper.ThirdID)))
        {
            ThirdObj = OwnCharacters[B1DataNodeHelper.GetCharacterName(B1LobbyHelper.ThirdID)].Value;
            ThirdObj.SetActive(true);
        }
    }

    /// <summary>
    /// Ordinal, case-sensitive comparison against the current screen name, which is empty when no
    /// screen is current.
    /// </summary>
    public bool IsCurrentLobbyName(string name)
    {
        if (CurrentLobbyName.Equals(name))
            return true;

        return false;
    }

    public bool IsCurrentPopupName(string name)
    {
        if (CurrentPopupName.Equals(name))
            return true;

        return false;
    }

    /// <summary>
    /// UI slot and tab events go to the top popup when one is open, otherwise to the current
    /// screen, never to both.
    /// </summary>
    public void SlotEventClick(dfControl control)
    {
        if (CurrentPopup != null)
            CurrentPopup.InvokeSlotEventClick(control);
        else if (CurrentLobby != null)
            CurrentLobby.InvokeSlotEventClick(control);
    }

    public void SlotEventFocus(dfControl control)
    {
        if (CurrentPopup != null)
            CurrentPopup.InvokeSlotEventFocus(control);
        else if (CurrentLobby != null)
            CurrentLobby.InvokeSlotEventFocus(control);
    }

    public void TabIndexChanged(dfControl control)
    {
        if (CurrentPopup != null)
            CurrentPopup.InvokeTabIndexChange(control);
        else if (CurrentLobby != null)
            CurrentLobby.InvokeTabIndexChange(control);
    }

    /// <summary>
    /// Needs the EventBlock panel found in Awake. It is brought to front on both show and hide.
    /// </summary>
    public void EventBlock(bool visible)
    {
        B1GlobalHelper.SetVisible(EVENT_BLOCK, visible);
        EVENT_BLOCK.BringToFront();
    }
    public void PopupEventBlock(bool visible)
    {
        B1GlobalHelper.SetVisible(POPUP_EVENT_BLOCK, visible);
        POPUP_EVENT_BLOCK.BringToFront();
    }
    public void BlindActive(bool active)
    {
        B1GlobalHelper.SetActive(Blind, active);
    }

    public void BlindPopupAcitve(bool active)
    {
        B1GlobalHelper.SetActive(BlindPopup, active);
    }

    public void LoadingActive(bool active)
    {
        B1GlobalHelper.SetActive(Loading, active);
    }
    public void PopupTopEventBlock(bool visible)
    {
        B1GlobalHelper.SetVisible(POPUPTOP_EVENT_BLOCK, visible);
        POPUPTOP_EVENT_BLOCK.BringToFront();
    }

    /// <summary>
    /// Each notice opener fills PopupNoticeIdentity and then pushes the notice popup without hiding
    /// its parent. With no identity assigned, the call does nothing and none of the callbacks run.
    /// </summary>
    public void OpenPopupNoticeOkOnly(string title, string desc, string okBtn, B1UIPopupNoticeIdentity.CallbackOk okCallback = null)
    {
        if (PopupNoticeIdentity == null)
            return;

        PopupNoticeIdentity.SetDataOkOnly(title, desc, okBtn, okCallback);
        OpenPopup(LOBBY_POPUP_NOTICE, false);
    }

    public void OpenPopupNoticeOkAndCancel(string title, string desc, string okBtn, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        if (PopupNoticeIdentity == null)
            return;

        PopupNoticeIdentity.SetDataOkAndCancel(title, desc, okBtn, okCallback, cancelCallback);
        OpenPopup(LOBBY_POPUP_NOTICE, false);
    }

    public void OpenPopupNoticeOkAndCancelWithSpeicalBtn(string title, string desc, string okBtn, string cencelBtn, string specialBtnDesc, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null, B1UIPopupNoticeIdentity.CallbackSpeiclBtn callbackSpecial = null)
    {
        if (PopupNoticeIdentity == null)
            return;

        PopupNoticeIdentity.SetDataWithSpecial(title, desc, okBtn, cencelBtn, specialBtnDesc, okCallback, cancelCallback, callbackSpecial);
        OpenPopup(LOBBY_POPUP_NOTICE, false);
    }

    public void OpenPopupNoticeOkAndCancel(string title, string desc, string okBtn, string cancelBtn, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        if (PopupNoticeIdentity == null)
            return;

        PopupNoticeIdentity.SetDataOkAndCancel(title, desc, okBtn, cancelBtn, okCallback, cancelCallback);
        OpenPopup(LOBBY_POPUP_NOTICE, false);
    }

    /// <summary>
    /// A Quest_NotOpenTimeSection result shows no popup, and neither callback is invoked for it.
    /// </summary>
    public void OpenPopupNotice(B1GameResultCode gameResultCode, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        if (PopupNoticeIdentity == null)
            return;

        if(gameResultCode == B1GameResultCode.Quest_NotOpenTimeSection)
        {
            return;
        }

        PopupNoticeIdentity.SetData(gameResultCode, okCallback, cancelCallback);
        OpenPopup(LOBBY_POPUP_NOTICE, false);
    }

    public void OpenPopupNotice(string noticeKey, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        if (PopupNoticeIdentity == null)
            return;

        PopupNoticeIdentity.SetData(noticeKey, okCallback, cancelCallback);
        OpenPopup(LOBBY_POPUP_NOTICE, false);
    }

    /// <summary>
    /// The notice is closed before OnClickOK runs, so a popup opened from the OK callback is pushed
    /// onto whatever is current once the notice is gone. The cancel callback is cleared beforehand.
    /// </summary>
    public void OnClickPopupNoticeOK()
    {
        PopupNoticeIdentity.SetCallbackCancel(null);
        ClosePopup(LOBBY_POPUP_NOTICE);
        PopupNoticeIdentity.OnClickOK();
    }

    /// <summary>
    /// Closes first, then runs the cancel handler, the same order as OK.
    /// </summary>
    public void OnClickPopupNoticeCancel()
    {
        ClosePopup(LOBBY_POPUP_NOTICE);
        PopupNoticeIdentity.OnClickCancel();
    }

    public void OnClickPopupNoticeSpecialBtn()
    {
        PopupNoticeIdentity.SetCallbackCancel(null);
        ClosePopup(LOBBY_POPUP_NOTICE);
        PopupNoticeIdentity.OnClickSpecialBtn();
    }

    public void SetVisibleLobbyBottomMenu(bool visible)
    {
        dfPanel panel = GetPanel(LOBBY_BOTTOMMENU);
        if(panel != null)
        {
            panel.IsVisible = visible;
        }
    }

    public void SetVisibleLobbyHome(bool visible)
    {
        dfPanel panel = GetPanel(LOBBY_HOME);
        if (panel != null)
        {
            panel.IsVisible = visible;
        }
    }

    /// <summary>
    /// For each owned character id, loads "&lt;name&gt;_Lobby" from PATH_PLAYER; for example, a
    /// character named Knight would load "Knight_Lobby". The result is instantiated, tagged with
    /// its id and info, refreshed with UpdateStatus, hidden and cached. Names already cached are
    /// skipped, so repeated OnEnable calls build nothing twice. A character whose asset is missing
    /// is not cached and is tried again next call.
    /// </summary>
    private void SetCharacters()
    {
        List<uint> CharacterList = B1LobbyHelper.ItemCharacters;
        for (int Index = 0; Index < CharacterList.Count; ++Index)
        {
            uint CharTableID = CharacterList[Index];
            string charName = B1DataNodeHelper.GetCharacterName(CharTableID);

            if (OwnCharacters.ContainsKey(charName))
                continue;

            UnityEngine.Object component = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_PLAYER, (charName + "_Lobby"));

            if (component != null)
            {
                GameObject Character = Instantiate(component) as GameObject;

                if (Character != null)
                {
                    B1LobbyPlayer lobbyPlayer = Character.GetSafeComponent<B1LobbyPlayer>();
                    if(lobbyPlayer != null)
                    {
                        lobbyPlayer.TID = CharTableID;
                        lobbyPlayer.Info = B1LobbyHelper.GetItemCharacter(CharTableID);
                        lobbyPlayer.UpdateStatus(true);
                    }

                    Character.SetActive(false);
                    OwnCharacters.Add(charName, new KeyValuePair<uint, GameObject>(CharTableID, Character));
                }
            }
        }
    }

    /// <summary>
    /// Only acts when both a current screen and its panel exist. It raises the event block, then
    /// calls OnComplete if the panel-level overload reports false.
    /// </summary>
    void ActionFade(string key, System.Action OnComplete)
    {
        if (CurrentLobby != null && CurrentPanel != null)
        {
            EventBlock(true);
            if (!ActionFade(key, CurrentPanel))
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        }
    }

    bool ActionFade(string key, dfControl rootControl)
    {
        if (rootControl == null)
        {
            return false;
        }

        bool Finish = false;
        
        return Finish;
    }

    /// <summary>
    /// An unknown key leaves CurrentPanel on the previous screen's panel.
    /// </summary>
    private void SetPanel(string key)
    {
        if (LobbyUI.ContainsKey(key))
        {
            CurrentPanel = LobbyUI[key];
        }
    }

    private void SetPopupPanel(string key)
    {
        if (LobbyUI.ContainsKey(key))
        {
            CurrentPopupPanel = LobbyUI[key];
        }
    }

    /// <summary>
    /// The first panel registered under a name wins, and later calls with the same name are
    /// ignored.
    /// </summary>
    public void AddPopupPanel(string panelName, dfPanel panel)
    {
        if(!LobbyUI.ContainsKey(panelName))
        {
            LobbyUI.Add(panelName, panel);
        }
    }

    /// <summary>
    /// The flag is stored in a field so the delayed coroutine can read it a frame later. On first
    /// use the prefab is loaded from Resources, hidden, sized and added under the popup-top screen,
    /// then registered and opened next frame. Later calls set the flag on the popup and open it at
    /// once.
    /// </summary>
    public void OpenPopupCharPosition(bool TeamJoinOrPosChange)
    {
        _lastTeamJoinOrPosChange = TeamJoinOrPosChange;

        if (Instance.GetPanel(LOBBY_POPUP_CHAR_POSITION) == null)
        {
            dfGUIManager guiManager = Instance.GetPopupTopGUIManager().GetComponent<dfGUIManager>();

            GameObject go = Resources.Load("Prefabs/Popup_CharPosition") as GameObject;
            dfControl control = go.GetComponent<dfControl>();
            control.IsVisible = false;

            guiManager.ResolutionPerform(control);

            control = Instance.GetPopupTopGameScreenPanel().AddPrefab(go);
            control.RelativePosition = Vector3.zero;
            Instance.AddPopupPanel(LOBBY_POPUP_CHAR_POSITION, control as dfPanel);

            Instance.StartCoroutine(DelayOpenCharPosition());
        }
        else
        {
            B1PopupCharPosition popupCharPos = Instance.GetPopup(LOBBY_POPUP_CHAR_POSITION) as B1PopupCharPosition;
            popupCharPos.TeamJoinOrPosChange = _lastTeamJoinOrPosChange;

            Instance.OpenPopup(LOBBY_POPUP_CHAR_POSITION);
        }
    }

    /// <summary>
    /// Runs one frame after the panel is added. It hands the stored flag to the popup and then
    /// opens it.
    /// </summary>
    IEnumerator DelayOpenCharPosition()
    {
        yield return null;

        B1PopupCharPosition popupCharPosition = Instance.GetPopup(LOBBY_POPUP_CHAR_POSITION) as B1PopupCharPosition;
        popupCharPosition.TeamJoinOrPosChange = _lastTeamJoinOrPosChange;
        Instance.OpenPopup(LOBBY_POPUP_CHAR_POSITION);
    }

    //public hierachy class
    public class ControlTag
    {
        /// <summary>
        /// Key is the Unity tag used to find the control; Value is that control's dfControl.
        /// </summary>
        public KeyValuePair<string, dfControl> Tag;
        /// <summary>
        /// Stays null until the first child is added.
        /// </summary>
        public List<ControlTag> Child;

        public ControlTag(string key, dfControl value)
        {
            Tag = new KeyValuePair<string, dfControl>(key, value);
        }

        public bool ContainKey(string key)
        {
            return string.Equals(Tag.Key, key);
        }

        /// <summary>
        /// Searches the direct children of control for the Unity tag first, then descends into each
        /// child that has children of its own. The first match anywhere is added under RootTag, not
        /// under the intermediate control, and the search stops with true.
        /// </summary>
        bool AddChild(ControlTag RootTag, dfControl control, string key)
        {
            if (control != null)
            {
                for (int i = 0; i < control.transform.childCount; ++i)
                {
                    Transform child = control.transform.GetChild(i);

                    if (string.Equals(child.tag, key))
                    {
                        if (RootTag.Child == null)
                            RootTag.Child = new List<ControlTag>();

                        RootTag.Child.Add(new ControlTag(key, control.transform.GetChild(i).GetSafeComponent<dfControl>()));
                        return true;
                    }
                }
                for (int i = 0; i < control.transform.childCount; ++i)
                {
                    Transform child = control.transform.GetChild(i);

                    if (child.childCount > 0 && AddChild(RootTag, child.GetSafeComponent<dfControl>(), key))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// All keys but the last form a path resolved with FindControl. The last key is the Unity
        /// tag searched under that node's control. Example: AddChild("A", "B") finds child "A",
        /// then adds the first descendant of A's control tagged "B" as A's child. With one key the
        /// search runs under this node. A missing path or no tagged descendant adds nothing. An
        /// empty call fails on the last-key index.
        /// </summary>
        public void AddChild(params string[] keys)
        {
            ControlTag threadTag = this;
            if (keys.Length > 1)
            {
                string[] tempKeys = new string[keys.Length - 1];
                for (int i = 0; i < keys.Length - 1; ++i)
                {
                    tempKeys[i] = keys[i];
                }

                threadTag = FindControl(tempKeys);
            }

            if (threadTag != null && !AddChild(threadTag, threadTag.Tag.Value, keys[keys.Length - 1]))
            {

            }
        }

        /// <summary>
        /// Matches the first key against direct children only, then recurses with the remaining
        /// keys. Example: ("A", "B", "C") finds child A, then asks A for ("B", "C"). Returns null
        /// as soon as a level has no children or no match.
        /// </summary>
        public ControlTag FindControl(params string[] keys)
        {
            if (Child != null)
            {
                for (int i = 0; i < Child.Count; ++i)
                {
                    ControlTag controlTag = Child[i];
                    if (controlTag.ContainKey(keys[0]))
                    {
                        if (keys.Length == 1)
                        {
                            return controlTag;
                        }
                        else if (keys.Length == 2)
                        {
                            return controlTag.FindControl(keys[1]);
                        }
                        else
                        {
                            string[] Keys = new string[keys.Length - 1];
                            for (int j = 1; j < keys.Length; ++j)
                            {
                                Keys[j - 1] = keys[j];
                            }

                            return controlTag.FindControl(Keys);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the control at the end of the key path, or null when any key along the path is
        /// missing.
        /// </summary>
        public dfControl GetControl(params string[] keys)
        {
            ControlTag controlTag = FindControl(keys);
            if (controlTag != null)
            {
                return controlTag.Tag.Value;
            }

            return null;
        }
    }
}
