/*
 * Lists and saves emergency practice records in Tb_Emergency_Practice, reading through
 * View_Tb_Emergency_Practice with the BaseClass helpers. GetList filters by community, emergency
 * type name and duty user name, plus two date ranges, one on the begin time and one on the end
 * time, and skips soft-deleted rows. Save inserts when OpType is Add and otherwise updates after a
 * timestamp check, returning ExecResult as JSON.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessRule;
using Common;
using HM.Model.PublicModel;
using HM.Model.Emergency;
using Newtonsoft.Json;
using HM.DBUtility;

namespace Libraries
{
    public class Emergency_Practice : BaseClass
    {
        public Emergency_Practice()
        {
            TableName = "Tb_Emergency_Practice";
            TableView = "View_Tb_Emergency_Practice";
            Key = "ID";
        }

        #region 查询主表内容
        public string GetList(DataRow dr)
        {
            // Each time field has a lower bound (date>=) and an upper bound (date<=) from separate
            // request columns, for example StartBeginTime and EndBeginTime for the begin time.
            string strWhere = SqlHelper.GetSearchSql(dr,
                                                          new string[,]
                                                              {
                                                                  {"CommID", "="},
                                                                  {"EmergencyTypeName", "like"},
                                                                  {"DutyUserName", "like"}  ,
                                                                   {"StartBeginTime", "date>="},
                                                                  {"EndBeginTime", "date<="},
                                                                   {"StartEndTime", "date>="},
                                                                  {"EndEndTime", "date<="}
                                                              });
            // ISNULL keeps rows with no IsDelete value in the list.
            strWhere += "  AND ISNULL(IsDelete,0)=0 ";
            return GetList(dr, strWhere, "", "", 0, "", "");

        }
        #endregion

        #region Save
        public string Save(DataRow dr)
        {
            ExecResult execResult = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_Practice model = new Tb_Emergency_Practice();
                Common.Helper.DataRowToModel(model, dr);
                // Unlike the other saves here, Add does not assign ID, which stays as the model
                // holds it after DataRowToModel.
                if (dr["OpType"].ToString() == "Add")
                {
                    model.AddUserId = bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlHelper.GetInsertSql<Tb_Emergency_Practice>(model);
                }
                else
                {
                    // A failed timestamp check returns early with the result that IsCheckTimeStamp
                    // set, so no update runs.
                    IsCheckTimeStamp(model, ref execResult);
                    if (!execResult.result) return JsonConvert.SerializeObject(execResult);

                    model.UpdateUserId = bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    strSql = SqlHelper.GetUpdateSql<Tb_Emergency_Practice>(model);
                }

                // Shared by both branches. result is true only when a row is affected.
                execResult.result = (new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(strSql) > 0);

            }
            catch (Exception ex)
            {
                // msg gets a fixed message, and data carries the full exception text for the
                // caller.
                execResult.msg = "程序异常!";
                execResult.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(execResult);
        }
        #endregion
    }
}
