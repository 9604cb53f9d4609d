/*
 * Data access for key-area records, written to Tb_Key_Area and read through View_Key_Area. GetList
 * turns request fields into a WHERE fragment, hides soft-deleted rows and passes the filter to the
 * base class's list method; it also stores the filter on bp.LoginExcelSQL. Save maps the request
 * row onto a model and builds an INSERT, or an UPDATE once IsCheckTimeStamp has left
 * ExecResult.result true. The outcome is returned as serialized ExecResult JSON.
 */
using System;
using System.Data.Common;
using System.Web;
using System.Data;
using Common;
using Model;
using Newtonsoft.Json;

namespace Libraries
{
    /// <summary>
    /// 重点区域管理
    /// </summary>
    public class Key_Area : BaseClass
    {
        public Key_Area()
        {
            TableName = "Tb_Key_Area";
            TableView = "View_Key_Area";
            Key = "ID";
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetList(DataRow dr)
        {
            // Each pair gives a request field and the operator that SqlHelper.GetSearchSql applies
            // to it.
            string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
                { "CommID","=" }, 
                { "RoleName","like" }, 
                { "UserName","like" }, 
                { "Tel","like" } 
            });
            wheresql += "  AND ISNULL(IsDelete,0)=0 ";
            bp.LoginExcelSQL = wheresql;
            return GetList(dr, wheresql);
        }
        /// <summary>
        /// 保存类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string Save(DataRow dr)
        {
            ELBELIA.Model.PublicModel.ExecResult ExecResult = new ELBELIA.Model.PublicModel.ExecResult();
            string Sql = string.Empty;
            try
            {
                Tb_Key_Area M_Tb_Key_Area = new Tb_Key_Area();
                Helper.DataRowToModel(M_Tb_Key_Area, dr);
                // An OpType of "Add" inserts a new row with a fresh Guid ID and creation stamps;
                // any other value is treated as an update of the row that the mapped ID names.
                if (dr["OpType"].ToString() == "Add")//增加
                {
                    M_Tb_Key_Area.ID = Guid.NewGuid().ToString();
                   M_Tb_Key_Area.AddUserId = bp.LoginUserCode;
                   M_Tb_Key_Area.AddTime = DateTime.Now;
                    Sql = SqlHelper.GetInsertSql(M_Tb_Key_Area);
                }
                else //更新
                {
                    // IsCheckTimeStamp fills ExecResult. When it reports false, the update stops
                    // and that result is returned as JSON without touching the table.
                    IsCheckTimeStamp<Tb_Key_Area>(M_Tb_Key_Area, ref ExecResult);
                    if (!ExecResult.result)
                        return JsonConvert.SerializeObject(ExecResult);

                    M_Tb_Key_Area.UpdateUserId = bp.LoginUserCode;
                    M_Tb_Key_Area.UpdateTime = DateTime.Now;
                    Sql = SqlHelper.GetUpdateSql(M_Tb_Key_Area);
                }
                // Success means at least one row was affected. Exceptions are caught and reported
                // with a generic message, with the full exception text in data.
                ExecResult.result = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql) > 0;
            }
            catch (Exception ex)
            {
                ExecResult.msg = "程序异常!";
                ExecResult.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(ExecResult);
        }
    }
}
