/*
 * Plain row classes for fees search results, with no behaviour. The two fee-change views inherit
 * the fifteen shared columns of FeesChangeRow and add their own key and timestamp. Identifiers are
 * long, community and state codes are int, and all dates travel as strings.
 */
namespace BusinessRule
{
    // 费用查询（FeesDueSeach）结果表的行：列为各视图中查询、排序所用的列

    /// <summary>view_HSPR_FeesDueCutSearch_Filter 的行</summary>
    public class M_view_HSPR_FeesDueCutSearch_Filter
    {
        /// <summary>
        /// Fee ids are long, while the community id beside them is int.
        /// </summary>
        public long FeesID { get; set; }
        public int CommID { get; set; }
        public string UserCode { get; set; }
        public int StatType { get; set; }
        public string MobilePhone { get; set; }
        public string BuildSNum { get; set; }
        public string RoomSign { get; set; }
        public int CostSNum { get; set; }
    }

    /// <summary>view_HSPR_FeesChange_Filter 的行</summary>
    public class M_view_HSPR_FeesChange_Filter : FeesChangeRow
    {
        public long ChangeID { get; set; }
        /// <summary>
        /// The date stays a string, so no date parsing or validation happens on this side.
        /// </summary>
        public string ChangeDate { get; set; }
        public string ChangeTypeName { get; set; }
    }

    /// <summary>view_HSPR_FeesHis_Filter 的行</summary>
    public class M_view_HSPR_FeesHis_Filter : FeesChangeRow
    {
        /// <summary>
        /// A history row is identified by IID, not by ChangeID.
        /// </summary>
        public long IID { get; set; }
        public string ChangeTime { get; set; }
    }

    /// <summary>费用调整、删除记录共有的列</summary>
    public abstract class FeesChangeRow
    {
        public int CommID { get; set; }
        public string RegionSNum { get; set; }
        public long CustTypeID { get; set; }
        public long ChargeTypeID { get; set; }
        /// <summary>
        /// The room state is kept twice, as RoomState and NowRoomState, both int.
        /// </summary>
        public int RoomState { get; set; }
        public int NowRoomState { get; set; }
        public string BuildType { get; set; }
        public long RoomID { get; set; }
        public long CustID { get; set; }
        public string BuildSNum { get; set; }
        public long CostID { get; set; }
        public long StanID { get; set; }
        public string FeesDueDate { get; set; }
        public string AccountsDueDate { get; set; }
        public string UserName { get; set; }
    }
}
