/*
 * Provides read-only accessors over game data tables held by the B1DataContainer singleton: the
 * visual story, Kamcord, package, coupon and attendance tables, plus path fragments for the
 * adventure mode and NPC tables. Each table's root is fetched by name. A single row is found in
 * one of two ways: by building a path string with an "[@ID=...]" filter and passing it to GetNode,
 * or by scanning the root's children and comparing a string attribute. Typed attribute readers
 * then pull values from the row. The visual story, Kamcord and package getters return a fallback
 * value when the node is null. The coupon and attendance getters pass their node straight through
 * without that check.
 */
using System;

public static partial class B1DataNodeHelper
{
    //Visual Story Table
    public static B1DataNode GetVisualStoryTableNode()
    {
        // The root is looked up by its table name on the shared container instance, so each call
        // reads the same loaded data.
        B1DataContainer dataContainer = B1DataContainer.Instance;
        return dataContainer.GetRootNode("VisualStoryTable");
    }

    public static B1DataNode GetVisualStoryTableStoryNode(uint tableId)
    {
        string nodePath = B1StringHelper.StrBuilder
            .Append("VisualStoryTable.VisualStory[@ID=")
            .Append(tableId)
            .Append("]").ToString();
        return B1DataNodeHelper.GetNode(nodePath);
    }

    /// <summary>
    /// The steps of a story are its child nodes, addressed by position in the order they appear
    /// under the story node.
    /// </summary>
    public static B1DataNode GetVisualStoryTableStoryStepNode(uint tableId, int stepIndex)
    {
        B1DataNode visualStoryNode = GetVisualStoryTableStoryNode(tableId);
        // Null is returned when the story is not found or stepIndex is at or past the child count.
        // For example, with 3 steps, index 2 returns the last step and index 3 returns null. The
        // null check must come first, because the count is read from the story node.
        if (visualStoryNode != null && stepIndex < visualStoryNode.GetChildNodeCount())
        {
            B1DataNode stepNode = visualStoryNode.GetNode(stepIndex);
            return stepNode;
        }
        return null;
    }

    /// <summary>
    /// Returns 0 for an unknown story. A caller can therefore loop indexes 0 to count minus 1
    /// through the step getters without a separate existence check.
    /// </summary>
    public static int GetVisualStoryTableStepCount(uint tableId)
    {
        B1DataNode visualStoryNode = GetVisualStoryTableStoryNode(tableId);
        if (visualStoryNode != null)
        {
            return visualStoryNode.GetChildNodeCount();
        }
        return 0;
    }

    /// <summary>
    /// Resolves the step through GetVisualStoryTableStoryStepNode, so an unknown story or an
    /// out-of-range index both give 0 instead of an attribute value.
    /// </summary>
    public static uint GetVisualStoryTableDescLinkID(uint tableId, int stepIndex)
    {
        B1DataNode stepNode = GetVisualStoryTableStoryStepNode(tableId, stepIndex);
        if (stepNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(stepNode, "DescLinkID");
        }
        return 0;
    }

    /// <summary>
    /// Uses the same step lookup as the link-ID getter and falls back to an empty string when the
    /// step is missing.
    /// </summary>
    public static String GetVisualStoryTableImageName(uint tableId, int stepIndex)
    {
        B1DataNode stepNode = GetVisualStoryTableStoryStepNode(tableId, stepIndex);
        if (stepNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(stepNode, "ImageName");
        }
        return string.Empty;
    }

    //Kamcord Table
    public static B1DataNode GetKamcordTableNode()
    {
        B1DataContainer dataContainer = B1DataContainer.Instance;
        return dataContainer.GetRootNode("KamcordTable");
    }

    public static B1DataNode GetKamcordTableKamcordNode(uint tableId)
    {
        string nodePath = B1StringHelper.StrBuilder
            .Append("KamcordTable.KamcordNode[@ID=")
            .Append(tableId)
            .Append("]").ToString();
        return B1DataNodeHelper.GetNode(nodePath);
    }

    /// <summary>
    /// The Kamcord getters below all take an already resolved node and return 0, false or an empty
    /// string when it is null.
    /// </summary>
    public static uint GetKamcordTableID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "ID");
        }
        return 0;
    }

    public static bool GetKamcordTableIsOnAir(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetBoolAttribute(dataNode, "IsOnAir");
        }
        return false;
    }

    public static bool GetKamcordTableIsPopup(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetBoolAttribute(dataNode, "IsPopup");
        }
        return false;
    }

    /// <summary>
    /// This overload resolves the node from an id first. It then returns the same attribute as the
    /// node overload below, with an empty string when no row has that id.
    /// </summary>
    public static string GetKamcordTableOpenLinkUrl(uint id)
    {
        B1DataNode dataNode = GetKamcordTableKamcordNode(id);
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(dataNode, "OpenLinkUrl");
        }
        return string.Empty;
    }

    public static string GetKamcordTableOpenLinkUrl(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(dataNode, "OpenLinkUrl");
        }
        return string.Empty;
    }

    public static string GetKamcordTablePopupImageName(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(dataNode, "PopupImageName");
        }
        return string.Empty;
    }

    /// <summary>
    /// The start and end times are returned as the raw attribute text. No date parsing or
    /// validation happens here, so interpreting the format is up to the caller.
    /// </summary>
    public static string GetKamcordTableOpenStartTimeUTC(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(dataNode, "OpenStartTimeUTC");
        }
        return string.Empty;
    }

    public static string GetKamcordTableOpenEndTimeUTC(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(dataNode, "OpenEndTimeUTC");
        }
        return string.Empty;
    }

    /// <summary>
    /// Read as a signed integer so the offset can be negative. A null node gives 0, meaning no
    /// offset.
    /// </summary>
    public static Int32 GetKamcordTableUTCTimeOffsetHr(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntAttribute(dataNode, "UTCTimeOffsetHr");
        }
        return 0;
    }

    public static uint GetKamcordTableTitleLinkID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "TitleLinkID");
        }
        return 0;
    }

    public static uint GetKamcordTableCenterDescLinkID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "CenterDescLinkID");
        }
        return 0;
    }

    public static uint GetKamcordTableBottomDescLinkId(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "BottomDescLinkID");
        }
        return 0;
    }
    
    //Package Table
    public static B1DataNode GetPackageTableNode()
    {
        B1DataContainer dataContainer = B1DataContainer.Instance;
        return dataContainer.GetRootNode("PackageTable");
    }

    public static B1DataNode GetPackageTablePackageNode(uint tableId)
    {
        string nodePath = B1StringHelper.StrBuilder
            .Append("PackageTable.PackageNode[@ID=")
            .Append(tableId)
            .Append("]").ToString();
        return B1DataNodeHelper.GetNode(nodePath);
    }

    /// <summary>
    /// Scans the package rows in child order and returns the first whose Kind attribute equals the
    /// argument. The comparison uses string.Equals, which is ordinal and case-sensitive. With
    /// duplicate kinds, later rows are never reached. Null is returned when no row matches or the
    /// table has no children.
    /// </summary>
    public static B1DataNode GetPackageTablePackageNodeByKind(String kind)
    {
        B1DataNode node = GetPackageTableNode();
        for (int i = 0; i < node.GetChildNodeCount(); ++i)
        {
            B1DataNode childNode = node.GetNode(i);
            String nodeKind = GetPackageTableKind(childNode);
            if (kind.Equals(nodeKind))
            {
                return childNode;
            }
        }
        return null;
    }

    /// <summary>
    /// The package ID and link-ID getters fall back to uint.MaxValue, while the count getters fall
    /// back to 0 and the Kamcord ID getter uses 0. A caller testing for a missing node must compare
    /// against the value of the getter it called.
    /// </summary>
    public static uint GetPackageTableID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "ID");
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// An empty string is returned for a null node. This also makes the Kind scan above skip such a
    /// row instead of matching it.
    /// </summary>
    public static string GetPackageTableKind(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(dataNode, "Kind");
        }
        return string.Empty;
    }
    
    public static string GetPackageTableIconName(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetStringAttribute(dataNode, "IconName");
        }
        return string.Empty;
    }

    public static uint GetPackageTablePackageNameLinkID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "PackageNameLinkID");
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// The crystal, gold and shield getters each come as a count, read as int with 0 as the
    /// fallback, and a separate link ID with uint.MaxValue as the fallback.
    /// </summary>
    public static int GetPackageTableCrystalCount(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntAttribute(dataNode, "CrystalCount");
        }
        return 0;
    }

    public static uint GetPackageTableCrystalCountLinkID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "CrystalCountLinkID");
        }
        return uint.MaxValue;
    }

    public static int GetPackageTableGoldCount(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntAttribute(dataNode, "GoldCount");
        }
        return 0;
    }

    public static uint GetPackageTableGoldCountLinkID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "GoldCountLinkID");
        }
        return uint.MaxValue;
    }

    public static int GetPackageTableShieldCount(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntAttribute(dataNode, "ShieldCount");
        }
        return 0;
    }

    public static uint GetPackageTableShieldCountLinkID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "ShieldCountLinkID");
        }
        return uint.MaxValue;
    }
        
    public static uint GetPackageTableItemNameLinkID(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "ItemNameLinkID");
        }
        return uint.MaxValue;
    }

    public static uint GetPackageTableItemNameLinkID2(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return (uint)B1DataNodeHelper.GetUIntAttribute(dataNode, "ItemNameLinkID2");
        }
        return uint.MaxValue;
    }

    public static bool GetPackageTableItemEnable(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetBoolAttribute(dataNode, "ItemEnable");
        }
        return false;
    }

    /// <summary>
    /// The item ID and item count lists are read as two independent array attributes. A null node
    /// gives null rather than an empty array, so callers must null-check before indexing.
    /// </summary>
    public static uint[] GetPackageTableItemIDList(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetUIntArrayAttribute(dataNode, "ItemIDList");
        }
        return null;
    }

    public static int[] GetPackageTableItemCountList(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntArrayAttribute(dataNode, "ItemCountList");
        }
        return null;
    }

    /// <summary>
    /// The random-item getters follow the same scheme: a flag that is false on a null node, three
    /// arrays that are null on a null node, and a select count that is 0 on a null node.
    /// </summary>
    public static bool GetPackageTableRandomItemEnable(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetBoolAttribute(dataNode, "RandomItemEnable");
        }
        return false;
    }

    public static uint[] GetPackageTableRandomItemIDList(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetUIntArrayAttribute(dataNode, "RandomItemIDList");
        }
        return null;
    }

    public static int[] GetPackageTableRandomItemRatioList(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntArrayAttribute(dataNode, "RandomItemRatioList");
        }
        return null;
    }
    
    public static int[] GetPackageTableRandomItemCountList(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntArrayAttribute(dataNode, "RandomItemCountList");
        }
        return null;
    }

    public static int GetPackageTableRandomItemSelectCount(B1DataNode dataNode)
    {
        if (dataNode != null)
        {
            return B1DataNodeHelper.GetIntAttribute(dataNode, "RandomItemSelectCount");
        }
        return 0;
    }
    
    public static B1DataNode GetCouponTableNode()
    {
        B1DataContainer dataContainer = B1DataContainer.Instance;
        return dataContainer.GetRootNode("CouponTable");
    }

    /// <summary>
    /// Scans the coupon rows in child order, reading each row's Code through GetCouponTableCode. It
    /// returns the first row whose code equals couponCode, using a case-sensitive ordinal
    /// comparison, or null when none matches. For example, a code that differs only in letter case
    /// from a stored one returns null.
    /// </summary>
    public static B1DataNode GetCouponTableCouponNode(String couponCode)
    {
        B1DataNode node = GetCouponTableNode();
        for (int i = 0; i < node.GetChildNodeCount(); ++i)
        {
            B1DataNode childNode = node.GetNode(i);
            String nodeCode = GetCouponTableCode(childNode);
            if (nodeCode.Equals(couponCode))
            {
                return childNode;
            }
        }
        return null;
    }


    /// <summary>
    /// The coupon getters pass the node directly to the attribute readers without a null branch.
    /// What happens on a null node is therefore whatever those readers do.
    /// </summary>
    public static String GetCouponTableCode(B1DataNode couponDataNode)
    {
        return GetStringAttribute(couponDataNode, "Code");
    }

    public static uint[] GetCouponTableItemTableIdList(B1DataNode couponDataNode)
    {
        return GetUIntArrayAttribute(couponDataNode, "ItemTableIdList");
    }

    public static int[] GetCouponTableItemCountList(B1DataNode couponDataNode)
    {
        return GetIntArrayAttribute(couponDataNode, "ItemCountList");
    }

    public static uint GetCouponTableShopTableId(B1DataNode couponDataNode) {
        return GetUIntAttribute(couponDataNode, "ShopTableId");
    }

    /// <summary>
    /// Unlike the other link-ID getters, which return the raw ID, this one resolves the link ID
    /// through GetSystemMessage and returns the message text. The description getter below does the
    /// same.
    /// </summary>
    public static String GetCouponTableItemListRewardTitle(B1DataNode couponDataNode) {
        return GetSystemMessage(GetUIntAttribute(couponDataNode, "ItemListRewardTitleLinkID"));
    }

    public static String GetCouponTableItemListRewardDesc(B1DataNode couponDataNode) {
        return GetSystemMessage(GetUIntAttribute(couponDataNode, "ItemListRewardDescLinkID"));
    }
    
    /// <summary>
    /// The attendance getters below expect this root node as their argument, not one of its rows.
    /// </summary>
    public static B1DataNode GetAttendanceTable() {
        B1DataContainer dataContainer = B1DataContainer.Instance;
        return dataContainer.GetRootNode("AttendanceTable");
    }

    /// <summary>
    /// Every attendance getter reads its values from child 0 of the table node, so all settings
    /// come from the first row. Any further rows are never read by this code.
    /// </summary>
    public static uint GetAttendanceTableLoginRewardDayTitleLinkID(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "LoginRewardDayTitleLinkID");
    }

    public static uint GetAttendanceTableConsecutiveLoginDescLinkID(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "ConsecutiveLoginDescLinkID");
    }

    /// <summary>
    /// The list getters each return one array attribute from that first row. Whether entries line
    /// up by position with a matching count list is not enforced here.
    /// </summary>
    public static uint[] GetAttendanceTableGachaRewardItemTableIdList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntArrayAttribute(childNode, "GachaRewardItemTableIdList");
    }

    public static uint[] GetAttendanceTableGachaTableIdList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntArrayAttribute(childNode, "GachaTableIdList");
    }

    public static uint[] GetAttendanceTableConsecutiveLoginRewardItemTableIdList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntArrayAttribute(childNode, "ConsecutiveLoginRewardItemTableIdList");
    }

    public static int[] GetAttendanceTableConsecutiveLoginRewardItemCountList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetIntArrayAttribute(childNode, "ConsecutiveLoginRewardItemCountList");
    }

    public static uint GetAttendanceTableAccumLoginDescLinkID(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "AccumLoginDescLinkID");
    }

    public static int[] GetAttendanceTableAccumLoginRewardDayList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetIntArrayAttribute(childNode, "AccumLoginRewardDayList");
    }

    public static uint[] GetAttendanceTableAccumLoginRewardItemTableIdList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntArrayAttribute(childNode, "AccumLoginRewardItemTableIdList");
    }

    public static int[] GetAttendanceTableAccumLoginRewardItemCountList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetIntArrayAttribute(childNode, "AccumLoginRewardItemCountList");
    }

    public static uint GetAttendanceTablePlayTimeDescLinkID(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "PlayTimeDescLinkID");
    }

    /// <summary>
    /// The play-time thresholds are read as an int array, and the "Sec" in the key marks them as
    /// seconds.
    /// </summary>
    public static int[] GetAttendanceTablePlayTimeRewardTimeSecList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetIntArrayAttribute(childNode, "PlayTimeRewardTimeSecList");
    }

    public static uint[] GetAttendanceTablePlayTimeRewardItemTableIdList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntArrayAttribute(childNode, "PlayTimeRewardItemTableIdList");
    }

    public static int[] GetAttendanceTablePlayTimeRewardItemCountList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetIntArrayAttribute(childNode, "PlayTimeRewardItemCountList");
    }

    public static uint GetAttendanceTableRestPointDescLinkID(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "RestPointDescLinkID");
    }

    /// <summary>
    /// Read as a plain int from the first row. Unlike the package getters, no fallback applies
    /// here.
    /// </summary>
    public static int GetAttendanceTableRestPointMax(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetIntAttribute(childNode, "RestPointMax");
    }

    public static uint[] GetAttendanceTableRestRewardItemTableIdList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntArrayAttribute(childNode, "RestRewardItemTableIdList");
    }

    /// <summary>
    /// Reads the float array stored under the key "RestRewardItemCountPerPointList". This allows
    /// fractional item counts per rest point.
    /// </summary>
    public static float[] GetAttendanceTableRestRewardCountPerPointList(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetFloatArrayAttribute(childNode, "RestRewardItemCountPerPointList");
    }

    /// <summary>
    /// The number of seconds per rest point, read as an int from the first row.
    /// </summary>
    public static int GetAttendanceTableTimeSecPerRestPoint(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetIntAttribute(childNode, "TimeSecPerRestPoint");
    }

    public static uint GetAttendanceTableAutoSkillBuffItemTableId(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "AutoSkillBuffItemTableId");
    }

    public static uint GetAttendanceTableAutoRelpayBuffItemTableId(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "AutoReplayBuffItemTableId");
    }

    public static uint GetAttendanceTableGoldBuffItemTableId(B1DataNode AttendanceTable) {
        B1DataNode childNode = AttendanceTable.GetNode(0);
        return GetUIntAttribute(childNode, "GoldBuffItemTableId");
    }

    //AdventureModeTable
    public static string AdventureModeAreaNode = "AdventureModeTable.AreaNode[@AreaIndex=";
    public static string AdventureModeDifficultyNode = "].StageDifficultyNode[@DifficultyIndex=";
    public static string AdventureModeTable = "AdventureModeTable";
    /// <summary>
    /// The NPC prefixes select a row either by Name or by ID. A caller appends the value and a
    /// closing bracket before passing the path to GetNode.
    /// </summary>
    public static string NpcTableNPCName = "NpcTable.Npc[@Name=";
    public static string NpcTableNPCId = "NpcTable.Npc[@ID=";
}
