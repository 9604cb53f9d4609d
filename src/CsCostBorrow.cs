/*
 * Serves the borrow-slip (Tb_CM_BorrowManager) screens. Operate takes the first row of the request
 * table and dispatches by OpType to one of three handlers: a paged and filtered list, a delete by
 * ID, or an update of handling and refund details. Each handler reads its inputs from columns of
 * that row and treats a missing or empty column as no value. Each returns a string: EasyUI grid
 * JSON or "1" on success, or an empty string when nothing was done. The list reads
 * VIEW_TB_CM_BORROWMANAGER_FILTER through BaseGetData.GetList on the login connection string,
 * while deletes and edits go through Bll_Tb_CM_BorrowManager.
 */
using System;
using System.Data;
using System.Linq;

namespace Libraries
{
    public class CsCostBorrow : PubInfo
    {
        /// <summary>
        /// Supplies the login connection string for the list query and the user code recorded as
        /// handler on edits.
        /// </summary>
        private BasePage bp = new BasePage();

        #region Method - Operate

        /// <summary>
        /// 业务-领款单
        /// </summary>
        /// <param name="OpType">标示方法</param>
        /// <param name="Data">传入参数</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string ret = "";
            DataSet ds = new DataSet();
            // Only the first row is read, so Data needs at least one row; Rows[0] on an empty
            // table throws IndexOutOfRangeException.
            DataRow Row = Data.Rows[0];
            switch (OpType)
            {
                case "GetCMBorrowList":
                    ret = GetCMBorrowList(Row);
                    break;
                case "AddCMBorrow":
                    break;
                case "EditCMBorrow":
                    break;
                case "DelCMBorrow"://删除领款单
                    ret = DelCMBorrow(Row);
                    break;
                case "EditTransactCMBorrow"://办理记录
                    ret = EditTransactCMBorrow(Row);
                    break;


            }
            // An OpType with no matching case, or one whose case sets nothing, falls through and
            // returns an empty string.
            return ret;
        }

        #endregion

        #region Method - 删除领款单
        /// <summary>
        /// 删除费用领款单
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string DelCMBorrow(DataRow Row)
        {
            string ret = "";
            // Both tests are needed. Indexing a column the table lacks throws, and an empty ID is
            // treated as no request, so the method returns "" instead of "1".
            if (Row.Table.Columns.Contains("ID") && Row["ID"].ToString() != "")
            {
                ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager bll = new ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager();

                bll.Delete(Row["ID"].ToString());
                ret = "1";
            }
            return ret;
        }
        #endregion

        #region Method - 办理记录
        private string EditTransactCMBorrow(DataRow Row)
        {
            string ret = "";
            // Runs only when the row's opType column (lowercase o) equals exactly "edit". Any
            // other value, including "Edit", returns an empty string.
            if (Row.Table.Columns.Contains("opType") && Row["opType"].ToString() == "edit")
            {
                ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager bll = new ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager();//领款单
                ELBELIA.Model.Cost.Tb_CM_BorrowManager modCMBorrow = new ELBELIA.Model.Cost.Tb_CM_BorrowManager();
                ELBELIA.Model.Cost.Tb_CM_BorrowManager model = new ELBELIA.Model.Cost.Tb_CM_BorrowManager();//领款单
                // FillModel copies the posted row into a scratch model, which is used only to read
                // the ID and the new values.
                AppGlobal.FillModel(Row, modCMBorrow);
                if (modCMBorrow != null)
                {
                    // The stored record is reloaded by the posted ID, and only the fields below
                    // are copied onto it. Columns not listed keep the values just loaded.
                    model = bll.GetModel(modCMBorrow.ID);
                    model.TransactionIs = modCMBorrow.TransactionIs;
                    model.PayType = modCMBorrow.PayType;
                    model.Account = modCMBorrow.Account;
                    model.BankName = modCMBorrow.BankName;
                    model.AccountNum = modCMBorrow.AccountNum;
                    // The handler is taken from the logged-in user, not from the posted row.
                    model.TransactionMan = bp.LoginUserCode;//办理人
                    model.TransactionTime = modCMBorrow.TransactionTime;
                    model.RefundType = modCMBorrow.RefundType;
                    model.RefundTime = modCMBorrow.RefundTime;//退款时间
                    model.RefundIs = modCMBorrow.RefundIs;//是否退款
                    bll.Update(model);
                    ret = "1";
                }
            }
            return ret;
        }
        #endregion

        #region Method - 查询费用的列表
        /// <summary>
        /// 业务_费用-领款单列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetCMBorrowList(DataRow Row)
        {
            string ret = "";
            int total = 0;
            int totalPage = 0;
            //查询参数
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            // Each pair names a row column and a type for BaseFun.ConvertSearchSql, whose returned
            // text is appended to the filter.
            string[,] Rule ={
                                {"BorrowNum","string"},
                                {"CommName","string"},
                                {"DepName","string"},
                                {"BorrowManName","string"},
                                {"BorrowTypeName","string"},
                                {"BorrowTheme","string"},
                                {"SponsorManName","string"} ,
                                {"State","string"} 
                            };
            strWhere += BaseFun.ConvertSearchSql(Row, Rule);
            // Text fields use LIKE '%value%' with ISNULL(column,''), so NULL columns compare as
            // empty, while flag and type fields use exact equality. For example, dlgRefundIs = "1"
            // adds " AND RefundIs ='1' ".
            if (Row.Table.Columns.Contains("dlgRefundType") && Row["dlgRefundType"].ToString() != "")//退汇类型
            {
                strWhere += " AND ISNULL(RefundType,'') LIKE '%" + AppGlobal.ChkStr(Row["dlgRefundType"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("dlgRefundIs") && Row["dlgRefundIs"].ToString() != "")//是否退汇
            {
                strWhere += " AND RefundIs ='" + AppGlobal.ChkStr(Row["dlgRefundIs"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("dlgAccountNum") && Row["dlgAccountNum"].ToString() != "")//账户账号
            {
                strWhere += " AND ISNULL(AccountNum,'') LIKE '%" + AppGlobal.ChkStr(Row["dlgAccountNum"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("dlgTransactionManName") && Row["dlgTransactionManName"].ToString() != "")//人名
            {
                strWhere += " AND ISNULL(TransactionManName,'') LIKE '%" + AppGlobal.ChkStr(Row["dlgTransactionManName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("dlgTransactionIs") && Row["dlgTransactionIs"].ToString() != "")//已办理
            {
                strWhere += " AND TransactionIs ='" + AppGlobal.ChkStr(Row["dlgTransactionIs"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("dlgPayType") && Row["dlgPayType"].ToString() != "")//付款类型
            {
                strWhere += " AND PayType ='" + AppGlobal.ChkStr(Row["dlgPayType"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("dlgAccount") && Row["dlgAccount"].ToString() != "")//账户
            {
                strWhere += " AND ISNULL(Account,'') LIKE '%" + AppGlobal.ChkStr(Row["dlgAccount"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("dlgBankName") && Row["dlgBankName"].ToString() != "")//银行名称
            {
                strWhere += " AND ISNULL(BankName,'') LIKE '%" + AppGlobal.ChkStr(Row["dlgBankName"].ToString()) + "%'";
            }
            // Each start/end pair gives an inclusive range using >= and <=, and either bound may
            // be sent alone. The values go into the SQL as quoted strings.
            if (Row.Table.Columns.Contains("dlgStartRefundTime") && Row["dlgStartRefundTime"].ToString() != "")//退汇时间S
            {
                strWhere += " AND RefundTime >='" + AppGlobal.ChkStr(Row["dlgStartRefundTime"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("dlgEndRefundTime") && Row["dlgEndRefundTime"].ToString() != "")//退汇时间E
            {
                strWhere += " AND RefundTime <='" + AppGlobal.ChkStr(Row["dlgEndRefundTime"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("dlgStartTransactionTime") && Row["dlgStartTransactionTime"].ToString() != "")//办理时间S
            {
                strWhere += " AND TransactionTime >='" + AppGlobal.ChkStr(Row["dlgStartTransactionTime"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("dlgEndTransactionTime") && Row["dlgEndTransactionTime"].ToString() != "")//办理时间E
            {
                strWhere += " AND TransactionTime <='" + AppGlobal.ChkStr(Row["dlgEndTransactionTime"].ToString()) + "' ";
            }
            //发起时间
            if (Row.Table.Columns.Contains("StartSponsorTime") && Row["StartSponsorTime"].ToString() != "")
            {
                strWhere += " AND SponsorTime >='" + AppGlobal.ChkStr(Row["StartSponsorTime"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("EndSponsorTime") && Row["EndSponsorTime"].ToString() != "")
            {
                strWhere += " AND SponsorTime <='" + AppGlobal.ChkStr(Row["EndSponsorTime"].ToString()) + "' ";
            }
            //领款金额
            if (Row.Table.Columns.Contains("StartBorrowMoney") && Row["StartBorrowMoney"].ToString() != "")
            {
                // Amounts are parsed with Convert.ToDecimal, so a non-numeric value throws
                // FormatException before any query runs. Sending "100" and "500" adds " AND
                // BorrowMoney >=100 AND BorrowMoney <=500".
                strWhere += " AND BorrowMoney >=" + Convert.ToDecimal(Row["StartBorrowMoney"].ToString());
            }
            if (Row.Table.Columns.Contains("EndBorrowMoney") && Row["EndBorrowMoney"].ToString() != "")
            {
                strWhere += " AND BorrowMoney <=" + Convert.ToDecimal(Row["EndBorrowMoney"].ToString());
            }
            //归属部门权限
            strWhere += " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'')='')";

            // By this point the filter also limits rows to departments that
            // Tb_Sys_DepartmentRolePope links to a role code occurring anywhere in LoginRoles
            // (with quotes stripped), plus rows with no DepCode. page and rows must be present and
            // numeric, since they are converted without a column check.
            DataSet ds = BaseGetData.GetList(bp.LoginSQLConnStr, out total, out totalPage, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "SponsorTime", 1, "VIEW_TB_CM_BORROWMANAGER_FILTER", "ID");

            // The DataSet becomes EasyUI grid JSON, which Operate returns unchanged.
            ret = JSONHelper.ToEasyUiGrid(ds);
            return ret;
        }
        #endregion
    }
}
