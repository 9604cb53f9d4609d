/*
 * Regenerates and filters the daily collections report grouped by cost type. GetSysCostSQL builds
 * an extra WHERE fragment for reading report rows already stored for the logged-in user.
 * GetDaliySysCost clears those stored rows and rebuilds them through a fixed sequence of
 * business-rule calls. Both methods read the shared filter fields (community, building, region,
 * user, charge mode, customer and charge type, date range, search user), so those must be assigned
 * before either method runs. A rebuild is bracketed by a statistics marker that is inserted under
 * a fresh GUID and deleted once the last step finishes.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessRule;
using System.Transactions;
using DBComTables.Charges;
using DBComTables.CardReader;
using DBComTables.KernelDev;

namespace Libraries
{
    #region 财务-收款日报
    /// <summary>
    /// 财务-收款日报
    /// </summary>
    public partial class FeesNotices : PubInfo
    {
        /// <summary>
        /// Supplies the login context both methods read: user code, corp ID and the charge
        /// connection string.
        /// </summary>
        BasePage Bp = new BasePage();
        #region 私有变量
        /// <summary>
        /// Filter state shared by both methods. For the string filters, an empty value or
        /// AppGlobal.KeyAll means "no filter". For iBuildSNum and iRegionSNum, zero means "no
        /// filter".
        /// </summary>
        string strStartDate = "";
        string strEndDate = "";
        string strUserCode = "";
        string strChargeMode = "";
        long iCustTypeID = 0;
        long iChargeTypeID = 0;
        int iCommID = 0;
        int iBuildSNum = 0;
        int iRegionSNum = 0;
        int iRoomState = 0;
        string strItemChargeMode = "";
        string strRangeType = "";
        int hiIsDetail = 0;
        int IsSelCb1 = 0;
        string strSearchUserCode = "";
        string ApplicationPath = "";
        string strDailyID = "";
        int IsDel = 0;
        string strOPType = "";
        string strCostID = "";
        #endregion

        #region 按费用类型
        /// <summary>
        /// 按费用类型
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        private string GetSysCostSQL(string strSQL)
        {
            // The incoming strSQL is discarded and replaced. The result always begins with " and
            // ", so the caller must append it after an existing WHERE clause. It is scoped to
            // iCommID, to Bp.LoginUserCode (not the strSearchUserCode field) and to the fixed
            // DailyType = 0 term.
            strSQL = "  and CommID = " + iCommID.ToString() + " and SearchUserCode = '" + Bp.LoginUserCode + "' and DailyType = 0 ";

            // Building and region filters are added only when non-zero.
            if (iBuildSNum != 0)
            {
                strSQL += " and BuildSNum = " + iBuildSNum.ToString();
            }
            if (iRegionSNum != 0)
            {
                strSQL += " and RegionSNum = " + iRegionSNum.ToString();
            }

            if (strUserCode != AppGlobal.KeyAll && strUserCode != "")
            {
                strSQL += " and UserCode = '" + AppGlobal.ChkStr(strUserCode) + "' ";
            }

            if (strChargeMode != AppGlobal.KeyAll && strChargeMode != "")
            {
                // The test is reversed from a usual LIKE: the row's ChargeMode is searched for
                // inside the selected string. For example, with strChargeMode "A,B", a row whose
                // ChargeMode is "B" gives the pattern '%B%', which PATINDEX finds, so the row
                // matches. Rows with an empty ChargeMode are excluded explicitly, because '%%'
                // would match any selection.
                strSQL += " and PATINDEX('%'+isnull(ChargeMode,'')+'%','" + AppGlobal.ChkStr(strChargeMode) + "') > 0 and isnull(ChargeMode,'') <> '' ";
            }
            return strSQL;
        }

        /// <summary>
        /// Rebuilds the report for iCommID and strSearchUserCode. The order matters: the delete
        /// clears earlier rows, then each source in turn inserts or updates rows, and only then
        /// does UpdateStat compute the totals over the combined rows. Every source call receives
        /// the same filters, plus AppGlobal.KeyAll and a trailing 0.
        /// </summary>
        private void GetDaliySysCost()
        {
            // The GUID keys this run's statistics marker. The same value is passed to Statist_Del
            // at the end.
            string strStatTyprID = Guid.NewGuid().ToString();
            //开始统计
            AppGlobal.Statist_Insert(strStatTyprID, AppGlobal.StrToInt(Bp.LoginCorpID), iCommID, strUserCode, "收款日报-按费用类型");
            TWBusinRule d = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);

            //删除统计数据
            d.HSPR_FeesDailySysCost_DeleteMain(iCommID, strSearchUserCode);

            //临时缴费
            d.HSPR_FeesDailySysCost_PaidInsUpdate(iCommID, strSearchUserCode, strUserCode,
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, 0);

            //预收
            d.HSPR_FeesDailySysCost_AdvancePaidInsUpdate(iCommID, strSearchUserCode, strUserCode,
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, 0);

            //票据缴费
            d.HSPR_FeesDailySysCost_PaidPrecInsUpdate(iCommID, strSearchUserCode, strUserCode,
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, 0);

            //欠费票据调转
            d.HSPR_FeesDailySysCost_PrecInsUpdate(iCommID, strSearchUserCode, strUserCode,
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, 0);

            //临时缴费退款
            d.HSPR_FeesDailySysCost_RefundInsUpdate(iCommID, strSearchUserCode, strUserCode,
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, 0);

            //票据缴费退款
            d.HSPR_FeesDailySysCost_RefundPrecInsUpdate(iCommID, strSearchUserCode, strUserCode,
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, 0);

            //计算统计记录
            d.HSPR_FeesDailySysCost_UpdateStat(iCommID, strSearchUserCode);
            // Runs only after every earlier call has returned normally. An exception from any step
            // propagates before this line is reached.
            AppGlobal.Statist_Del(strStatTyprID);   //结束统计
        }
        #endregion
    }
    #endregion
}
