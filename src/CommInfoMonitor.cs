/*
 * Lists, deletes and shields activity messages. Operate dispatches on OpType to one of three
 * private methods, and each reads its input from the first row of the request table. List builds
 * an SQL condition string from the optional filter values and pages over a message view through
 * BaseGetData.GetList, returning EasyUI grid JSON. Del and Shield pass one MsgCode to a
 * TWBusinRule call and return "true" once it returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessRule;
using DBComTables.HSPR;
namespace Libraries
{
    /// <summary>
    /// 楼栋监控
    /// </summary>
    public class CommInfoMonitor : PubInfo
    {

        /// <summary>
        /// 重写Operate方法
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // An OpType that matches no case returns the empty string.
            string Result = string.Empty;

            switch (OpType)
            {
                case "List":            //楼栋监控
                    Result = List(Data);
                    break;
                case "Del":             //删除
                    Result = Del(Data);
                    break;
                case "Shield":          //屏蔽
                    Result = Shield(Data);
                    break;
            }
            return Result;
        }

        /// <summary>
        /// 楼栋监控
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            // List reads MsgType, UserName, MsgContent, StartDate, EndDate, IsDelete, page and
            // rows without checking Columns.Contains. Each must be a column of Data, or the row
            // indexer throws.
            DataRow dr = Data.Rows[0];

            string strSQL = string.Empty;

            if (dr["MsgType"] != null && dr["MsgType"].ToString() != "")
            {
                // MsgType is an exact match. UserName and MsgContent below are matched as
                // substrings.
                strSQL = strSQL + " AND MsgType='" + AppGlobal.ChkStr(dr["MsgType"].ToString()) + "'";
            }

            if (dr["UserName"] != null && dr["UserName"].ToString() != "")
            {
                strSQL = strSQL + " AND UserName like '%" + AppGlobal.ChkStr(dr["UserName"].ToString()) + "%'";
            }
            if (dr["MsgContent"] != null && dr["MsgContent"].ToString() != "")
            {
                strSQL = strSQL + " AND MsgContent like '%" + AppGlobal.ChkStr(dr["MsgContent"].ToString()) + "%'";
            }

            string strTemp = "";
            if (dr["StartDate"] != null && dr["StartDate"].ToString() != "")
            {
                strTemp = AppGlobal.ChkStr(dr["StartDate"].ToString());
                strTemp = string.Format("convert(datetime, '{0}')", strTemp);

                // Both date bounds are inclusive and are converted by convert(datetime, ...) from
                // the raw text. Either bound may be given without the other.
                strSQL = strSQL + " AND MsgDate >= " + strTemp;
            }

            if (dr["EndDate"] != null && dr["EndDate"].ToString() != "")
            {
                strTemp = AppGlobal.ChkStr(dr["EndDate"].ToString());
                strTemp = string.Format("convert(datetime, '{0}')", strTemp);

                strSQL = strSQL + " AND MsgDate <= " + strTemp;
            }
            
            // A value of -1 adds no condition. Only "0" selects undeleted rows, counting NULL as
            // undeleted. Any other value, including an empty or DBNull cell, adds IsDelete=1.
            if(dr["IsDelete"] != null&&dr["IsDelete"].ToString() !="-1")
            {
                strTemp = AppGlobal.ChkStr(dr["IsDelete"].ToString());
                if (strTemp == "0")
                {
                    strSQL = strSQL + " AND (IsDelete=0 or IsDelete is null)";
                }
                else
                {
                    strSQL = strSQL + " And IsDelete=1";
                }
            }
           


            int iTotal = 0;
            int iPages = 0;
            // No CommID condition is added here, unlike the other lists. The grid pages over
            // View_HSPR_CommActivitiesMessage_Filter_New with MsgDate and MsgCode as the column
            // arguments.
            DataSet dsTemp = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iTotal,
                        strSQL, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                        "MsgDate", 1, "View_HSPR_CommActivitiesMessage_Filter_New", "MsgCode");


            string strResult = JSONHelper.ToEasyUiGrid(dsTemp);
            return strResult;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            // Nothing is caught, so a failure in the delete propagates to the caller instead of
            // producing "false".
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommActivitiesMessage_Delete(dr["MsgCode"].ToString());

            return "true";
        }

        /// <summary>
        /// 屏蔽记录
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Shield(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            // Same pattern as Del: the MsgCode text goes straight to the shield call, and "true"
            // is returned only if the call returns normally.
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommActivitiesMessage_Shield(dr["MsgCode"].ToString());

            return "true";
        }

    }
}
