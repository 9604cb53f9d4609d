/*
 * Manages bank-account bindings for the logged-in user. Operate reads optional ID, BankName and
 * BankAcount values from the first row of Data, then switches on OpType to run a paged grid query,
 * an insert, an update, a soft delete, or a lookup of the user's first active binding. Every write
 * builds SQL text with string.Format and passes the text values from the row and the login through
 * EscapeSql first. Rows are scoped to Bp.LoginUserCode and are hidden by setting IsDelete to 1
 * rather than removed, and every read filters such rows out.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Model;
using DapperExtensions;
using System.Linq;

/// <summary>
/// 记账银行绑定操作相关类
/// </summary>
namespace Libraries
{
    public class AccountedBankBindManage : PubInfo
    {
        /// <summary>
        /// 操作（增删改查）
        /// </summary>
        /// <param name="OpType">执行类型</param>
        /// <param name="Data">接参集合</param>
        /// <returns>Json格式数据</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string ReturnValue = string.Empty; //默认返回值
            int PageIndex, PageCount; //分页参数
            // Data must contain at least one row; on an empty table the Rows[0] indexer throws
            // before any case runs.
            DataRow Dr = Data.Rows[0]; //创建Datarow
            DataSet Ds = new DataSet(); //数据集
            StringBuilder SbSql = new StringBuilder(); //创建Sql脚本对象
            int LiResultValue; //接收执行结果
            #region 接参收集
            string ID = string.Empty; //主键ID
            string BankName = string.Empty;//银行名称
            string BankAcount = string.Empty;//银行账户
            // A column that is absent leaves its value as an empty string, so an Update sent
            // without BankName writes an empty BankName.
            if (Data.Columns.Contains("ID"))
            {
                ID = Dr["ID"].ToString();
            }
            if (Data.Columns.Contains("BankName"))
            {
                BankName = Dr["BankName"].ToString();
            }
            if (Data.Columns.Contains("BankAcount"))
            {
                BankAcount = Dr["BankAcount"].ToString();
            }
            #endregion
            switch (OpType)
            {
                #region 查询
                case "GetList":
                    // Only rows of the logged-in user whose IsDelete is not 1 are listed; a NULL
                    // IsDelete counts as 0 through ISNULL.
                    SbSql.Append(" AND ISNULL(IsDelete,0)!=1 AND UserCode = '" + EscapeSql(Bp.LoginUserCode) + "'");
                    // The page and rows columns are required here; if either is missing or not
                    // numeric, the indexer or Convert.ToInt32 throws.
                    Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageIndex, out PageCount, SbSql.ToString(), Convert.ToInt32(Dr["page"]), Convert.ToInt32(Dr["rows"].ToString()), "ID", 1, "view_HSPR_AccountedBankBind_Filter", "ID");
                    ReturnValue = JSONHelper.ToEasyUiGrid(Ds);
                    break;
                #endregion
                #region 添加
                case "Insert":
                    string insertSql = @" INSERT INTO [dbo].[Tb_HSPR_AccountedBankBind]
                                        ([ID],[CommID],[UserCode],[BankName],[BankAcount],[CreateUserCode],[CreateDate],[IsDelete])
                                    VALUES 
                                        ('{0}',{1},'{2}','{3}','{4}','{5}','{6}',{7}) ";
                    // A fresh Guid becomes the key, CommID goes in unquoted, CreateDate is the
                    // server's current date in short form, and IsDelete starts at 0. A returned
                    // count above zero is reported as "true".
                    LiResultValue = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).ExecuteSql(string.Format(insertSql, Guid.NewGuid(), Bp.LoginCommID, EscapeSql(Bp.LoginUserCode), EscapeSql(BankName), EscapeSql(BankAcount), EscapeSql(Bp.LoginUserCode), DateTime.Now.ToShortDateString(), 0));
                    if (LiResultValue > 0)
                    {
                        ReturnValue = "true";
                    }
                    else
                    {
                        ReturnValue = "false";
                    }
                    break;
                #endregion
                #region 修改
                case "Update":
                    // Placeholder {2} is used twice, so the login code is both the UpdateUserCode
                    // written and the ownership filter. An ID owned by another user matches no row
                    // and yields "false".
                    string updateSql = " UPDATE Tb_HSPR_AccountedBankBind SET BankName='{0}',BankAcount='{1}',UpdateUserCode='{2}',UpdateDate='{3}' WHERE ID='{4}' AND UserCode='{2}' ";
                    LiResultValue = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).ExecuteSql(string.Format(updateSql, EscapeSql(BankName), EscapeSql(BankAcount), EscapeSql(Bp.LoginUserCode), DateTime.Now.ToShortDateString(), EscapeSql(ID)));
                    if (LiResultValue > 0)
                    {
                        ReturnValue = "true";
                    }
                    else
                    {
                        ReturnValue = "false";
                    }
                    break;
                #endregion
                #region 删除
                case "Delete":
                    // A soft delete: the row stays in the table and is only flagged, and the same
                    // ownership filter as Update applies.
                    string deleteSql = " UPDATE Tb_HSPR_AccountedBankBind SET IsDelete = 1 WHERE ID='{0}' AND UserCode='{1}' ";
                    LiResultValue = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).ExecuteSql(string.Format(deleteSql, EscapeSql(ID), EscapeSql(Bp.LoginUserCode)));
                    if (LiResultValue > 0)
                    {
                        ReturnValue = "true";
                    }
                    else
                    {
                        ReturnValue = "false";
                    }
                    break;
                #endregion
                case "GetInfo":
                    //获取账户信息
                    string sqlstr = " SELECT * FROM Tb_HSPR_AccountedBankBind WHERE UserCode='{0}' AND ISNULL(IsDelete,0)!=1";
                    DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(string.Format(sqlstr, EscapeSql(Bp.LoginUserCode))).Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Only the first returned row is used, and the result joins the two values
                        // with a comma, e.g. BankName "A" and BankAcount "123" give "A,123". With
                        // no row, or with an unknown OpType, the method returns an empty string.
                        ReturnValue = dt.Rows[0]["BankName"].ToString()+","+dt.Rows[0]["BankAcount"].ToString();
                    }
                    break;
            }

            return ReturnValue;
        }

        /// <summary>
        /// SQL字符串值转义（单引号）
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Each single quote is doubled so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. A null value passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
