/*
 * Lists and stores emergency file records in Tb_Emergency_File through the BaseClass helpers. Both
 * list methods build the same filter from KeyID and Type_Name and exclude soft-deleted rows, then
 * return either the paged list or a DataTable form. Save always inserts a new row with a fresh
 * GUID and the login user, and returns ExecResult serialized as JSON.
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
    public class Emergency_File : BaseClass
    {
        public Emergency_File()
        {
            // Table, view and key configure the inherited list helpers. Here the table and the
            // view have the same name.
            TableName = "Tb_Emergency_File";
            TableView = "Tb_Emergency_File";
            Key = "ID";
        }

        public string GetList(DataRow dr)
        {
            string strWhere = SqlHelper.GetSearchSql(dr,
                                                          new string[,]
                                                              {
                                                                  {"KeyID", "="},
                                                                  {"Type_Name","repeatstring="}
                                                              });
            // ISNULL maps a NULL IsDelete to 0, so rows with no flag are still listed.
            strWhere += "  AND ISNULL(IsDelete,0)=0 ";
            return GetList(dr, strWhere, "", "", 0, "", "");

        }

        /// <summary>
        /// 获取列表（DataTable形式）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListDataTable(DataRow dr)
        {
            string strWhere = SqlHelper.GetSearchSql(dr,
                                                          new string[,]
                                                              {
                                                                  {"KeyID", "="},
                                                                  {"Type_Name","repeatstring="}
                                                              });
            strWhere += "  AND ISNULL(IsDelete,0)=0 ";
            return GetListDataTable(strWhere, "", "");

        }

        public string Save(DataRow dr)
        {
            ExecResult execResult = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_File model = new Tb_Emergency_File();
                Common.Helper.DataRowToModel(model, dr);
                // The ID is assigned after DataRowToModel, so any ID in the request row is
                // replaced, and every call creates a new record.
                model.ID = Guid.NewGuid().ToString();
                model.AddUserId = bp.LoginUserCode;
                model.AddTime = DateTime.Now;
                strSql = SqlHelper.GetInsertSql<Tb_Emergency_File>(model);

                // result is true only when at least one row is affected. The new ID goes back in
                // data so the caller can refer to the record.
                execResult.result = (new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(strSql) > 0);
                execResult.data = model.ID;
            }
            catch (Exception ex)
            {
                // result is not set here. data carries the full exception text.
                execResult.msg = "程序异常!";
                execResult.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(execResult);
        }
    }
}
