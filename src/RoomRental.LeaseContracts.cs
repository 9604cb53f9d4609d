/*
 * Serves the lease-contract screens. Each request handler reads its fields (ContID, page, rows)
 * from the first row of the Data table and builds a SQL filter scoped to the logged-in community.
 * It then calls TWBusinRule or BaseGetData and returns either EasyUI grid JSON or a "true|message"
 * / "false|message" string. The room-sign helpers rebuild an HTML label of rooms, with build area
 * and state, for a customer or a contract, and store it with the room count. Fee calculation and
 * deletion of unaudited computed fees both refuse to run while the contract is under audit.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using Model;
using BLL;
using Dapper;
using DapperExtensions;
using DBUtility;
using DBComTables;
using TWTools;
using TypeRule;
using BusinessRule;
using Newtonsoft.Json;
using System.Transactions;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
namespace Libraries
{
    /// <summary>
    /// 房租管理
    /// </summary>
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 更新业主房产
        /// </summary>
        /// <param name="CommID">物业ID</param>
        /// <param name="CustID">业主ID</param>
        /// <param name="IsDelLive">是否已经离场</param>
        private void Customer_UpdateRoomSigns(int CommID, long CustID, int IsDelLive, string SQLConnStr)
        {
            // A CustID of 0 stands for no customer, so the method returns before any query or
            // update.
            if (CustID == 0)
                return;
            string RoomSigns = "";
            int RoomCount = 0;
            // Each returned row must carry RoomSign, BuildArea and RoomStateName columns, and
            // IsDelLive is passed straight to the search.
            System.Data.DataTable RoomSignsList = new TWBusinRule(SQLConnStr).HSPR_CustomerRoomSigns_Seach(CustID, IsDelLive);
            // With no rooms, the update still runs and writes an empty label and a count of 0, as the
            // contract version does.
            if (RoomSignsList.Rows.Count > 0)
            {
                // The stored count is the number of rows returned, not a count of distinct room
                // signs.
                RoomCount = RoomSignsList.Rows.Count;
                foreach (DataRow dr in RoomSignsList.Rows)
                {
                    string RoomSign = dr["RoomSign"].ToString();
                    string BuildArea = dr["BuildArea"].ToString();
                    string RoomStateName = dr["RoomStateName"].ToString();
                    // For example, RoomSign "A-101" with BuildArea "85.5" and an empty state
                    // becomes "A-101<font color=red>[85.5]". With a state name S it becomes
                    // "A-101<font color=red>[85.5]<font color=green>[S]".
                    if (RoomStateName == "")
                        RoomSign += "<font color=red>[" + BuildArea + "]";
                    else
                        RoomSign += "<font color=red>[" + BuildArea + "]<font color=green>[" + RoomStateName + "]";
                    // Entries are joined with "<br>" and only the first has no separator, so two
                    // rooms give "r1<br>r2".
                    if (RoomSigns != "")
                        RoomSigns += "<br>" + RoomSign;
                    else
                        RoomSigns = RoomSign;
                }
            }
            new TWBusinRule(SQLConnStr).HSPR_Customer_UpdateRoomSigns(CommID, CustID, RoomSigns, RoomCount);
            // The table is released only after the update call returns.
            RoomSignsList.Dispose();
        }
        /// <summary>
        /// 更新租约相关房号
        /// </summary>
        /// <param name="CommID">物业ID</param>
        /// <param name="ContID">租约ID</param>
        private void LeaseContract_UpdateRoomSigns(int CommID, long ContID, string SQLConnStr)
        {
            // Convenience overload that always passes IsDelLive as 0.
            LeaseContract_UpdateRoomSigns(CommID, ContID, 0, SQLConnStr);
        }
        /// <summary>
        /// 更新租约相关房号
        /// </summary>
        /// <param name="CommID">物业ID</param>
        /// <param name="ContID">租约ID</param>
        /// <param name="IsDelLive">是否已经离场</param>
        private void LeaseContract_UpdateRoomSigns(int CommID, long ContID, int IsDelLive, string SQLConnStr)
        {
            // A ContID of 0 means there is no contract, so nothing is queried or written.
            if (ContID == 0)
                return;
            string RoomSigns = "";
            int RoomCount = 0;
            System.Data.DataTable ContRoomList = new TWBusinRule(SQLConnStr).HSPR_LeaseContract_RoomSignsSeach(ContID, IsDelLive);
            if (ContRoomList.Rows.Count > 0)
            {
                RoomCount = ContRoomList.Rows.Count;
                foreach (DataRow dr in ContRoomList.Rows)
                {
                    string RoomSign = dr["RoomSign"].ToString();
                    string BuildArea = dr["BuildArea"].ToString();
                    string RoomStateName = dr["RoomStateName"].ToString();
                    // Unlike the customer version, each font tag is closed, so "A-101" with area
                    // "85.5" becomes "A-101<font color=red>[85.5]</font>".
                    if (RoomStateName == "")
                        RoomSign += "<font color=red>[" + BuildArea + "]</font>";
                    else
                        RoomSign += "<font color=red>[" + BuildArea + "]</font><font color=green>[" + RoomStateName + "]</font>";
                    if (RoomSigns != "")
                        RoomSigns += "<br>" + RoomSign;
                    else
                        RoomSigns = RoomSign;
                }
            }
            // Only the built string and count are needed from here on, so the table can be
            // released before the update.
            ContRoomList.Dispose();
            // This update runs even when no rooms were found, so a contract without rooms gets an
            // empty label and a count of 0, as in the customer version.
            new TWBusinRule(SQLConnStr).HSPR_LeaseContract_UpdateRoomSigns(CommID, ContID, RoomSigns, RoomCount);
        }
        /// <summary>
        /// 查询未删除的合同列表
        /// </summary>
        private string LeaseContractNewList(System.Data.DataTable Data)
        {
            // Data must contain at least one row, otherwise Rows[0] throws, and this method has no
            // try block to turn that into a message.
            DataRow dr = Data.Rows[0];
            int totalCount, pageCount;
            string ContID = "";
            if (Data.Columns.Contains("ContID"))
                ContID = dr["ContID"].ToString();
            // Limits the list to the login community and this contract, to rows flagged as lease
            // contracts, and to rows not deleted, where isnull treats a null IsDelete as 0.
            string SqlEx = " and CommID = " + Bp.LoginCommID + " and ContID = " + TWTools.AppGlobal.StrToLong(ContID) + " and IsLeaseContract = 1 and isnull(IsDelete,0) = 0 ";
            string viewname = "view_HSPR_LeaseContractNew_Filter";
            // The page and rows columns must be present and numeric, otherwise Convert.ToInt32
            // throws out of the method.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out pageCount, SqlEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CustID,RoomID", 0, viewname, "LiveID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 删除合同关系
        /// </summary>
        private string LeaseContractDelete(System.Data.DataTable Data)
        {
            // Every exception in the block, including an empty Data table or a failing delete, is
            // reported as "false|删除失败" instead of being thrown.
            try
            {
                string ContID = "";
                DataRow dr = Data.Rows[0];
                if (Data.Columns.Contains("ContID"))
                    ContID = dr["ContID"].ToString();
                // A true result allows the delete, and a false result means the contract already
                // has fees and is kept.
                bool IsDoFee = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContract_CheckDel_Fee(TWTools.AppGlobal.StrToLong(ContID));
                if (IsDoFee)
                {
                    new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContract_Base_Delete(TWTools.AppGlobal.StrToLong(ContID));
                    return "true|合同删除成功";
                }
                else
                    return "false|合同已产生费用，不能删除";
            }
            catch { return "false|删除失败"; }
        }
        /// <summary>
        /// 合同物业费享受到期时间
        /// </summary>
        private string LeaseContractSettingList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string ContID = "", SqlEx;
            if (Data.Columns.Contains("ContID"))
                ContID = dr["ContID"].ToString();
            // This filter has no delete flag, so it matches every setting row of the contract in
            // the current community.
            SqlEx = " and CommID = " + Bp.LoginCommID + " and ContID = " + TWTools.AppGlobal.StrToLong(ContID) + " ";
            DBComTables.HSPR.TbHSPRLeaseContractSetting p = new DBComTables.HSPR.TbHSPRLeaseContractSetting();
            p.SQLEx = SqlEx;
            System.Data.DataTable table = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContractSetting_Base_Filter(ref p);
            // Sorting the DefaultView and calling ToTable produces a copy ordered by SetID. No
            // RowFilter is set, so the total passed in equals the copy's row count.
            System.Data.DataView dv = table.DefaultView;
            dv.Sort = "SetID";
            return JSONHelper.DataTableToEasyUiJson(table.Rows.Count, dv.ToTable());
        }
        /// <summary>
        /// 减免协议列表
        /// </summary>
        private string LeaseDeductSettingList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string ContID = "", SqlEx;
            if (Data.Columns.Contains("ContID"))
                ContID = dr["ContID"].ToString();
            SqlEx = " and CommID = " + Bp.LoginCommID + " and ContID = " + TWTools.AppGlobal.StrToLong(ContID) + " ";
            DBComTables.HSPR.TbHSPRLeaseDeductSetting p = new DBComTables.HSPR.TbHSPRLeaseDeductSetting();
            p.SQLEx = SqlEx;
            System.Data.DataTable table = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseDeductSetting_Base_Filter(ref p);
            System.Data.DataView dv = table.DefaultView;
            // Deduct settings are returned in ascending BeginDate order.
            dv.Sort = "BeginDate";
            return JSONHelper.DataTableToEasyUiJson(table.Rows.Count, dv.ToTable());
        }
        /// <summary>
        /// 查询合同费用列表
        /// </summary>
        private string LeaseContractFeesList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int totalCount, pageCount;
            string ContID = "";
            if (Data.Columns.Contains("ContID"))
                ContID = dr["ContID"].ToString();
            // Fees link to the contract through LeaseContID rather than ContID. The list is read
            // with the charge read connection string instead of LoginSQLConnStr.
            string SqlEx = " and CommID = " + Bp.LoginCommID + " and LeaseContID = " + TWTools.AppGlobal.StrToLong(ContID) + " ";
            string viewname = "view_HSPR_Fees_SearchFilter WITH(NOLOCK) ";
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out totalCount, out pageCount, SqlEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "FeesID", 0, viewname, "FeesID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 查询计算出的合同费用列表
        /// </summary>
        private string AuditingLeaseConFeesDetailList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int totalCount, pageCount;
            string ContID = "";
            if (Data.Columns.Contains("ContID"))
                ContID = dr["ContID"].ToString();
            string SqlEx = " and CommID = " + Bp.LoginCommID + " and ContID = " + TWTools.AppGlobal.StrToLong(ContID) + " ";
            // Only computed rows that are not deleted and not yet audited are listed, and a null
            // IsAudit counts as not audited.
            SqlEx += " and IsDelete = 0  and isnull(IsAudit,0) = 0 ";

            string viewname = "view_HSPR_AuditingLeaseConFeesDetail_Filter";
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out totalCount, out pageCount, SqlEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, viewname, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 删除计算出来还没审核的
        /// </summary>
        private string AuditingLeaseConFeesDel(System.Data.DataTable Data)
        {
            // Rows[0] is read outside the try, so an empty Data table throws to the caller instead
            // of returning "false|删除失败".
            DataRow dr = Data.Rows[0];
            try
            {
                int CommID = TWTools.AppGlobal.StrToInt(Bp.LoginCommID);
                long ContID = TWTools.AppGlobal.StrToLong(dr["ContID"].ToString());
                // While the contract is under audit, the method returns before any row is deleted.
                bool IsAuditing = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContract_FilterAuditing(ContID);
                if (IsAuditing)
                    return "false|合同处于审核中";
                // Uses the same filter as AuditingLeaseConFeesDetailList, so the rows removed are
                // exactly the unaudited rows that list shows.
                string SqlEx = " and CommID = " + CommID + " and IsDelete = 0 and isnull(IsAudit,0) = 0";
                SqlEx = SqlEx + "  And ContID = " + ContID + " ";
                System.Data.DataTable table = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditingLeaseConFeesDetail_Filter(SqlEx);
                // Rows are deleted one at a time by IID. If a delete throws partway, the catch
                // returns the failure message after the earlier rows have already been deleted.
                foreach (DataRow m in table.Rows)
                {
                    long IID = TWTools.AppGlobal.StrToLong(m["IID"].ToString());
                    new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditingLeaseConFees_Delete(IID);
                }
                table.Dispose();
                return "true|删除成功";
            }
            catch { return "false|删除失败"; }
        }
        /// <summary>
        /// 计算审核费用
        /// </summary>
        private string LeaseConFeesCalc(System.Data.DataTable Data)
        {
            // As in the delete handler, an empty Data table throws here before the try is entered.
            DataRow dr = Data.Rows[0];
            try
            {
                int CommID = TWTools.AppGlobal.StrToInt(Bp.LoginCommID);
                long ContID = TWTools.AppGlobal.StrToLong(dr["ContID"].ToString());
                bool IsAuditing = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContract_FilterAuditing(ContID);
                if (IsAuditing)
                    return "false|合同处于审核中";
                // The contract lookup filters only on ContID and the delete flag, not on CommID.
                string SqlEx = " and IsDelete = 0 and ContID = " + ContID + " ";
                DBComTables.HSPR.TbHSPRLeaseContract table = new DBComTables.HSPR.TbHSPRLeaseContract();
                table.SQLEx = SqlEx;
                System.Data.DataTable ContTable = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContract_Base_Filter(ref table);
                // No undeleted contract row means there is nothing to calculate, so the user is
                // asked to enter a contract first.
                if (ContTable.Rows.Count < 1)
                    return "false|没有有效合同，请输入新合同后再计算！";
                // Reads whether the community's audit setting requires contract auditing. This
                // choice decides whether the contract is approved right away after a successful
                // calculation.
                bool IsAudit = TWTools.AppGlobal.GetIsAuditing(" and CommID = '" + Bp.LoginCommID + "' ", TWAuditType.Contract,Bp.LoginSQLConnStr);
                string ResultInfo = "";
                // CaluFee reports problems by filling ResultInfo, and an empty string afterwards
                // means the calculation succeeded.
                CaluFee(ContID, IsAudit, ref ResultInfo);
                if (ResultInfo == "")
                {
                    // Without required auditing, the contract is approved at once with state 1,
                    // the current user and the current time. It is then submitted for audit in
                    // both cases.
                    if (!IsAudit)
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContractNew_Audit(ContID, 1, Bp.LoginUserCode, DateTime.Now);
                    new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContract_SubmitAudit(CommID, ContID);
                    return "true|合同费用计算成功！";
                }
                else
                    return "false|" + ResultInfo;
            }
            catch { return "false|计算失败"; }
        }
    }
}
