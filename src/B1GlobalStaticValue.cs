using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static holder for game-wide constants, sprite and text ids, shared scratch buffers and the state
/// that carries a replay or next-stage choice from a result screen into the next game run.
/// Everything in it is static, so any value written here stays alive across scenes until something
/// overwrites it.
/// </summary>
public static class B1GlobalStaticValue
{
    // 우리가 쓰는 게임화면은 0~8m, 0~14m 공간이다. 지름 1m 원이 화면에 꽉 찬다고 생각하면 된다.
    public const float left = 0.0f;
    /// <summary>
    /// The playfield spans 0 to 8 on x and 0 to 14 on y, in world units. The edge checks at the
    /// bottom of the class compare raw coordinates against these four values.
    /// </summary>
    public const float right = 8.0f;
    public const float up = 14.0f;
    public const float down = 0.0f;

    /// <summary>
    /// One simulation step lasts 1/48 of a second, about 0.0208 s. frameWait is built from this
    /// value, so changing it also changes how long each of those coroutine waits lasts.
    /// </summary>
    public const float frame = 1.0f / 48f; // 프레임 시간

	// 캐릭터의 애니메이션이나 투사체의 흔들림이나 레이저 좌표같이 주사율에 영향주는 값은 다음 상수를 곱하는 식으로 계산한다
	public const float animFramePerSec = 30.0f; // 1초에 30프레임짜리를 기준으로 한다.

	/// <summary>
	/// Both values start at zero and stay zero until something assigns them. Code that divides by
	/// either one must not run before they are set.
	/// </summary>
	public static float camPixelWidth = 0f;
	public static float camPixelHeight = 0f;

    /// <summary>
    /// The base layout is 640 x 1060 pixels. That gives a 640:1060 aspect ratio, roughly 0.604
    /// width to height.
    /// </summary>
    public const float basePixelWidth = 640f; // 기준해상도에 있는 액자들의 픽셀위치는 640X1060에 맞춰서 배치되었다
    public const float basePixelHeight = 1060f;
    /// <summary>
    /// 640 * 0.75 = 480 pixels per meter. At that scale the 8 m playfield width takes 3840 base
    /// pixels, so the base layout is not a one-to-one pixel view of the playfield.
    /// </summary>
    public const float basePixelperMeter = basePixelWidth * 0.75f; // 이 값이 미터당 픽셀 수이다.

    // 플레이어 그룹 넘버
    public const ulong playerGroupID = 1;

    // 대역폭 계산 단위
    public const int BandWidthPerGrade = 10000;

    // 기본 옵션 설정 문자열
    public const string strOptionBase = "BGM[On|100],Effect[On|100],Optimize[Middle],Push[On],Control[Left]";

    /// <summary>
    /// Maps an item grade from 1 to 6 onto its icon sprite name. Zero, negative values and anything
    /// above 6 fall back to the grade-1 sprite.
    /// </summary>
    public static string GetIconItemGradeSpriteName(int grade)
    {
        switch(grade)
        {
            case 1: return Icon_ItemGrade1;
            case 2: return Icon_ItemGrade2;     
            case 3: return Icon_ItemGrade3;     
            case 4: return Icon_ItemGrade4;     
            case 5: return Icon_ItemGrade5;     
            case 6: return Icon_ItemGrade6;     
        }
        // Out-of-range grades land here and quietly show the lowest-grade icon, with no error
        // raised.
        return Icon_ItemGrade1;
    }

    /// <summary>
    /// Same 1 to 6 mapping as above, but for the popup variant of the icon. Any other value falls
    /// back to the grade-1 popup sprite.
    /// </summary>
    public static string GetIconItemPopupGradeSpriteName(int grade)
    {
        switch (grade)
        {
            case 1: return Icon_ItemPopupGrade1;
            case 2: return Icon_ItemPopupGrade2;
            case 3: return Icon_ItemPopupGrade3;
            case 4: return Icon_ItemPopupGrade4;
            case 5: return Icon_ItemPopupGrade5;
            case 6: return Icon_ItemPopupGrade6;
        }
        return Icon_ItemPopupGrade1;
    }

    /// <summary>
    /// These sprite names are mutable static fields rather than const. Whatever is assigned to them
    /// at runtime is what the getters above will return from then on.
    /// </summary>
    public static string Icon_ItemGrade1 = "Icon_ItemGrade1";
    public static string Icon_ItemGrade2 = "Icon_ItemGrade2";
    public static string Icon_ItemGrade3 = "Icon_ItemGrade3";
    public static string Icon_ItemGrade4 = "Icon_ItemGrade4";
    public static string Icon_ItemGrade5 = "Icon_ItemGrade5";
    public static string Icon_ItemGrade6 = "Icon_ItemGrade6";

    public static string Icon_ItemPopupGrade1 = "Icon_ItemPopupGrade1";
    public static string Icon_ItemPopupGrade2 = "Icon_ItemPopupGrade2";
    public static string Icon_ItemPopupGrade3 = "Icon_ItemPopupGrade3";
    public static string Icon_ItemPopupGrade4 = "Icon_ItemPopupGrade4";
    public static string Icon_ItemPopupGrade5 = "Icon_ItemPopupGrade5";
    public static string Icon_ItemPopupGrade6 = "Icon_ItemPopupGrade6";
    
    /// <summary>
    /// These two values are inline sprite tags in bracket form, not bare sprite names. They are
    /// meant to be placed into label text, not passed to a sprite lookup.
    /// </summary>
    public static string Icon_GradeOf1 = "[sprite Icon_CharacterGrade0of1]";
    public static string Icon_Grade1 = "[sprite icon_itemgrade]";

    /// <summary>
    /// Maps a character grade onto the "In6" sprite set. Unlike GetIconCharacterGradeSpriteName, an
    /// unknown grade falls back to the grade-1 sprite, not the grade-6 one.
    /// </summary>
    public static string GetIconCharacterGradeSpriteName2(int grade)
    {
        switch (grade)
        {
            case 1: return Icon_CharacterGrade1In6;
            case 2: return Icon_CharacterGrade2In6;
            case 3: return Icon_CharacterGrade3In6;
            case 4: return Icon_CharacterGrade4In6;
            case 5: return Icon_CharacterGrade5In6;
            case 6: return Icon_CharacterGrade6In6;
        }
        return Icon_CharacterGrade1In6;
    }

    public static string Icon_CharacterGrade0of1 = "Icon_CharacterGrade0of1";
    public static string Icon_CharacterGrade1of6 = "Icon_CharacterGrade1of6";
    public static string Icon_CharacterGrade2of6 = "Icon_CharacterGrade2of6";
    public static string Icon_CharacterGrade3of6 = "Icon_CharacterGrade3of6";
    public static string Icon_CharacterGrade4of6 = "Icon_CharacterGrade4of6";
    public static string Icon_CharacterGrade5of6 = "Icon_CharacterGrade5of6";
    /// <summary>
    /// Grade 6 points to "Icon_CharacterGrade6", which does not follow the "6of6" naming used by
    /// grades 1 through 5. It is the same string used by Icon_CharacterGrade6In6.
    /// </summary>
    public static string Icon_CharacterGrade6of6 = "Icon_CharacterGrade6";
    
    public static string Icon_CharacterGrade1In6 = "Icon_CharacterGrade1In6";
    public static string Icon_CharacterGrade2In6 = "Icon_CharacterGrade2In6";
    public static string Icon_CharacterGrade3In6 = "Icon_CharacterGrade3In6";
    public static string Icon_CharacterGrade4In6 = "Icon_CharacterGrade4In6";
    public static string Icon_CharacterGrade5In6 = "Icon_CharacterGrade5In6";
    /// <summary>
    /// This shares the "Icon_CharacterGrade6" string with Icon_CharacterGrade6of6. Both getters
    /// therefore return the same sprite for grade 6.
    /// </summary>
    public static string Icon_CharacterGrade6In6 = "Icon_CharacterGrade6";
    
    /// <summary>
    /// Maps a character grade onto the "of6" sprite set. Any value outside 1 to 6 returns the
    /// grade-6 sprite, which is the opposite fallback from the two item getters above.
    /// </summary>
    public static string GetIconCharacterGradeSpriteName(int grade)
    {
        switch (grade)
        {
            case 1: return Icon_CharacterGrade1of6;
            case 2: return Icon_CharacterGrade2of6;
            case 3: return Icon_CharacterGrade3of6;
            case 4: return Icon_CharacterGrade4of6;
            case 5: return Icon_CharacterGrade5of6;
            case 6: return Icon_CharacterGrade6of6;
        }
        return Icon_CharacterGrade6of6;
    }
    
    /// <summary>
    /// Every case, including the default, returns ItemColor1. The result is the same whatever grade
    /// is passed in.
    /// </summary>
    public static Color32 GetItemNameGradeColor(int grade)
    {
        switch (grade)
        {
            case 1: return ItemColor1;
            case 2: return ItemColor1;
            case 3: return ItemColor1;
            case 4: return ItemColor1;
            case 5: return ItemColor1;
            case 6: return ItemColor1;
        }
        return ItemColor1;
    }

    /// <summary>
    /// Ids of slow-type abnormal states. Note that 4001 to 4003 are also used by the Msg_Kamcord
    /// ids further down, which are a different kind of id.
    /// </summary>
    public const uint obs_pupplepoison_slow_abnormalID = 4001;
    public const uint player_death_slow_abnormalID = 4002;
    public const uint boss_alert_slow_abnormalID = 4003;
    /// <summary>
    /// INVALID_ANY is the "no value" marker for signed ints. INVALID_ID plays the same role for
    /// uint ids.
    /// </summary>
    public const int INVALID_ANY = -1;
    /// <summary>
    /// 4294967295 is uint.MaxValue, so this sentinel can never collide with a real id that lies
    /// below the uint maximum.
    /// </summary>
    public const uint INVALID_ID = 4294967295;
    /// <summary>
    /// SO_ keys are stat option strings. They must match the table data character for character,
    /// because they are compared as plain strings.
    /// </summary>
    public const string SO_TYPE_SELF = "Self";        // 캐릭터, 무기, 장비, 진법, 코드젬
    public const string SO_TYPE_SKILL = "Skill";        // 성약, 영흔
    public const string SO_TYPE_BOSS = "Boss";
    public const string SO_Kind_Add = "Add";           // 값만큼 증가
    /// <summary>
    /// "Subs" and "Subtract" are two separate keys with the same meaning in the comment. Option
    /// data written with either one needs a matching key here.
    /// </summary>
    public const string SO_Kind_Subs = "Subs";         // 값만큼 감소
    public const string SO_Kind_Subtract = "Subtract";         // 값만큼 감소
    public const string SO_Kind_Percent = "Percent";       // 값만큼 퍼센트 증가
    public const string SO_KEY_Atk = "BulletAtk";       // 공격력
    public const string SO_KEY_AtkRatio = "BulletAtkRatio";       // 공격력
    public const string SO_KEY_AtkSpeed = "AtkSpeed";       // 공격 속도
    public const string SO_KEY_AtkSpeedRatio = "AtkSpeedRatio";       // 공격 속도
    public const string SO_KEY_HP = "HP";       // 체력
    public const string SO_KEY_HPRatio = "HPRatio";       // 체력
    public const string SO_KEY_HPRecoveryPerSec = "HPRecoveryPerSec";   // HP회복
    public const string SO_KEY_CriticalDamageRatio = "CriticalDamageRatio";       // 크리티컬 공격력 증가
    public const string SO_KEY_CriticalRatio = "CriticalRatio";       // 크리티컬 확률
    public const string SO_KEY_CoolTime = "CoolTime";       // 쿨타임
    public const string SO_KEY_CoolTimeRatio = "CoolTimeRatio";       // 쿨타임
    public const string SO_KEY_Range = "Range";       // 사정거리
    public const string SO_KEY_RangeRatio = "RangeRatio";       // 사정거리
    public const string SO_KEY_BulletCount = "BulletCount";       // 발사수
    /// <summary>
    /// The key text "LiftDuration" is spelled exactly this way. Option data must use the same
    /// spelling to match.
    /// </summary>
    public const string SO_KEY_LiftDuration = "LiftDuration";       // 지속시간
    public const string SO_KEY_Distance = "Distance";       // 공격거리
    public const string SO_KEY_DistanceRatio = "DistanceRatio";       // 공격거리
    public const string SO_KEY_Penetration = "Penetration";     // 보스몬스터에 대한 추가공격력
    public const string SO_KEY_PenetrationRatio = "PenetrationRatio";     // 보스몬스터에 대한 추가공격력
    public const string SO_KEY_Pushforce = "Pushforce";     // 넉백 파워
    public const string SO_KEY_PushforceRatio = "PushforceRatio";     // 넉백 파워
    public const string SO_KEY_HPAbsorbPerMonsterKillRatio = "HPAbsorbPerMonsterKillRatio";     // 몬스터가 죽을시 hp 회복
    public const string SO_KEY_HPAbsorbPerMonsterHitRatio = "HPAbsorbPerMonsterHitRatio";     // 몬스터 타격시 hp 회복
    public const string SO_KEY_Dodge = "Dodge";     // 회피
    public const string SO_KEY_DodgeRatio = "DodgeRatio";     // 회피
    public const string SO_KEY_ObstacleDamageRatio = "ObstacleDamageRatio";     // 장애물 공격력
    public const string SO_KEY_TeamMoveSpeedRatio = "TeamMoveSpeedRatio";     // 팀 이동 속도
    public const string SO_KEY_DamageRatio = "DamageRatio";     // 피해 감소
    public const string SO_KEY_DropItemObtainRadiusRatio = "DropItemObtainRadiusRatio";     // 아이템 획득 반경
    public const string SO_KEY_ShortDistanceDamageRatio = "ShortDistanceDamageRatio";     // 근거리 피해 감소
    public const string SO_KEY_LongDistanceDamageRatio = "LongDistanceDamageRatio";     // 원거리 피해 감소
    public const string SO_KEY_GoldAcquireRatio = "GoldAcquireRatio";     // 골드 획득량
    public const string SO_KEY_BONUS_GOLD = "Gold";     // 골드 획득량
    public const string SO_KEY_BONUS_SCORE = "Score";     // 점수 획득량
    public const string SO_KEY_BONUS_EXP = "Exp";     // 경험치 획득량
    public const string SO_KEY_Add1BulletRatio = "Add1BulletRatio";     // 추가 발사 확률
    public const string SO_KEY_Add2BulletRatio = "Add2BulletRatio";     // 추가 발사 확률
    public const string SO_KEY_ArmorIgnoreRatio = "ArmorIgnoreRatio";     // 방어구 무시
    public const string SO_KEY_ArmorRatio = "ArmorRatio";     // 방어력

	public const int ACTIVE_ITEM_COUNT = 0;
	
	/// <summary>
	/// Item ids for in-game consumables. They step by 10, from 411 up to 451.
	/// </summary>
	public const int INVINCIBLE = 411;
	public const int RESURRECTION = 421;
	public const int SKILLRECHARGE_RANDOM = 431;
	public const int SKILLRECHARGE_LEADER = 441;
	public const int SKILLRECHARGE_ALL = 451;

    // 인앱 팝업 윈도우 타입
    public const string NORMALYN_POPUP_KEY_ItemSell = "ItemSell";
    /// <summary>
    /// NORMALYN popup keys identify popup types by string. They must match the key the popup code
    /// uses.
    /// </summary>
    public const string NORMALYN_POPUP_KEY_GACHA = "Gacha";
    public const string NORMALYN_POPUP_KEY_SHOP = "Shop";
    public const string NORMALYN_POPUP_KEY_BUYCHARACTER = "BuyCharacter";
    public const string NORMALYN_POPUP_KEY_CHARGEGOLD = "ChargeGold";
    public const string NORMALYN_POPUP_KEY_CHARGECRYSTAL = "ChargeCrystal";
    public const string NORMALYN_POPUP_KEY_CHARGEHEART = "ChargeHeart";
    public const string NORMALYN_POPUP_KEY_EQUIPGEM = "EquipGem";
    public const string NORMALYN_POPUP_KEY_EXIT = "Exit";

    public const string BTN_CLICK_SOUND = "UIButton";

    //윈도우 알람 상수
    public const string PARENT_ALARM = "parentAlarm";
    /// <summary>
    /// Alarm names are event strings. The sender and the receiver must use the same spelling for
    /// the event to connect.
    /// </summary>
    public const string SPAWNEND_ALARM = "spawnComplete";
    public const string ACTIONDEATH_ALARM = "actionDeath";
    public const string CHECKKILL_ALARM = "checkKill";
    public const string DAMAGED_ALARM = "Damaged";

/// <summary>
/// //Data TID 관련
/// </summary>
    public const uint MESSAGE_CANCEL = 102;    //테이블에 있는 값 취소버튼
    public const uint MESSAGE_OK = 103;    //테이블에 있는 값 확인버튼
    public const uint Msg_Popup_Title_Notice = 713; //공지사항


    //캐릭터 구매 팝업
    public const uint MESSAGE_TITLE_ASK_BUY_CHAR = 701;    //캐릭터 구매 확인
    /// <summary>
    /// 801 is reused by the character, gacha and shop confirmation popups. Editing that one row
    /// changes all three.
    /// </summary>
    public const uint MESSAGE_DESC_ASK_BUY_CHAR = 801;     //구매하시겠습니까?
    public const uint MESSAGE_TITLE_BUY_CHAR = 702;        //구매완료  
    public const uint MESSAGE_DESC_BUY_CHAR = 802;         //캐릭터를 구매하였습니다.
    public const uint MESSAGE_BUY_CONSUMEITEM_OK = 803;    //강화소재 구매[%s]획득 하였습니다.

    // 가챠 팝업
    public const uint MESSAGE_TITLE_GACHA = 701;                    //구매 확인
    public const uint MESSAGE_DESC_ASK_GACHA = 801;                 // XX을(를) 사용하시겠습니까?
    public const uint Msg_FreeGacha = 1216; // [게임시작 보상](무료획득)]

    // Shop 팝업
    public const uint MESSAGE_TITLE_SHOP = 701;                    //구매 확인
    public const uint MESSAGE_DESC_ASK_SHOP = 801;                 // XX을(를) 구매하시겠습니까?
    public const uint MESSAGE_TITLE_SHOP_BUY = 702;                 //구매 완료
    public const uint MESSAGE_DESC_SHOP_BUY = 802;

    //인앱광고 관련
    public const uint Msg_Desc_Ads_Video_CoolTimeRemain = 930;  //TNK 동영상  적립 가능 잔여 시간
    public const uint Msg_Desc_Ads_Video_NotEnoughSupply = 931; //구좌가 없습니다.
    public const uint Msg_TNKOfferWallTitle = 927;              //오퍼월
    public const uint Msg_Shop_Ads_ShieldFull = 1224; //보유 쉴드가 최대치를 초과하여 보상을 받으실 수 없습니다.

    //로그인 제한 기능
    public const uint Msg_GotoLoginForRemoveAds = 667; // 출석보상부스터를 설치하면 광고가 영구적으로 제거됩니다. 확인 취소 로그인으로

    //충전하기
    public const uint MESSAGE_TITLE_CHARGEGOLD = 704;     //골드 충전
    public const uint MESSAGE_DESC_CHARGEGOLD = 806;
    public const string MESSAGE_ICON_CHARGEGOLD = "icon_gold";   
    public const uint MESSAGE_TITLE_CHARGECRYSTAL = 705;    //아크스톤 충전
    public const uint MESSAGE_DESC_CHARGECRYSTAL = 807;     // 011 아크스톤이 충전되었습니다.
    public const string MESSAGE_ICON_CHARGECRYSTAL = "icon_key";  
    /// <summary>
    /// 810 is also MESSAGE_DESC_UPDATEGOOGLEPLAY. Both names point to the same text row.
    /// </summary>
    public const uint MESSAGE_DESC_ARCSTONE = 810;     // 011 아크스톤이 충전되었습니다.
    public const uint MESSAGE_TITLE_CHARGEHEART = 706;      //보급 충전
    public const uint MESSAGE_DESC_CHARGEHEART = 808;      // 05 만큼 충전되었습니다.
    /// <summary>
    /// 809 is also MESSAGE_DESC_ASK_EQUIPGEM, so the two share one text row.
    /// </summary>
    public const uint MESSAGE_DESC_CHARGEHEART_SIMPLE = 809;      //  충전되었습니다.
    public const string MESSAGE_ICON_CHARGEGUARD = "icon_guard";  

    //젬끼우기
    public const uint MESSAGE_TITLE_EQUIPGEM = 707;                    //구매 확인
    public const uint MESSAGE_DESC_ASK_EQUIPGEM = 809;                 // XX을(를) 사용하시겠습니까?

    //구글업데이트
    public const uint MESSAGE_TITLE_UPDATEGOOGLEPLAY = 708;                    // 업데이트 확인
    public const uint MESSAGE_DESC_UPDATEGOOGLEPLAY = 810;                 // 버전을 업데이트 하시겠습니까?

    //게임 종료
    public const uint MESSAGE_TITLE_EXIT = 709;                    // 확인
    public const uint MESSAGE_DESC_EXIT = 811;                 // 게임을 종료 하시겠습니까?

    // ItemStatus
    public const uint MESSAGE_ITEM_STATUS_ATK = 105;         // 공격력
    public const uint MESSAGE_ITEM_STATUS_CRITICAL = 106;    // 크리티컬
    public const uint MESSAGE_ITEM_STATUS_CRITICALRATIO = 107;    // 크리티컬 증가
    public const uint MESSAGE_ITEM_STATUS_ARMOR = 108;              // 방어력
    public const uint MESSAGE_ITEM_STATUS_LEVEL = 109;               // 레벨
    public const uint MESSAGE_ITEM_STATUS_EnchantLevelMax = 110;          // 강화Max
    public const uint MESSAGE_ITEM_STATUS_AtkCountPerSec = 111;
    public const uint MESSAGE_ITEM_STATUS_COUNT = 112;

    public const uint Msg_ItemEquipClass_All = 2001;//ItemEquipClass_All=모든캐릭터  //"<class='1,2,3' icon='[sprite icon_character_class]' /> >

    // item message

    public const uint Msg_Desc_EquipItemSellImpossible = 714; //000 아이템은 판매가 불가능합니다.

    /// <summary>
    /// 5524 lies well outside the 300-range status ids. The infinity-mode score name used in the
    /// character detail view is Msg_Char_StatusDetailInfoName_InfinityModeScroreIncPercent, which
    /// is 325.
    /// </summary>
    public const uint Msg_Item_OptionName_InfinityModeScroreIncPercent = 5524; //2601CharInfinityModeScroreIncPercent 	무한모드 점수 획득량

    //캐릭터 텍스트
    public const uint Message_Char_StatusName_Class = 201;  //클래스
    public const uint Message_Char_StatusName_WeaponType = 202;  //무기타입
    public const uint Message_Char_StatusName_Atk = 203;  //공격력
    public const uint Message_Char_StatusName_HP = 204;  //체력
    public const uint Message_Char_StatusName_Def = 205;  //방어력
    public const uint Message_Char_StatusName_Power = 206;  //전투력
    public const uint Msg_Char_StatusDetailInfoName_AtkTitle = 301;  //공격력
    public const uint Msg_Char_StatusDetailInfoName_ArmorTitle = 302;  //방어력
    public const uint Msg_Char_StatusDetailInfoName_HPTitle = 303;  //체력
    public const uint Msg_Char_StatusDetailInfoName_SpecialTitle = 304;  // 특성

    public const uint Msg_Char_StatusDetailInfoName_Atk = 305;  //공격력 //char_AtkP
    public const uint Msg_Char_StatusDetailInfoName_AtkCountPerSec = 306;  //공격횟수/초 //2602CharAtkCountPerSecInc
    public const uint Msg_Char_StatusDetailInfoName_CriticalDamage = 307;  //크리티컬 데미지 //2603CharCriticalDamageInc
    public const uint Msg_Char_StatusDetailInfoName_CriticalPercent = 308;  //크리티컬 발동 확률  //2604CharCriticalPercent
    public const uint Msg_Char_StatusDetailInfoName_ArmorPenetration = 309;  //방어구 무시  //2610CharArmorPenetrationInc
    public const uint Msg_Char_StatusDetailInfoName_BossAtkInc = 310;  //보스 몬스터 추가 데미지  //  2605CharBossRelatedAtkP
    public const uint Msg_Char_StatusDetailInfoName_Armor = 311;  //방어력  //char_ArmorP
    public const uint Msg_Char_StatusDetailInfoName_DemageDec = 312;  //피해 감소  //2606CharDamageDown
    public const uint Msg_Char_StatusDetailInfoName_ShortDistanceDemageDec = 313;  //근거리 피해 감소  //2607CharShortDistanceDamageDown
    public const uint Msg_Char_StatusDetailInfoName_LongDistanceDemageDec = 314;  //원거리 피해 감소  //2608CharLongDistanceDamageDown
    public const uint Msg_Char_StatusDetailInfoName_DodgePercent = 315;  //회피율  //2609CharDodgePercent
    public const uint Msg_Char_StatusDetailInfoName_BossArmorIncPercent = 316;  //보스 방어력 무시  //2611CharBossArmorIgnorePercent

    public const uint Msg_Char_StatusDetailInfoName_HP = 317;  //체력 //char_HPP
    public const uint Msg_Char_StatusDetailInfoName_HPRecoveryPer10Sec = 318;  //체력 회복  //2612CharHPRecoveryPer10Sec
    public const uint Msg_Char_StatusDetailInfoName_HPRecovertyPercentPerMonsterKill = 319;  //처치시 체력 회복  //2613CharHPRecovertyPercentPerMonsterKill
    public const uint Msg_Char_StatusDetailInfoName_SkillAtkInc = 320;  //영혼 공격력 추가  //2614CharSkillAtkInc
    public const uint Msg_Char_StatusDetailInfoName_SkillCoolTimeDec = 321;  //영혼 재사용시간  //2615CharSkillCoolTimeDec
    public const uint Msg_Char_StatusDetailInfoName_TeamMoveSpeedInc = 322;  //이동속도  //2616CharTeamMoveSpeedInc
    public const uint Msg_Char_StatusDetailInfoName_DropItemObtainRadiusInc = 323;  //드랍아이템 획득범위  //2617CharDropItemObtainRadiusInc
    public const uint Msg_Char_StatusDetailInfoName_GoldAcquireIncRatio = 324;  //골드 획득량  //2618CharGoldAcquireIncRatio
    public const uint Msg_Char_StatusDetailInfoName_InfinityModeScroreIncPercent = 325;  //무한모드 점수 획득량  //  2601CharInfinityModeScroreIncPercent
    
    public const uint Msg_Char_Skill_CurrentLevel = 401; // 현재 LV
    public const uint Msg_Char_Skill_NextLevel_Possibile = 402;// 다음 레벨
    public const uint Msg_Char_Skill_NextLevel_Impossibile = 403; 
    public const uint Msg_Char_Skill_LearnPossible = 404;// 다음 레벨
    public const uint Msg_Char_Skill_LearnImpossible = 405; // 배울 수 없음

    //팀 구성
    public const uint Msg_Team_Position_Leader = 501;
    public const uint Msg_Team_Position_Second = 502;
    public const uint Msg_Team_Position_Third = 503;

    //인벤 버튼
    public const uint Msg_CharInfo_Inven_EquipmentTab = 601;// "장비품"
    public const uint Msg_CharInfo_Inven_ResourceTab = 602;// "강화소재"
    
    //인벤 확장
    public const uint Msg_CharInfo_Inven_ItemInvenExtend_Title = 747;// "아이템 유저"
    public const uint Msg_CharInfo_Inven_ItemInvenExtend_Desc = 748;//  "장비품 슬롯을 %d -> %d으로 확장합니다."
    public const uint Msg_CharInfo_Inven_ItemInvenExtendLevelMax = 749;// "소유중인 장비품과 강화소재 슬롯을 모두 사용할 수 없으면 확장이 불가능합니다."

    // 소재 획득처 메시지
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_ItemLevelUp = 7831;// "LV2201LevelUpResourceItemGetTids"// 장비의 LEVEL을 상승 시키기 위해: 장비강화 던전, 무한모드
    
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_ItemEnchant = 7832;// "LV2201EnchantResourceItemGetTids"// 장비의 강화 레벨을 상승 시키기 위해: 장비강화 던전, 무한모드    
    /// <summary>
    /// 7824 is also MSG_Desc_ItemEvolve_Info. Both names resolve to the same text row.
    /// </summary>
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_ItemEvolve = 7824;// "LV2201EvolveResourceItemGetTids"//	장비의 진화에 필요한 소재 획득을 위해: 장비진화소재 던전, 무한모드    
    /// <summary>
    /// 7825 is also Msg_Desc_ItemCompose_Info, so both resolve to the same row.
    /// </summary>
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_ItemCompose = 7825;// "LV2201ComposeResourceItemGetTids" //장비의 합성에 필요한 소재 획득을 위해: 장비강화 던전, 무한 모드    
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_CharLevelUp = 7835;// "LV1302CharLevelUpResourceItemGetTids"  	캐릭터의 레벨을 상승 시키기 위해: 캐릭터강화 던전
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_CharEnchant = 7833;// "LV1302CharEnchantResourceItemGetTids"// 캐릭터의 강화 레벨을 상승 시키기 위해: 캐릭터강화 던전
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_CharEvolve = 7834;// "LV1302CharEvolveResourceItemGetTids"// 캐릭터의 진화에 필요한 소재 획득을 위해: 캐릭터진화소재 던전  	
    public const uint Msg_CharInfo_Inven_NotExistResourceDesc_ItemExtract = 7836;// "LV1302ItemExtractResourceItemGetTids"// 장비 추출에 필요한 소재 획득을 위해: 캐릭터강화 던전	

    // 캐릭터 강화
    public const uint Msg_CharInfo_CharEnchant_GreateSuccessEnchantExp = 1204;// "{이미지}:greatsuccess:획득 {0}":강화대성공은 이것으로 100%로 변경(설정-게임의 내용)
    public const uint Msg_CharInfo_CharEnchant_SuccessEnchantExp = 1205;// Img={이미지}=>"<subrate=1,-10><color=#FFFFFFFF><class=Message_Char_Success icon='[sprite icon_success1]'/></color></subrate>"  // value1=획득배수=>"<subrate=0.9,10><color=#FFFFFFFF>X{value1}</color></subrate>"
    public const uint Msg_CharInfo_CharEnchant_AtkIncDesc = 1206;// value1=강화수치=>"<subrate=1,-10><color=#FFFFFFFF>{value1}</color></subrate>"
    public const uint Msg_CharInfo_CharEnchant_ArmorIncDesc = 1207;// value1=강화수치=>"<subrate=1,-10><color=#FFFFFFFF>{value1}</color></subrate>"
    public const uint Msg_CharInfo_CharEnchant_HPIncDesc = 1208;// value1=강화수치=>"<subrate=1,-10><color=#FFFFFFFF>{value1}</color></subrate>"
    
    // item_sell
    public const uint Msg_Title_ItemSell = 718;//ItemSell=아이템 판매	"Title_ItemSell", true);   //로컬: ItemSellPopup	"LetterSpacing=-5%"기존기능	
    public const uint Msg_Title_ItemSellQuestion = 719;// ItemSellQuestion=%s  판매하시겠습니까?	"Title_ItemSellQuestion", true);   //로컬: ItemSellPopup	"{value1}을(를) 판매하시겠습니까?"	기존기능(FLabel 재사용)	
    public const uint Msg_Title_ItemSellUnderGrade = 1355; //Msg_Title_ItemSellUnderGrade, "해당 등급 장비품은 판매가 되지 않습니다. 목록에서 선택을 해제해주시길 바랍니다."
    public const uint Msg_Title_ItemSellUnderGradeBtn = 1356;// Msg_Title_ItemSellUnderGradeBtn, "해당 희귀도(왼쪽향한 화살표) 이하의 모든 장비품을 판매 목록에서 자동으로 제외합니다"
    public const uint Msg_ItemSellBtn = 1152; //장비품판매1152ItemSell_Btn

    // Team_LevelUp
    public const uint Msg_Title_TeamLevelUp = 720;// "TeamLevelUp"                 // Level UP!!                   // 기존 기능
    public const uint Msg_Desc_TeamLevelUp_TeamLevel = 721;// "Desc_TeamLevelUp_TeamLevel"  // %d -> %d                     // 기존 기능
    public const uint Msg_Desc_TeamLevelUp_ShieldCurrent = 722;// "Desc_TeamLevelUp_ShieldCurrent" // 보유 쉴드 %d -> %d           // 기존 기능
    public const uint Msg_Desc_TeamLevelUp_ShieldMax = 723;// "Desc_TeamLevelUp_ShieldMax"  // 보유 쉴드 [%d]               // 기존 기능
    public const uint Msg_Desc_ShieldFullRechargeTime = 724;// "Desc_ShieldFullRechargeTime" // 50분 후 가득 충전            // 기존 기능

    //캐릭터 셋팅
    public const uint Msg_TeamSetting_TeamJoin = 844;// "Msg_TeamSetting_TeamJoin"    팀원으로 참여중인지 나타낸다// 기존 기능
    public const uint Msg_TeamSetting_TeamPosChange = 845;// "Msg_TeamSetting_TeamPosChange"  팀원이 위치바꿈을 했을때 나온다// 기존 기능

    public const uint Msg_Title_Notice = 812;//공지사항	로컬: GameReadyPopup	자막에서 반복	

    //에러메시지

    public const uint MESSAGE_ERROR_TITLE = 703;   //에러
    public const uint MESSAGE_ERROR_NETWORK = 891;    //네트워크 에러
    public const uint MESSAGE_ERROR_DISCONNECT_INTERNET = 892;    //인터넷 끊어짐 에러
    public const uint MESSAGE_ERROR_INVAILID_ID = 853;    //잘못된 ID 요청
    public const uint MESSAGE_ERROR_MAX_LEVEL_CHARACTER = 854;   //캐릭터 강화최대
    public const uint MESSAGE_ERROR_NO_GOT_CHARACTER = 855;   //캐릭터 미보유
    public const uint MESSAGE_ERROR_ALREADY_GOT_CHARACTER = 856;//캐릭터 이미보유
    public const uint MESSAGE_ERROR_JOIN_TEAM = 857;  //팀참여오류
    public const uint MESSAGE_ERROR_SWITCH_TEAM = 858;      //스위치팀오류
    public const uint MESSAGE_ERROR_MAX_LEVEL_WEAPON = 859;//무기강화최대
    public const uint MESSAGE_ERROR_NO_GOT_WEAPON = 860;    //무기 미보유오류
    public const uint MESSAGE_ERROR_OVERLAP_CALL = 861;   //중복 호출 오류
    public const uint MESSAGE_ERROR_UNKNOWN = 862;   //알수 없는 오류
    
    
    
    public const uint Msg_Desc_Char_AleadyHas = 863; // 이미 해당 캐릭터를 소유하고 있습니다.=>기존 기능
    public const uint Msg_Desc_Char_NotExistTable = 864; // 존재하지 않는 캐릭터 종류 입니다.=>기존 기능
    public const uint Msg_Desc_Char_Skill_LevelMax = 865; //이미 해당 스킬 레벨이 MAX입니다.=>기존 기능
    public const uint Msg_Desc_Char_Skill_RequireCharLevel = 866; // 캐릭터 레벨이 부족합니다.=>기존 기능
    public const uint Msg_Desc_Char_Skill_InvalidSkillTableId = 867; //존재하지 않는 스킬 id 입니다.=>기존 기능
    public const uint Msg_Desc_Char_Skill_HasNotSkillID = 868; // 캐릭터가 스킬을 가지고 있지 않습니다.=>기존 기능
    
    public const uint Msg_Title_Item_Unequip_Unable = 715;	//착용해제불가                   // 착용 해제 불가능//기존 기능
    public const uint Msg_Desc_Item_Unequip_InvenMax = 870; // 인벤토리가 가득찼습니다.=>기존 기능
    public const uint Msg_Title_Item_Equip_UnableCharClass = 716; // 착용불가캐릭터                // 캐릭터 직업군                        // 캐릭터 직업군 제한으로 착용 불가능 에러//기존 기능
    public const uint Msg_Desc_Item_Equip_UnableCharClass = 871; //무기,잠금 <class='1,2,3' /> => "캐릭터의 직업이 맞지 않습니다." //기존 기능
    public const uint Msg_Desc_Item_NotExistTable = 872; //Msg_Desc_Item_NotExistTable=존재하지 않는 아이템 종류 입니다.=>기존 기능
    public const uint Msg_Desc_Item_Equip_InvalidTblID = 873; // 캐릭터 장비장착 실패: 잘못된 tblid
    public const uint Msg_Desc_Item_Enchant_UnableEquipedItem = 874; //"캐릭터가 장착 중인 장비품은 강화가 불가능 합니다"
    public const uint Msg_Desc_Item_Enchant_LevelMax = 875; //"해당 장비품은 강화 레벨이 최대치 입니다."
    public const uint Msg_Desc_Item_NotExistEnchantExpTable = 876; //" 아이템 강화에 필요한 EXP 테이블이 없습니다."
    public const uint Msg_Desc_Item_Evolve_RarityMax = 881; //"해당 장비품은 이미 최고 레어도 단계 입니다."
    public const uint Msg_Desc_Item_Evolve_NotMaxEnchantLevel = 882; //"해당 장비품의 강화 레벨이 최대가 아닙니다."
    public const uint Msg_Title_Gacha_ItemInvenMax = 776; //"ItemInvenMax", true, true); // 장비 유저
    public const uint Msg_Desc_Gacha_ItemInvenMax = 877; //"해당 장비품의 강화 레벨이 최대가 아닙니다."
    public const uint Msg_Desc_Gacha_NotExist_TableId = 878; //"테이블에 존재하는 가챠 TId가 아닙니다."
    public const uint Msg_Desc_Gacha_ItemTypesError = 879; //"가챠를 통해 획득 가능한 아이템 종류가 아닙니다."
    public const uint Msg_Desc_NotExistTable_PlayChanceShortage = 826; //" PlayChanceShortage - 존재하지 않는 테이블 입니다."
    public const uint Msg_Desc_NotExistTable_PlayerInfoTable = 813; //"PlayerInfo - 존재하지 않는 테이블 입니다."
    public const uint Msg_Desc_NotExistTable_PlayerLevelTable = 814; //"PlayerLevel - 존재하지 않는 테이블 입니다."
    /// <summary>
    /// 814 is shared with Msg_Desc_NotExistTable_PlayerLevelTable and with Msg_VersionCheck. All
    /// three show the same text.
    /// </summary>
    public const uint Msg_Desc_NotExistTable_StartPlayerTable = 814; //"StartPlayer - 존재하지 않는 테이블 입니다."
    public const uint Msg_Desc_NotExistTable_CharacterTable = 815; //  존재하지 않는 캐릭터 정보
    public const uint Msg_Desc_NotExistTable_CharacterSkillTable = 816; // 캐릭터 테이블에 해당 스킬이 없습니다.
    public const uint Msg_Desc_NotExistTable_StartCharacterTable = 817; // 캐릭터 테이블
    public const uint Msg_PlatformSwitch_AreadyExistingUser = 818; // 이미 플레이중인 계정입니다.
    public const uint Msg_Desc_NotExistTable_AdventureModeTable = 820; // "AdventureMode - 존재하지 않는 테이블 입니다."
    public const uint Msg_Desc_NotExistTable_ItemEnchantExpTable = 821; //"ItemEnchantExp - 존재하지 않는 테이블 입니다."
    public const uint Msg_Desc_NotExistTable_ShopTable = 822; // "Shop - 존재하지 않는 테이블 입니다."
    public const uint Msg_Desc_Error = 823; //  알 수 없는 에러입니다. 관리자에게 문의 바랍니다.	
    public const uint Msg_Desc_Item_Sell_NotExistItem = 827; // 판매하려는 장비품을 찾을 수 없습니다.	  
    public const uint Msg_Desc_Item_AreadyUnquipped = 828; // 이미 장착해제 되었습니다.	       
    public const uint Msg_Desc_Item_AreadyEquipped = 829; // 해당 캐릭터가 이미 장착중인 장비품입니다.	
    public const uint Msg_Desc_Item_Compose_ResourceItemEquipped = 830; // 장착중인 장비품은 강화 소재로 사용할 수 없습니다.	  
    public const uint Msg_Desc_Item_Compose_NotEnchantLevelMax = 831; // 강화 레벨이 최대가 아닌 장비품은 강화소재로 사용할 수 없습니다.
    public const uint Msg_Desc_Item_Compose_NotRarityMax = 832; //강화 레어도가 최대가 아닌 장비품은 강화소재로 사용할 수 없습니다.	
    public const uint Msg_Desc_Item_Evolve_ResourceItemDuplicated = 833; // 진화에 사용되는 장비품과 강화소재가 같습니다.	
    public const uint Msg_Desc_Item_Evolve_ResourceItemEquipped = 834; // 장착중인 강화소재로 진화를 시도할 수 없습니다.             
    public const uint Msg_Desc_Item_Evolve_NotExistResourceItem = 835; // 결과물 장비품과 같은 종류의 강화소재가 없습니다.            
    public const uint Msg_Desc_Item_Enchant_ResourceItemShortage = 836; // 강화 전용 아이템이 부족합니다.                              
    public const uint Msg_Desc_Item_EnchantNotEnchantEnable = 837; // 강화가 불가능 합니다.                                       
    public const uint Msg_Desc_Player_TeamSetting_LeaderExitImpossible = 838; // 주인공은 팀에서 제외시킬 수 없습니다. 해당 캐릭터의 인벤에서 직접 해제 하시길 바랍니다.
    public const uint Msg_Desc_Player_TeamSetting_LeaderMustSet = 839; // 주인공은 반드시 필요합니다. 다른 캐릭터를 주인공으로 변경 후 시도 하시길 바랍니다.          
    public const uint Msg_Desc_Player_TeamSetting_CharObjIDDiplication = 840; // 중복된 캐릭터가 존재합니다.                                                     
    public const uint Msg_Desc_ItemExtract_SelectExtractItem = 841; // 추출할 아이템이 없습니다.                                                            
    public const uint Msg_Desc_ItemExtract_ExtractCompleted = 842; // 추출이 완료되었습니다.                                                                            

    public const uint Msg_NeedLevel = 1354; // 필요 LV : %s   "<color=#c463ffff>필요 LV :</color> <color=#9f3cd2ff>{value1}</color>"///애드벤처모드 파워

    public const uint Msg_LevelPrefix = 1383; // LV.%s    "LV.{value1}"///애드벤처모드 파워

	public const uint MESSAGE_TITLE_ADV_STAGE_PREV =710;       //모험 모드
	/// <summary>
	/// 714 is also Msg_Desc_EquipItemSellImpossible.
	/// </summary>
	public const uint Msg_Title_AdvStage_HellMode =714;       //지옥 난이도

	public const uint MESSAGE_DESC_ADV_STAGE_PREV = 893;       //스테이지 구역 없음

    public const uint Msg_Desc_AdvStage_NormalModeClearNeed = 894;  //이전 보통 난이도 플레이 구간을 클리어 하세요
    public const uint Msg_Desc_AdvStage_HardModeClearNeed = 895;    //이전 어려움 난이도 플레이 구간을 클리어 하세요
    public const uint Msg_Desc_AdvStage_StageOpenPlayerLevelAndRankCount = 896;    //플레이어 LV[%dLV 이상] / 랭킹 카운트[%d개 이상] 이 필요합니다*/
    public const uint Msg_Desc_AdvStage_StageOpenPlayerLevel = 897;    //플레이어 LV[%dLV 이상] 이 필요합니다*/
    public const uint Msg_Desc_AdvStage_StageOpenRankCount = 898;    //랭킹 카운트[%d개 이상] 이 필요합니다*/
    public const uint Msg_Desc_AdvStage_CurAreaRankCount = 899;    //해당 구역 현재 랭킹 카운트 : %d개*/
    public const uint Msg_Desc_AdvStage_TotalRankCount = 900;    //전체 랭킹 카운트 : %d개*/
    public const uint Msg_Title_AreaOpen = 728; // "AreaOpen"                   // "구역 오픈"                  // 기존 기능(FLabel 재사용)
    public const uint Msg_Desc_AreaOpen_Diff2 = 729; // "Desc_AreaOpen_Diff2"         // "보통 난이도 오픈 조건을     // 기존 기능(FLabel 재사용)
    public const uint Msg_Desc_AreaOpen_Diff3 = 730; // "Desc_AreaOpen_Diff3"         // 어려움난이도                 // 기존 기능(FLabel 재사용)  
    public const uint Msg_Desc_Adv_ImpossibleOpen_Diff2 = 732; // "Desc_Adv_ImpossibleOpen_Diff2" // 보통 난이도에 진입하려면     // 기존 기능(FLabel 재사용)
    public const uint Msg_Desc_Adv_ImpossibleOpen_Diff3 = 733; // "Desc_Adv_ImpossibleOpen_Diff3" // 어려움 난이도에 진입하려면   // 기존 기능(FLabel 재사용)
    public const uint Msg_Desc_Adv_ItemInvenMax = 736; //장비품슬롯이 가득 찼습니다. 일부 장비품판매 또는 캐릭터에 장착 후 재시도 해주시길 바랍니다.	
    public const uint Msg_Desc_Adv_UpdateCommingSoon = 750; // 출시 준비 중 입니다.

    public const uint Msg_Desc_Adv_RankReward_ItemInvenMax = 620; //장비품슬롯이 가득 찼습니다. 일부 장비품판매 또는 캐릭터에 장착 후 재시도 해주시길 바랍니다.	
    public const uint Msg_Adv_Difficuly1Name = 9551;
    public const uint Msg_Adv_Difficuly2Name = 9552;
    public const uint Msg_Adv_Difficuly3Name = 9553;
    public const uint Msg_Adv_Difficuly1Name_SquareBracket = 9554;
    public const uint Msg_Adv_Difficuly2Name_SquareBracket = 9555;
    public const uint Msg_Adv_Difficuly3Name_SquareBracket = 9556;

    public const uint Adv_StageOpenCondition_Title = 756;  //"StageOpenCondition_Title"         // 오픈 조건 => 기존 기능(FLabel 재사용)
    public const uint Msg_Adv_StageOpenCondition_PlayerLevel = 757; // "StageOpenCondition_PlayerLevel"      // %d  => 기존 기능(FLabel 재사용)
    public const uint Msg_Adv_StageOpenCondition_TotalRankCount = 758;//  "StageOpenCondition_TotalRankCount"    // %d   => 기존 기능(FLabel 재사용)

    public const uint Msg_Adv_StageName_Tutorial = 9671; //튜토리얼//튜토리얼

    public const uint MSG_Desc_RankRewardAreadyAcquired = 627; // 이미 보상한 아이템입니다
    public const uint Msg_AdvMode_Mission = 1225; // 미션

    public const uint Msg_AdventureMode_GameReady_Progress = 9701;  //"AdventureMode_GameReady_Progress"  //기존 텍스트 사용
    public const uint Msg_AdventureMode_GameReady_Start = 9702;  //"AdventureMode_GameReady_Start"     //기존 텍스트 사용
    public const uint Msg_AdventureMode_GameReady_RecommandLevel = 9703;  //"AdventureMode_GameReady_RecommandLevel" //기존 텍스트사용	
    public const uint Msg_AdventureMode_GameReady_AutoClear = 9720;  //"AdventureMode_GameReady_AutoClear" //기존 텍스트사용	

    public const uint Msg_AdventureMode_GameReady_AutoSkillFree = 1379; //애드벤쳐모드 모험 자동수행권
    public const uint Msg_ConquestMode_OpenCondition = 1209;//"ConquestMode_OpenCondition"  //기존 텍스트사용	
    public const uint Msg_ConquestMode_BossHPDesc = 1210;//"다운 수 : %s"  //기존 텍스트사용	
    public const uint Msg_ConquestMode_PartyHPDesc = 1211;//"생존 수 : %s"  //기존 텍스트사용	
    public const uint Msg_ConquestMode_ResetRemainTime = 1231;//"리셋 : <color=#ffe400ff>%s</color>"  //기존 텍스트사용	
    public const uint Msg_ConquestMode_ResetResultDesc = 1232;//"%s 재도전 횟수가 리셋 됩니다."  //기존 텍스트사용	
    public const uint Msg_ConquestMode_RevivalNow = 9225; // 즉시 Resurrection!!	
    public const uint Msg_ConquestMode_HPRecovery = 1233;//"소모품을 지급 합니다."  //기존 텍스트사용	
    public const uint Msg_ConquestMode_GameReadyBattleStartDesc = 1234;//"배틀 시작시간 : %s"  //기존 텍스트사용	
    public const uint Msg_InfinityMode_TodayBestScore = 1212;//"금일 최고 기록 : %s"  //기존 텍스트사용	
    public const uint Msg_InfinityMode_NeedLogin = 1215;//"(로그인이 필요합니다)"  //기존 텍스트사용	
    public const uint Msg_InfinityMode_CoinResetRemainTime = 1236;//"리셋 : <color=#ffe400ff>%s</color>"  //기존 텍스트사용	
    public const uint Msg_InfinityMode_DailyResetDesc = 1237;//"%s 재도전 횟수가 리셋 됩니다."  //기존 텍스트사용	
    public const uint Msg_InfinityMode_NeedNetwork = 1238;//"(네트워크 연결이 필요합니다)"  //기존 텍스트사용	
    public const uint Msg_InfinityMode_MyScore = 1381;//"내 점수 : {0}"  //기존 텍스트사용	
    public const uint Msg_InfinityMode_TargetScore = 1382;//"목표 점수 : {0}"  //기존 텍스트사용
    /// <summary>
    /// 1174 is also GameResult_Score.
    /// </summary>
    public const uint Msg_InfinityMode_ScorePt = 1174; // "Pt"
    public const uint Msg_DailyMode_NotPlayDay = 1235; //"NotPlayDay"  //기존 텍스트사용	
	public const uint Msg_Title_AdvStage_GameResult_Win =711;  //Victory
	public const uint Msg_Title_AdvStage_GameResult_Defeat = 712; //Defeat

	//Giveup
	public const uint Msg_Title_AdvStage_Giveup =734;  //"포기하기"
	public const uint Msg_Desc_AdvStage_Giveup = 735;  //"포기하기"

	// ModeCount
	public const uint Msg_AdvMode_PlayCountTitle = 741; // "PlayCount":   // "입장 보유량"        // 기존 기능(FLabel 재사용)
	public const uint Msg_AdvMode_PlayCountResetTitle = 742; // "PlayCountReset_Title":    // "재도전 리셋"        // 기존 기능(FLabel 재사용)
	public const uint Msg_AdvMode_PlayCountResetDesc = 743; // "PlayCountReset_Desc":    // "%s후 재도전 횟수"   // 기존 기능(FLabel 재사용)
	public const uint Msg_AdvMode_PlayCountResetCountMaxDesc = 744; // "PlayCountReset_CountMaxDesc" // "재도전 횟수 충전됨" // 기존 기능(FLabel 재사용)
    public const uint Msg_AdvMode_Revival_ShotageCrystalDesc = 799; // "Revival_ShotageCrystalDesc"  // "보유 아크스톤 모자람" // 기존 기능(FLabel 재사용)

    #region PopupUI_GameResult
    public const uint GameResult_TodayBestScoreRechead = 1173; // "GameResultTodayBestScoreReachead"
    public const uint GameResult_Score = 1174;// "Score"
    public const uint GameResult_PlayerLevel = 1175; // "PlayerLevel"
    public const uint GameResult_AdsPanel_Arcstone = 1176; //"GameResultAdsPanelArcstone"
    public const uint GameResult_AdsPanel_Cash = 1177; //GameResultAdsPanelCash
    public const uint GameResult_AdsPanel_Gold = 1178; // GameResultAdsPanelGold
    public const uint GameResult_AdsPanel_Shield = 1179; // "GameResultAdsPanelShield"
    public const uint GameResult_GameClear = 1166; // "GameResultGameClear"
    public const uint GameResult_GameEnd = 1168; // "GameResultGameEnd"
    public const uint GameResult_GameDefeat = 1167; // "GameResultGameDefeat"
    public const uint GameResult_GameGiveup = 1217; // "포기로 임무 성공  "
    public const uint GameResult_MissionCompleted = 1169; //"GameResultMissionCompleted"
    public const uint GameResult_MissionNotExist = 1170; // "GameResultMissionNotExist"
    public const uint GameResult_MissionSuccess = 1171; // "GameResultMissionSuccess"
    public const uint GameResult_MissionFailed = 1172; // "GameResultMissionFailed"
    #endregion
    #region PopupUI_GameContinue

    public const uint GameContinue_InfiMode_Adventage = 1218; //"GameContinueInfiModeAdventage"
    public const uint GameContinue_InfiMode_RivivalDesc = 1219; // "GameContinueInfiModeRivivalDesc"
    public const uint GameContinue_Adventage = 1220; // "GameContinueAdventage"
    public const uint GameContinue_GiveupDesc = 1221; // "GameContinueGiveupDesc"
    /// <summary>
    /// 710 is also MESSAGE_TITLE_ADV_STAGE_PREV.
    /// </summary>
    public const uint GameContinue_GameEnd = 710; //"MessageTitleChallengeModeGameEnd"
    /// <summary>
    /// 1217 is also GameResult_GameGiveup. The success or failure wording comes from the same
    /// single row.
    /// </summary>
    public const uint GameContinue_GameGiveup = 1217; // "포기로 임무 실패"  "MessageTitleChallengeModeGameEnd"
    #endregion

    //퀘스트
    public const uint Msg_Quest_RewardTitleLinkID = 3901;  //Msg_Wait_LinkID
    public const uint Msg_Quest_PlayerExpRewardLinkID = 3902;  // 유저 경험치
    public const uint Msg_Quest_GoldRewardLinkID = 3903;  // 골드
    public const uint Msg_Quest_CrystalRewardLinkID = 3904;  // 크리스탈
    public const uint Msg_Quest_ShieldRewardLinkID = 3905;  // 쉴드
    public const uint Msg_Quest_ResetDesc = 1223;  //퀘스트가 초기화 됩니다.
    public const uint Msg_Quest_QuestComplete = 725;// 퀘스트 완료
    public const uint Msg_Quest_QuestMove = 1242;// move

    // 스킬 강화
    public const uint Msg_Desc_ItemEnchant_EnchantMaxLevel = 7801;// "강화 레벨이 최대입니다."  
    public const uint Msg_Desc_ItemEnchant_EnchantLevel = 7802;// "강화 레벨은 최대 {0}단계까지 가능합니다."
    public const uint Msg_Desc_ItemEnchant_ResourceMaxCountDesc = 7803;// "강화 소재 3종류 슬롯 중 1종류만 사용할 수 있습니다."  
    public const uint Msg_Desc_ItemEnchant_Enchant = 7804;// 강화  
    public const uint Msg_Desc_ItemEnchant_Evolve = 7805;// 진화
    public const uint Msg_Desc_ItemEnchant_EvolveSuccess = 7806;//"{value1} 진화에 성공하였습니다!!"

    public const uint Msg_Title_ItemEnchantLevelMax = 7807;//"강화레벨 최대치입니다."
    public const uint Msg_Desc_ItemEnchantLevelMax = 7808;// 최고 등급이므로  더 이상 강화가 불가능합니다.
    
    public const uint Msg_Title_ItemEnchantResourceShortage = 7815;//"소재부족'
    public const uint Msg_Desc_ItemEnchantResourceShortage = 7816;

    public const uint Msg_Title_ItemEnchant_ResourceGet_StageLock = 7818;// 아이템 강화
    public const uint Msg_Desc_ItemEnchant_ResourceGet_StageLock = 7819;// 강화하려는 항목을 선택해 주세요

    //애드벤쳐모드
    public const uint Msg_Title_AdvMode_RequireCurAreaClear = 726;// "스테이지 구역 필요"
    public const uint Msg_Desc_AdvMode_RequireCurAreaClear = 727;// 해당 구역을 모두 클리어 하세요 
    public const uint Msg_Desc_AdvMode_PlayChance = 731;// 다음 스테이지를 입장 할 수 없습니다.

    //진화제한
    public const uint Msg_Title_ItemEvolve_EvolveImpossible = 7817;// "진화 불가능"
    public const uint Msg_Desc_ItemEvolve_EvolveResourceItemReqire = 7820;// "장비 진화를 위해서는 동일한 종류의 강화소재 장비품이 필요합니다."
    public const uint Msg_Desc_ItemEvolve_RarityMax = 7821;// "장비가 이미 최고 탄생석 단계 입니다."
    public const uint Msg_Desc_ItemEvolve_EnchantLevelReqire = 7822;// "장비 진화를 위해서는 강화 레벨이 최대치 에 도달하여야 합니다."
    
    public const uint MSG_Desc_ItemEvolve_Info = 7824;// "장비의 등급 즉, 탄생석 단계를 상승시킬 때는 다음과 같은 조건을 만족해야 합니다.
    public const uint Msg_ItemEvolve_EvolveMax = 1226;// 진화 가능한 최대 탄생석 단계가 되었습니다.
    
    //아이템 레벨
    public const uint Msg_ItemLevelUp_ItemLevel = 328; //아이템 LV
    public const uint Msg_ItemLevelUp_NextItemLevelExp = 326;   //다음 LV에 필요한 경험치
    public const uint Msg_ItemLevelUp_MaxItemLevelExp = 327;   //LV이 최고 LV  입니다. 더이상 경험치를 증가 시킬수 없습니다
    public const uint Msg_ItemLevelUp_AcquireExp = 329;   //LV상승 아이템 소모시 획득 경험치	

    //아이템 합성	

    public const uint Msg_Desc_ItemCompose_Compose = 7809;// "합성"

    public const uint Msg_Title_ItemCompose_Impossible = 7812;// "합성 불가능"
    public const uint Msg_Desc_ItemCompose_ImpossibleCondition = 7813;// "장비품 합성을 위해서는 같은 강화레벨 및 레어도의 강화소재 장비품이 필요합니다

    public const uint Msg_Desc_ItemCompose_MaxGrade = 7814;// 이미 합성 최대 등급 에 도달하였습니다.
    
    public const uint Msg_Desc_ItemCompose_SelectResourceItem = 7823;// 합성 아이템3종

    public const uint Msg_Desc_ItemCompose_Info = 7825;//장비의 등급을 상승시킬 때는 다음과 같은 조건을 만족해야 합니다A. 강화레벨이 최대치 인 동일 장비.
    
    //장비 레어도
    public const uint Msg_ItemRarity1 = 9401;				//평범레어도	9401ItemGradeName1	"<i>평범</i>"
	public const uint Msg_ItemRarity2 = 9402;				//고급레어도	9402ItemGradeName2	"<i>고급</i>"
	public const uint Msg_ItemRarity3 = 9403;				//정규레어도	9403ItemGradeName3	"<i>정규</i>"
	public const uint Msg_ItemRarity4 = 9404;				//영웅레어도	9404ItemGradeName4	"<i>영웅</i>"
	public const uint Msg_ItemRarity5 = 9405;				//고대레어도	9405ItemGradeName5	"<i>고대</i>"
	public const uint Msg_ItemRarity6 = 9406;				//전설레어도	9406ItemGradeName6	"<i>전설 </i>"

    //장비 종류
    public const uint Msg_ItemTypeName_Weapon = 9407;     //장비유형이름0무기	9407ItemTypeName_Weapon	"<i>무기</i>"
    public const uint Msg_ItemTypeName_Armor = 9408;     //장비유형이름1…방어구	9408ItemTypeName_Armor	"<i>방어구</i>"
    public const uint Msg_ItemTypeName_Accessory = 9409;     //장비유형이름2장신구	9409ItemTypeName_Accessory	"<i>장신구</i>"

    public const uint Msg_ItemEquip_UnableType = 745; // "장비하려는 캐릭터와 장비 종류가 맞지 않습니다."

    //장비 품질
    public const uint Msg_ItemQuality1 = 9410;			//장비품질이름1	9410ItemQualityName1	"<i>일반품</i>"
	public const uint Msg_ItemQuality2 = 9411;			//장비품질이름2	9411ItemQualityName2	"<i>희귀품</i>"
	public const uint Msg_ItemQuality3 = 9412;			//장비품질이름3	9412ItemQualityName3	"<i>영웅품</i>"
	public const uint Msg_ItemQuality4 = 9413;			//장비품질이름4	9413ItemQualityName4	"<i>고대품</i>"

    //캐릭터 강화
    public const uint Msg_CharEnchant_CharEnchantLevel = 1241;// 강화레벨 {value1}
    public const uint Msg_CharGrade = 1230;// 등급 %s
    
    //장비 출처
    public const uint Msg_Desc_ItemEarning_Info = 7826;// "장비의 출처를 나타냅니다."
    
    //온라인 기능
    public const uint Msg_Title_SystemOption_Logout = 3951;            //o 기존 기능 좀 다름 // "로그아웃"
    public const uint Msg_Desc_SystemOption_Logout = 3952;             // o "게스트 계정 사용 시 로그아웃 하실 경우 해당 계정으로 되돌릴 수 없습니다.\n 정말로 로그아웃 하시겠습니까?"  // o 동일

    public const uint Msg_SystemOption_Title_AccountLinkage_Facebook = 3953;   // o 기존 기능(플랫폼별로 타이틀에 표시되는 문구만 다름) // 페이스북 계정 연동 // FaceBook 계정 연동
    public const uint Msg_SystemOption_Desc_AccountLinkage_Facebook = 3954;    //o "페이스북 계정을 연동 하시겠습니까?"    // o 동일
    public const uint Msg_SystemOption_Desc_AccountLinkageAlready = 3955;      // o 동일                                 // 연동 유무에 따라 출력 됩니다.
    public const uint Msg_SystemOption_Desc_FacebookAccountLinkageAlready = 3956; //o "페이스북으로 로그인된 계정입니다." // o 동일

    public const uint Msg_SystemOption_FacebookLogin = 3957; // 페이스북으로 로그인
    public const uint Msg_SystemOption_FacebookAccountLinkaged = 3958;         //o "페이스북 계정이 연동 되었습니다"     // o 동일

    public const uint Msg_SystemOption_Title_GoogleAccountLinkage = 3959;  // o 기존 기능(플랫폼별로 타이틀에 표시되는 문구만 다름) // 구글 계정 연동
    public const uint Msg_SystemOption_Desc_GoogleAccountLinkage = 3960;   //o "구글 계정을 연동 하시겠습니까?"        // o 동일
    public const uint Msg_SystemOption_Desc_GoogleAccountLinkageAlready = 3961;//o "구글로 로그인된 계정입니다."   // o 동일

    public const uint Msg_SystemOption_GoogleLogin = 3962;   // 기존 기능(플랫폼별로 타이틀에 표시되는 문구만 다름)
    public const uint Msg_SystemOption_GoogleAccountLinkaged = 3963;           //o "구글 계정이 연동 되었습니다." // o 동일

    public const uint Msg_SystemOption_Desc_LoginNotCompleted = 3964;          //o "로그인이 완료되지 않았습니다." // o 동일

    public const uint Msg_SystemOption_AccountLinkage_Title = 3967;            //o 기존 기능(FLabel 재사용)   // 계정 연동   // 계정 연동

    public const uint Msg_SystemOption_SoundCredit_Title = 3968;               //o 기존 기능(FLabel 재사용)   // 음원 정보   // 음원 정보
    public const uint Msg_SystemOption_SoundCredit_Desc = 3969;
    
    public const uint Msg_SystemOption_TouchAndDrag = 1361; // 터치 드래그
    
    public const uint Msg_SystemOption_LanguageChangeDesc = 1374; // "가입중인 계정의 언어로 자동 변경됩니다."

    public const uint Msg_LocalNoti_Title = 1193; // 부스터,퀘스트
    public const uint Msg_LocalNoti_ShieldFullRecharge = 1194; // 쉴드
    public const uint Msg_LocalNoti_ShieldQuest = 1195; // 부스터
    public const uint Msg_LocalNoti_InfiRewardBoxOpen = 1196; // 부스터
    public const uint Msg_LocalNoti_RestPointMax = 1396; // 부스터

    //기타
    public const uint Msg_System_CloudSaveRequestQuestion = 3970; //Msg_Local_Request_CloudSaveRequestQuestion// 기존 기능(FLabel 재사용)	  // "게임 상태를 저장 하시겠습니까?"	
    public const uint Msg_System_CloudSaveSuccess = 3971; //Msg_Local_Request_CloudSaveSuccess	// 기존 기능(FLabel 재사용)더 1개	     // "게임 상태가 정상 저장 되었습니다."
    public const uint Msg_System_CloudSaveFailed = 3972; //Msg_Local_Request_CloudSaveFailed	   // 기존 기능(FLabel 재사용)더 1개	     // "싱크 에러 : %s"	   
    public const uint Msg_System_CloudLoadRequestQuestion = 3973; //Msg_Local_Request_CloudLoadRequestQuestion// 기존 기능(FLabel 재사용)	  // "서버에 저장된 데이터를 불러 오시겠습니까?"	
    public const uint Msg_System_CloudLoadSuccess = 3974; //Msg_Local_Request_CloudLoadSuccess	// 기존 기능(FLabel 재사용)더 1개	     // "게임정보 불러오기 성공"     
    public const uint Msg_System_CloudLoadFailed = 3975; //Msg_Local_Request_CloudLoadFailed	   // 기존 기능(FLabel 재사용)더 1개	     // "싱크 에러 : %s"	   
    public const uint Msg_System_CloudLoadNotExitSavedData = 3993; //Msg_Local_Request_CloudLoadNotExitSavedData // "저장된 데이터가 없습니다."	
    public const uint Msg_System_CloudSaveAndLoadNeedLogin = 3976; //Msg_Local_Request_CloudSaveAndLoadNeedLogin// "로그인이 완료된 상태에서 가능합니다.	
    
    public const uint Msg_System_GameInitializeRequestQuestion = 3977; //Msg_Local_Request_GameInitializeRequestQuestion // "게임을 초기화 하시겠습니까?	
    
    public const uint Msg_System_GameExitDesc = 3978; // [CLOUD_SAVE_NOTICE] ==Msg_Local_Request_GameExitDesc// 기존 기능(FLabel 재사용)	           // "보호자 동의 없는 게임이용 시 게임이 중단될 수 있으며,\n계정 및 게임정보가 분실될 수 있으니 유의해 주세요." == 그레이 텍스트에 노란 강조 (계정 및 게임 정보~ 유의해주세요) 
    public const uint Msg_System_GameExitQuestion = 3979; //Msg_Local_Request_GameExitQuestion	// 기존 기능(FLabel 재사용)	           // "게임을 종료 하시겠습니까?"	
    public const uint Msg_System_GameExit = 3980; //Msg_Local_Request_GameExit	       // 기존 기능(FLabel 재사용)	           // "게임 종료"		
    public const uint Msg_System_Exit = 3981; //Msg_Local_Request_Exit	           // 기존 기능(FLabel 재사용)	           // "나가기"
    public const uint Msg_System_TimeCheat_Android = 3982; //Msg_Local_Request_TimeCheat	       // 기존 기능(FLabel 재사용)	           // "폰의 날짜 및 시간을 변경 하신 경우  자동으로 날짜 및 시간 변경 하시길 바랍니다. 다음 버튼을 누르시면 날짜 및 시간 변경 가능합니다."	
    public const uint Msg_System_TimeCheat_iOS = 3983; //OB iOS 입니다
    
    //내보상 팝업
    public const uint Msg_System_NotExistReward = 1394;

    public const uint Msg_Request_HaveFun = 3984;  //"LV3901LocalReuqestRating"	    //"게임 재미있게 즐기셨나요?"
    public const uint Msg_Request_HaveFun_OK = 3985;  //"LV3902LocalReuqestRating"     //로컬: SystemOptionPopup	            "좋아요"	
    public const uint Msg_Request_HaveFun_Cancel = 3986; //"LV3903LocalReuqestRating"	//로컬: SystemOptionPopup	            "아니에요"	
    public const uint Msg_Request_Review = 3987; //"LV3904LocalReuqestRating"		    //로컬: SystemOptionPopup	            "그렇다면 평가 해주세요!"
    public const uint Msg_Request_Review_OK = 3988; //"LV3905LocalReuqestRating"	    //로컬: SystemOptionPopup	            "별점주기" 
    public const uint Msg_Request_Review_Cancel = 3989; //"LV3906LocalReuqestRating"	//로컬: SystemOptionPopup	            "나중에요"	
    public const uint Msg_Request_Feedback = 3990; //"LV3907LocalReuqestRating"	    //로컬: SystemOptionPopup	            "아쉬워요.. 피드백 해주세요!"	
    public const uint Msg_Request_Feedback_OK = 3991; //"LV3908LocalReuqestRating"	//로컬: SystemOptionPopup	            "피드백하기"	
    public const uint Msg_Request_Feedback_Cancel = 3992; //"LV3909LocalReuqestRating"	//로컬: SystemOptionPopup	            "나중에요"

    /// <summary>
    /// 4001 to 4003 overlap the abnormal state ids at the top of the class. The two sets are
    /// separate id spaces, so the overlap does not make them interchangeable.
    /// </summary>
    public const uint Msg_Kamcord_Header = 4001;             // 완료되면=>"LV5001KamcordHeader"   //로컬: SystemOptionPopup	          "특별한 순간을 공유해보세요."
    public const uint Msg_Kamcord_OK = 4002;                   // 완료되면=> "LV5002KamcordOK"      //로컬: SystemOptionPopup	          "캠코더"
    public const uint Msg_Kamcord_Cancel = 4003;              // 완료되면=> "LV5003KamcordCancel"  //로컬: SystemOptionPopup	          "나중에요"

    //페이스북 초대
    public const uint FacebookInvite_Title = 3965;                 // 기존 기능(FLabel 재사용) + 폰트 설정   // "LV3950FacebookInviteTitle"
    public const uint FacebookInvite_Completed = 3966;//      원래는 {0}셋팅에서 입력해 주세요 이지만 02_UIGame_Popup_Option_RequestSend.pDF페이지에 나타나지 않습니다. 혹시 몰라서	            Tid:LV3967FacebookInviteCompleted	"LV3967FacebookInviteCompleted"
    //게스트로그인
    public const uint Msg_Title_ClientUpdate = 737; // 클라 업데이트
    public const uint Msg_Desc_ClientUpdate = 738; // "클라 업데이트 어떠신가요?"
    public const uint Msg_Title_GuestLogin = 739; //구글 로그인
    public const uint Msg_Desc_GuestLogin = 740;                         // "최신 안드로이드 버전에 맞는 구글 로그인 시스템 이 추가 되었습니다.\n
    
    //로그인 관련
    public const uint Msg_LoginProgress_Guest = 752;//게스트  //OB "게스트로 로그인중"	
    public const uint Msg_LoginProgress_Facebook = 753; //"LV1201LoginFacebookTitle"	
    public const uint Msg_LoginProgress_Google = 754; //"LV1601LoginGoogleTitle"	
    public const uint Msg_NotAvailableVersion = 755;//"LV3951LoginNotAvailableVersion"	
    /// <summary>
    /// 813 to 817 are also used by the Msg_Desc_NotExistTable_* error ids above.
    /// </summary>
    public const uint Msg_ServerStatusCheck = 813; //서버상태 체크
    public const uint Msg_VersionCheck = 814; // 버전 체크
    public const uint Msg_Login = 815; //LV3003Login"	
    public const uint Msg_UserInfo = 816; // 유저 정보 받아 오기
    public const uint Msg_PurchaseInfo = 817; // 영수증 체크
    public const uint Msg_Desc_PurchaseFail = 819; // 구매 실패	
    public const uint Purchase_Google_ConsumeFailed = 1180; // 아이템 소진 중 에러 발생
    public const uint Purchase_Google_PurchaseStartFailed = 1181; // 결제 시작 단계에서 에러 발생
    public const uint Purchase_Google_PurchaseInfoFailed = 1182; // 상품 확인 중 에러 발생
    public const uint Purchase_Google_PurchaseCertificationServerStartRequestFailed = 1183; // 결제 인증 서버에 요청을 보내지 못했습니다. 네트워크 환경을 확인해 주시기 바랍니다.
    /// <summary>
    /// 819 is shared with Msg_Desc_PurchaseFail.
    /// </summary>
    public const uint Purchase_Google_PurchaseFailed = 819; // 상품 확인 중 에러 발생         ---------  대부분 같은 UID 다른 계정 -------------  
    public const uint Purchase_RestoreQuestion = 1240;// 게임에 결제 정보가 없습니다. 구매 내역을 복원하시겠습니까?")                

//도움말
    public const uint Msg_Desc_Help_ItemEnchant = 9851; // 강화 레벨 상승을 통한 장비 능력치 강화
    public const uint Msg_Desc_Help_ItemEvolve = 9852; //진화 소재를 사용하여 장비의 한계 레벨 상승
    public const uint Msg_Desc_Help_ItemCompose = 9853; // 강화 레벨과 강화 소재 레어도 상승
    public const uint Msg_Desc_Help_AdventureModeStageSelect = 9854; // "스테이지 선택 정보입니다."
    public const uint Msg_Desc_Help_AdventureMode_GameReady = 9855; // "전투 정보입니다."
    public const uint Msg_Desc_Help_ItemPopup = 9856; //"능력 상승에 영향을 미치는 요인입니다.\n강화되는 항목 아이콘 보기"
    public const uint Msg_Desc_Gameresult_GrowthGuide = 9951; // 성장 안내
    public const uint Msg_Desc_Help_ConquestMode_StageSelect = 9858; // "난이도 선택 정보입니다."
    public const uint Msg_Desc_Help_ConquestMode_GameReady = 9859; // "전투 정보입니다."
    public const uint Msg_Desc_Help_InfinityMode = 9857; //"무한 모드 정보입니다."
    public const uint Msg_Desc_Help_DailyMode = 9860; //"금일 입장 던전 정보입니다."

    public const uint Msg_Desc_Help_ItemLevelUp = 9861; // "강화시 얻어지는 경험치 구해지는 정보입니다."
    public const uint Msg_Desc_Help_CharLevelUp = 9862; // "캐릭터 레벨 상승을 통한 캐릭터 능력치 강화";
    public const uint Msg_Desc_Help_CharEnchant = 9863; // "강화 레벨 강화 소재를 강화시키시고 캐릭터의 강화 레벨을 상승 시킵니다.";
    public const uint Msg_Desc_Help_CharEvolve = 9864; // "진화 소재를 장비시켜 캐릭터의 성장 등급을 상승 시킵니다.";
    public const uint Msg_Desc_Help_ItemExtract = 9865; // "추출에 성공하시면 1레벨 강화 소재가 획득합니다.";
    public const uint Msg_Desc_Help_ContolType = 1373;//Msg_Desc_Help_ContolType,    "<pos=0em>조작 형태 설정에 대한 정보입니다.\n\n<sprite icon_arrow_right.png> 터치 드래그 : \n터치 위치로 캐릭터 이동\n\n<sprite icon_arrow_right.png> SPIN COLADA 형태 : \n조이스틱으로 캐릭터 이동"};		조작형태설정에대한정보입니다.

    //쿠폰
    public const uint Msg_Coupon_Fail = 9301; // "잘못된 쿠폰 정보입니다."                         // 잘못된 쿠폰 정보입니다
    public const uint Msg_Coupon_Exist = 9302; // "잘못된 쿠폰 정보입니다."                       // 잘못된 쿠폰 정보입니다
    public const uint Msg_Coupon_Expired = 9303; // "기간이 만료된 쿠폰입니다."                    // 기간이 만료된 쿠폰입니다
    public const uint Msg_Coupon_InviteLimit = 9304; // "초대한 회원에게만 적용 가능합니다."       // 초대한 회원에게만 적용 가능합니다
    public const uint Msg_Coupon_Limit = 9305; // "사용할 수 있는 횟수가 지났습니다."             // 사용할 수 있는 횟수가 지났습니다
    public const uint Msg_Coupon_CouponNumberShort = 9306; // "일시적인 문제로 쿠폰 사용에 실패 하였습니다"
    public const uint Msg_Coupon_NotExistCouponCode = 9307; //"쿠폰 코드를 입력해 주시길 바랍니다."
    
//문의하기
    public const uint Msg_CS_FeedbackSuggestion = 1184;  //의견보내기"
    public const uint Msg_CS_FeedbackSuggestionInfo = 1185; //게임에 대한 의견을 보내주세요."
    public const uint Msg_CS_FeedbackSuggestionWriteHere = 1186; //게임에 대한 의견을 보내주세요.(등급/모델명/OS버전/자주 플레이하는 곳)"
    public const uint Msg_CS_BugReportTitle = 1187; //"오류보내기"
    public const uint Msg_CS_BugReportInfo = 1188; //"버그가 있으면 알려주세요."
    public const uint Msg_CS_BugReportWriteHere = 1189; //"버그가 있으면 의견을 보내주세요.(등급/모델명/OS버전/자주 플레이하는 곳)"
    public const uint Msg_CS_PurchaseErrorTitle = 1190; //"구매문의"
    public const uint Msg_CS_PurchaseErrorInfo = 1191; //"결제가 잘못되었습니다. 본 서비스는 2014년 11월 14일 부터 진행됩니다. \n 결제한 지갑 주소를 입력해 자세히 문의를 해주시면 빠른 답변이 가능합니다."
    public const uint Msg_CS_PurchaseErrorWriteHere = 1192; //"결제사용자님의 지갑 주소를 받기 위해 구글계정을 입력해 주세요. E-mail로 회신 드리겠습니다. \n\n2014년 11월 14일부터 현재까지 결제내역 확인이 가능합니다.\n결제 오류 문의 시 참고 이미지를 첨부해 주시면 빠른 처리가 가능합니다.\n결제 오류 문의 시 아이디/결제일시 정보를 반드시 입력해 주시기 바랍니다."


    //인게임
    public const uint Msg_InGame_CritiralRatio = 1197; // "% 크리티컬": 			//인게임% 크리티컬		%"977CriticalRatio"	
    public const uint Msg_InGame_SkillCoolTime = 1198;            // "재사용 대기 시간" // Skill cool time: 			//인게임재사용대기시간		.Use Again Waiting Time	"1001SkillCoolTime"	
    /// <summary>
    /// 1199 is also Msg_Sec.
    /// </summary>
    public const uint Msg_InGame_Seconds = 1199;                  // "초"              // Seconds: 				//인게임초			second	"1047BossHP"	
    public const uint Msg_InGame_InfiModeTimeAdd = 1200;          // "로 시간이 증가 하였습니다."         // Time is increased: 		//인게임로시간이증가하였습니다.		Time is increased	"1375InfiModeTimeAdd"	

    // 스토리
    public const uint Msg_Story_TouchScreen = 1222;  //0Story_TouchScreen        // 1단계 Story_TouchScreen
    //홈
    public const uint Msg_Home_AutoSkillBuff = 1201; //"Home_AutoSkillBuff" 			        // 					// 해당 기능(FLabel 재사용)			
    public const uint Msg_Home_BuffRecharge = 1202;//"Home_BuffRecharge" 			// 					// 해당 기능(FLabel 재사용)			
    public const uint Msg_Home_AutoReplayBuff = 1203;// "Home_AutoReplayBuffLeftButton"	// 					// 해당 기능(FLabel 재사용)	
    public const uint Msg_Home_GoldBuff = 1409; //Home_GoldBuff : "골드 2배 부스터"

    public const uint Msg_PopupNotice_RewardGetTitle = 623;//"타이틀 밑에 살짝 작은 폰트로 필요 아이템 리스트가 쭈욱 나옴." //기존 자막 수정	
    public const uint Msg_PopupNotice_RewardGetDesc = 624;//  슬롯이 가득 찼을시 뜨는 메시지"\n장비품 슬롯이 가득 찼습니다. 슬롯을 정리해주세요." //기존 자막 수정	

    // Time
    // 1391Time	"s"	"초"	" {value1}s후에 시간이 종료됩니다."	
    public const uint Msg_Time = 1239;

    // Hr
    // 1396Hr	"Hr"	"시"	"<size=80%>{value1}시간 {value2}분 {value3}초 후에 보상 가능합니다.</size>"	
    public const uint Msg_Hr = 1213;

    // Min
    // 1200Min	"Min"	"분"	"<size=80%>{value1}분 {value2}초 후에 보상 가능합니다.</size>"	
    public const uint Msg_Min = 1214;

    // Sec
    // 1200Min	"Min"	"분"	"<size=80%>{value1}분 {value2}초 후에 보상 가능합니다.</size>"	
    public const uint Msg_Sec = 1199;

    // Mins
    // 1396Hr	"Hr"	"시"	"스킬 {value1}분 동안 활성화 됩니다."	
    public const uint Msg_Mins = 1400;

    /// <summary>
    /// These are shared scratch buffers meant to avoid allocating on every call.
    /// UIPosToGamePos(Vector3) writes into TempVector2, so any caller holding TempVector2 across
    /// that call will see its value overwritten.
    /// </summary>
    public static Vector3 TempVector3 = Vector3.zero;
    public static Vector3 TempVector3_2 = Vector3.zero;
    public static Vector2 TempVector2 = Vector2.zero;
    public static Vector2 TempVector2_2 = Vector2.zero;
	
	
	/// <summary>
	/// Shared scratch lists. They are never cleared here, so each user must clear a list before
	/// filling it. Nested use of the same list from two places will corrupt both.
	/// </summary>
	public static List<B1Object> TempObjectList = new List<B1Object>();
	public static List<B1Player> TempPlayerList = new List<B1Player>();
	public static List<uint> TempUIntList = new List<uint>();
    public static List<uint> TempUIntList2 = new List<uint>();
    public static List<int> TempIntList = new List<int>();
    public static List<float> TempFloatList = new List<float>();
    public static List<float> TempFloatList2 = new List<float>();
    public static List<int> TempIntList2 = new List<int>();
    public static List<long> TempLongList = new List<long>();
	public static List<B1ItemData> TempItemList = new List<B1ItemData>();
	public static List<B1NPC> TempNPCList = new List<B1NPC>();
	/// <summary>
	/// The initial capacity of 3 is only a starting size. The list still grows past three entries
	/// when more are added.
	/// </summary>
	public static List<Vector3> TempVector3List = new List<Vector3>(3);
	public static List<string> TempStringList = new List<string>();


	/// <summary>
	/// A value of -1 means no adventure-mode stage is recorded. The infinity, conquest and daily
	/// replay setters reset all three fields to -1.
	/// </summary>
	public static int AdvModeLastPlayAreaIndex = -1;  //최근 지난  모험 모드 Area인덱스
	public static int AdvModeLastPlayStageIndex = -1;  //최근 지난  모험 모드 Stage인덱스
	public static int AdvModeLastPlayDifficultyIndex = -1;  //최근 지난  모험 모드 Stage 난이도 인덱스

    public static int ConquestModeLastPlayStageIndex = -1;  //최근 지난  도전모드 Stage 난이도 인덱스

    /// <summary>
    /// At most one of these two flags is set by the Apply* methods below. Each method writes both
    /// flags together, so a stale flag from an earlier choice cannot survive the next call.
    /// </summary>
    public static bool AdvModeReplayStage = false;  // Challenge Mode에서 다시한번할래
    public static bool AdvModeNextStage = false;  //Challenge Mode 다음 스테이지로 이동

    public static bool AdvModeLastPlayStageFirstClear = false; // 게임 결과에서 첫클리어 플레그 보여지는 결과가 틀림
    public static bool AdvModeLastPlayStageFirstClearForRequestReview = false; // 기존로직  게임 결과에서 첫클리어 플레그 보여지는 결과가 틀림

    /// <summary>
    /// 모험모드 리워드 화면에서 메인으로 복귀 한다
    /// </summary>
    public static void ApplyAdvModeRewardSceneGotoHome(int lastPlayAreaIndex, int lastPlayStageIndex, int lastPlayDifficultyIndex)
	{
		AdvModeLastPlayAreaIndex = lastPlayAreaIndex;
		AdvModeLastPlayStageIndex = lastPlayStageIndex;
		AdvModeLastPlayDifficultyIndex = lastPlayDifficultyIndex;
		AdvModeReplayStage = false;
		AdvModeNextStage = false;
	}

	/// <summary>
	/// Records the stage and sets only the replay flag.
	/// </summary>
	public static void ApplyAdvModeRewardSceneReplayStage(int lastPlayAreaIndex, int lastPlayStageIndex, int lastPlayDifficultyIndex)
	{
		AdvModeLastPlayAreaIndex = lastPlayAreaIndex;
		AdvModeLastPlayStageIndex = lastPlayStageIndex;
		AdvModeLastPlayDifficultyIndex = lastPlayDifficultyIndex;
		AdvModeReplayStage = true;
		AdvModeNextStage = false;
	}

	/// <summary>
	/// Records the stage that was just played and sets only the next-stage flag. Moving forward
	/// from that stage is left to whatever reads the flag.
	/// </summary>
	public static void ApplyAdvModeRewardSceneNextStage(int lastPlayAreaIndex, int lastPlayStageIndex, int lastPlayDifficultyIndex)
	{
		AdvModeLastPlayAreaIndex = lastPlayAreaIndex;
		AdvModeLastPlayStageIndex = lastPlayStageIndex;
		AdvModeLastPlayDifficultyIndex = lastPlayDifficultyIndex;
		AdvModeReplayStage = false;
		AdvModeNextStage = true;
	}

    // 무한모드에서 다시 시도하기
    public static void ApplyInfinityModeRewardSceneReplayStage()
    {
        AdvModeLastPlayAreaIndex = -1;
        AdvModeLastPlayStageIndex = -1;
        AdvModeLastPlayDifficultyIndex = -1;
        AdvModeReplayStage = true;
        AdvModeNextStage = false;
    }
    
    //  도전모드에서 다시 시도하기
    public static void ApplyConquestModeRewardSceneReplayStage(int conquestStageIndex)
    {
        AdvModeLastPlayAreaIndex = -1;
        AdvModeLastPlayStageIndex = -1;
        AdvModeLastPlayDifficultyIndex = -1;
        AdvModeReplayStage = true;
        AdvModeNextStage = false;

        ConquestModeLastPlayStageIndex = conquestStageIndex;
    }

    //  일일모드에서 다시 시도하기
    public static void ApplyDailyModeRewardSceneReplayStage()
    {
        AdvModeLastPlayAreaIndex = -1;
        AdvModeLastPlayStageIndex = -1;
        AdvModeLastPlayDifficultyIndex = -1;
        AdvModeReplayStage = true;
        AdvModeNextStage = false;
    }

    // 골드 구입 TID
    public static uint GoldItemTableId = 22601;

    // 캐쉬 구입 TID
    public static uint CashItemTableId = 23002;

    // 쉴드 구입 TID
    public static uint ShieldItemTableId = 23003;

    /// <summary>
    /// Color takes components in the 0 to 1 range, so 255 is far above 1. Rendering then depends on
    /// how the consumer clamps the value, and clamped it comes out as magenta.
    /// </summary>
    public static Color SkillActivatingColor = new Color(255, 0, 255); // 스킬이 활성화 되었을 때 보랏빛, "[FF00FF]"
    public static Color SkillRecharingColor = new Color(255, 255, 0); // 스킬이 쿨타임에 의해 대기중일 때 노란색, "[FFFF00]"

    /// <summary>
    /// NPC names
    /// </summary>
    public static Dictionary<string, uint> NPCNameToTableIDs = new Dictionary<string, uint>();

    /// <summary>
    /// UIRoot와 GameRoot 좌표의 차이 계산기
    /// </summary>
    public static Vector2 uiRootPosition = new Vector2(-16f, 20f - B1GlobalStaticValue.up);
    /// <summary>
    /// UIRoot와 GameRoot 좌표의 차이 계산기
    /// </summary>
    public static Vector2 gameRootPosition = new Vector2(left + 4, 20f - up);

    /// <summary>
    /// Shifts a UI position so it is relative to uiRootPosition, scales it by the main camera's
    /// orthographic size, and then places it relative to gameRootPosition. For example, with size
    /// 1, the point (-16, 6) maps to (4, 6). This needs a camera tagged MainCamera, otherwise
    /// Camera.main is null and the call throws.
    /// </summary>
    public static Vector2 UIPosToGamePos(Vector2 pos)
    {
        var translated = pos - uiRootPosition;
        return gameRootPosition + (translated * Camera.main.orthographicSize);
    }

    /// <summary>
    /// Drops z and reuses the Vector2 overload. It goes through the shared TempVector2 buffer.
    /// </summary>
    public static Vector2 UIPosToGamePos(Vector3 pos)
    {
        TempVector2.x = pos.x;
        TempVector2.y = pos.y;
        return UIPosToGamePos(TempVector2);
    }

    /// <summary>
    /// Alpha is 0 on every one of these colors, so any of them used as-is draws fully transparent
    /// unless the consumer overrides the alpha.
    /// </summary>
    public static Color32 ItemColor1 = new Color32(255, 255, 255, 0);
    public static Color32 ItemColor2 = new Color32(0, 255, 0, 0);
    public static Color32 ItemColor3 = new Color32(0, 251, 255, 0);
    public static Color32 ItemColor4 = new Color32(153, 0, 255, 0);
    public static Color32 ItemColor5 = new Color32(255, 188, 0, 0);
    public static Color32 ItemColor6 = new Color32(200, 50, 50, 0);

    /// <summary>
    /// WaitForSeconds objects are cached here so coroutines do not allocate a new one each time.
    /// frameWait waits one frame step of 1/48 s, which is scaled by Time.timeScale.
    /// </summary>
    public static WaitForSeconds frameWait = new WaitForSeconds(frame);
    public static WaitForSeconds WaitSecond = new WaitForSeconds(1.0f);
    public static WaitForSeconds WaitHalfSecond = new WaitForSeconds(0.5f);
    public static WaitForSeconds WaitSecond2 = new WaitForSeconds(2f);

    // 화면의 너머의 영역을 넘어설 때 충돌판정하는 방식은 오브젝트의 크기에 따라 다르게 하는 것이 좋을 것 같다.
    // 가급적이면 충돌판정을 B1Object가 들고 있을 수 있게 cCollider 같은 것을 만들어주는 것도 괜찮겠지만,
    // 너무 귀찮은 일.

    public static bool CollisionLeft(float X)
    {
        return (X <= left ? true : false);
    }

    public static bool CollisionRight(float X)
    {
        return (X >= right ? true : false);
    }

    /// <summary>
    /// The parameter is named X, but this and CollisionUp compare against the vertical bounds, so
    /// the caller should pass a y value.
    /// </summary>
    public static bool CollisionDown(float X)
    {
        return (X <= down ? true : false);
    }

    public static bool CollisionUp(float X)
    {
        return (X >= up ? true : false);
    }

    public static bool CollisionHorizonal(float X)
    {
        return (CollisionLeft(X) || CollisionRight(X) ? true : false);
    }

    public static bool CollisionVertical(float X)
    {
        return (CollisionUp(X) || CollisionDown(X) ? true : false);
    }

    /// <summary>
    /// Checks a single value against both the x bounds and the y bounds. For example, 10 is inside
    /// the x range (0 to 8)? No, 10 is past right = 8, so it returns true even though 10 would be
    /// inside the 0 to 14 y range.
    /// </summary>
    public static bool Collision(float X)
    {
        return (CollisionHorizonal(X) || CollisionVertical(X) ? true : false);
    }

}
