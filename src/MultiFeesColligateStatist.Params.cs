/*
 * Keeps the statistics parameters as fields of the partial class, all starting at 0 or empty.
 * Operate fills them before the statistics run. InsCostID prepares the cost item rows for
 * company-level statistics: it first deletes optUserCode's old rows, then inserts one row for each
 * pair of community and company cost item. The delete comes first, so a repeated run replaces the
 * earlier selection rather than adding to it.
 */
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 费用管理：综合统计 —— 统计参数（Operate 从请求行与登录信息读入）
    /// </summary>
    public partial class MultiFeesColligateStatist : PubInfo
    {
        #region 统计参数
        int iCorpID = 0;
        int iCommID = 0;
        string strUserCode = "";
        string strOptUserCode = "";
        string strOptCode = "";
        string strStatCode = "";
        /// <summary>
        /// Connection string used by the statistics; empty until Operate sets it.
        /// </summary>
        string SQLConnStr = "";
        string strFeeDueDate1 = "";
        string strFeeDueDate2 = "";
        string strChargeDate1 = "";
        string strChargeDate2 = "";
        string RegionSNums = "";
        string strBuildSNums = "";
        int iRoomState = 0;
        string strRoomStates = "";
        long iSelCustID = 0;
        long iSelRoomID = 0;
        int iListType = 0;
        int iFeesDateType = 0;
        int iIsPrec = 0;
        string strCostIDs = "";
        string strStanIDs = "";
        string strCarparkIDs = "";
        string strRoomIDs = "";
        string strParkIDs = "";
        string strCommIDs = "";
        string strCorpCostIDs = "";
        string strCostNames = "";
        string strCommNames = "";
        string DetailType = "";
        string StatID = "";
        #endregion

        /// <summary>
        /// 公司统计用的费用项目：先删 optUserCode 的旧行，再按 小区 × 公司费项 每对插入一行
        /// （没有小区列表时记在 CommID 0 下）
        /// </summary>
        private void InsCostID(string commIDs, string corpCostIDs, string optUserCode, string optCode, string connStr)
        {
            TWBusinRule rule = new TWBusinRule(connStr);
            rule.HSPR_CostItemOpt_DeleteMain(optUserCode);
            // When commIDs is empty there is a single entry, "0". Otherwise each comma-separated
            // entry is taken in turn.
            string[] comms = commIDs == "" ? new[] { "0" } : commIDs.Split(',');
            foreach (string comm in comms)
            {
                // Entries may be quoted. For example "'12'" is trimmed to 12.
                int iComm = AppGlobal.StrToInt(comm.Trim().Trim('\''));
                // A community entry that reads as 0 is skipped when a list was given. With an
                // empty list, the lone "0" is kept, so rows go under CommID 0.
                if (iComm == 0 && commIDs != "")
                    continue;
                // A null corpCostIDs is treated as empty. For example, "3,,7" with communities 5
                // and 9 inserts (5,3), (5,7), (9,3) and (9,7).
                foreach (string cost in (corpCostIDs ?? "").Split(','))
                {
                    long lCorpCostID = AppGlobal.StrToLong(cost);
                    // Cost entries that read as 0, such as the empty piece between two commas,
                    // insert nothing.
                    if (lCorpCostID != 0)
                        rule.HSPR_CostItemOpt_CorpInsert(iComm, lCorpCostID, optUserCode, optCode);
                }
            }
        }
    }
}
