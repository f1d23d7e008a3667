/*
 * Parses a column type string such as "INT32" or "FLOAT:V" into a scalar data type plus a vector
 * flag. B1DataNodeTypeManager stores one of these per attribute and later merges the two into a
 * single DataType by OR-ing in DATA_VECTOR. A nested static class holds system message ids used to
 * look up UI labels.
 */
using System;
public class B1DataNodeType
{
    /// <summary>
    /// Stays DATA_NONE when the default constructor is used or when the parsed type string matches
    /// none of the switch cases.
    /// </summary>
    private B1Enums.DataType Type = B1Enums.DataType.DATA_NONE;
    private bool IsVector = false;
    static System.Collections.Generic.Dictionary<string, int> bcs;

    public B1DataNodeType()
    {
    }
    public B1DataNodeType(string newType)
    {
        // Upper-casing and trimming make the match case-insensitive and tolerant of surrounding
        // spaces, so " float:v " and "FLOAT:V" parse the same; a null newType throws a
        // NullReferenceException here.
        string lower = newType.ToUpper().Trim();
        // Everything from the first ":V" onward is treated as the vector marker; for example
        // "int16:v" becomes "INT16:V", vidx is 5, and the Substring leaves "INT16" with IsVector
        // true.
        int vidx = lower.IndexOf(":V");
        IsVector = vidx > -1 ? true : false;
        if (IsVector)
        {
            lower = lower.Substring(0, vidx);
        }
        // A name outside these nine cases leaves Type at DATA_NONE, while IsVector keeps whatever
        // the ":V" check set.
        switch (lower)
        {
            case "U16":
                Type = B1Enums.DataType.DATA_U16;
                break;
            case "U32":
                Type = B1Enums.DataType.DATA_U32;
                break;
            case "U64":
                Type = B1Enums.DataType.DATA_U64;
                break;
            case "INT16":
                Type = B1Enums.DataType.DATA_INT16;
                break;
            case "INT32":
                Type = B1Enums.DataType.DATA_INT32;
                break;
            case "INT64":
                Type = B1Enums.DataType.DATA_INT64;
                break;
            case "FLOAT":
                Type = B1Enums.DataType.DATA_FLOAT;
                break;
            case "BOOL":
                Type = B1Enums.DataType.DATA_BOOL;
                break;
            case "STRING":
                Type = B1Enums.DataType.DATA_STRING;
                break;
        }
    }
    /// <summary>
    /// Read by B1DataNodeTypeManager.AttributeType, which combines it with the vector flag before
    /// returning it to callers.
    /// </summary>
    public B1Enums.DataType _Type
    {
        get
        {
            return Type;
        }
    }
    /// <summary>
    /// True only when the constructor found ":V" in the type string; it is false for the default
    /// constructor.
    /// </summary>
    public bool _IsVector
    {
        get
        {
            return IsVector;
        }
    }
    /// <summary>
    /// System message ids (language-file terms) passed to B1DataNodeHelper.GetSystemMessage(uint).
    /// Labels shared with other screens use their ids: 301/305/306/307/309 as in
    /// B1PopupCharInfo.HeroStatItemLevelUp, 1206-1208 as in B1PopupCharInfo.CharGrowth, 103
    /// (confirm), 713 (notice title).
    /// </summary>
    public static class SystemStringTableMessageType
    {
        public const uint SysMsg_DetailInfo_Title_Universe_Type = 330;
        public const uint SysMsg_DetailInfo_Title_Main_Weapon_Type = 331;
        public const uint SysMsg_DetailInfo_Title_Status_Atk = 301;
        public const uint SysMsg_DetailInfo_Title_Status_Value_Attack = 332;
        public const uint SysMsg_DetailInfo_Title_Status_Value_AttackCount = 333;
        public const uint SysMsg_DetailInfo_Title_Status_Value_CriticalDamage = 334;
        public const uint SysMsg_DetailInfo_Title_Status_Value_Critical = 305;
        public const uint SysMsg_DetailInfo_Title_Status_Value_ArmorIgnore = 307;
        public const uint SysMsg_DetailInfo_Title_Status_Value_BossAtkInc = 335;
        public const uint SysMsg_DetailInfo_Title_Status_Armor = 309;
        public const uint SysMsg_DetailInfo_Title_Status_Value_Armor = 336;
        public const uint SysMsg_DetailInfo_Title_Status_Value_DmgDec = 337;
        public const uint SysMsg_DetailInfo_Title_Status_Value_ShortDmgDec = 338;
        public const uint SysMsg_DetailInfo_Title_Status_Value_LongDmgDec = 339;
        public const uint SysMsg_DetailInfo_Title_Status_Value_DodgeInc = 340;
        public const uint SysMsg_DetailInfo_Title_Status_Value_BossArmorInc = 341;
        public const uint SysMsg_DetailInfo_Title_Status_HP = 342;
        public const uint SysMsg_DetailInfo_Title_Status_Value_HPRecovery10Sec = 343;
        public const uint SysMsg_DetailInfo_Title_Status_Value_HPRecoveryKill = 344;
        public const uint SysMsg_DetailInfo_Title_Status_Special = 345;
        public const uint SysMsg_DetailInfo_Title_Status_Value_SkillAtkInc = 346;
        public const uint SysMsg_DetailInfo_Title_Status_Value_SkillCooltimeDec = 306;
        public const uint SysMsg_DetailInfo_Title_Status_Value_TeamMoveSpeed = 347;
        public const uint SysMsg_DetailInfo_Title_Status_Value_DropObtainRadiusInc = 348;
        public const uint SysMsg_DetailInfo_Title_Status_Value_GoldAcquire = 349;
        public const uint SysMsg_DetailInfo_Title_Status_Value_InfinityMode = 350;
        public const uint SysMsg_CharInfo_Status_HP = 1208;
        public const uint SysMsg_CharInfo_Status_Atk = 1206;
        public const uint SysMsg_CharInfo_Status_Armor = 1207;
        public const uint SysMsg_ItemEvolve_ToastNotice_Title = 713;
        public const uint SysMsg_ItemEvolve_ToastNotice_Desc_MaxLv = 351;
        public const uint SysMsg_Lobby_Confirm = 103;
        public const uint SysMsg_ItemEvolve_Extract_Extract = 352;
    }
}
