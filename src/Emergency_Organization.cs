/*
 * Lists and saves emergency organisation entries and builds them into a tree. GetList filters the
 * view by CommID, RoleName, UserName and Tel, skips soft-deleted rows and keeps the filter on bp.
 * Save inserts when OpType is Add; otherwise it checks the timestamp and then updates. GetTreeList
 * loads the non-deleted rows for a CommID, counts the rows whose SetID is not found in the joined
 * ParentID text, and places the EasyUiTree output under one fixed root node. When nothing matches,
 * it returns an empty Data array.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using BusinessRule;
using Common;
using HM.Model.PublicModel;
using HM.Model.Emergency;
using Newtonsoft.Json;
using HM.DBUtility;

namespace Libraries
{
    public class Emergency_Organization : BaseClass
    {
        public Emergency_Organization()
        {
            TableName = "Tb_Emergency_Organization";
            TableView = "View_Tb_Emergency_Organization";
            Key = "ID";
        }

        #region 查询主表内容
        public string GetList(DataRow dr)
        {
            string strWhere = SqlHelper.GetSearchSql(dr,
                                                          new string[,]
                                                              {
                                                                  {"CommID", "="},
                                                                  {"RoleName", "like"},
                                                                  {"UserName", "like"},
                                                                  {"Tel", "like"}
                                                              });
            strWhere += "  AND ISNULL(IsDelete,0)=0 ";
            // Stores the filter on bp as LoginExcelSQL before running the query.
            bp.LoginExcelSQL = strWhere;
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
                Tb_Emergency_Organization model = new Tb_Emergency_Organization();
                Common.Helper.DataRowToModel(model, dr);
                // Any other OpType, including a lowercase add, takes the update path.
                if (dr["OpType"].ToString() == "Add")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlHelper.GetInsertSql<Tb_Emergency_Organization>(model);
                }
                else
                {
                    // IsCheckTimeStamp fills execResult. When it reports false, Save returns that
                    // result without building or running the update.
                    IsCheckTimeStamp(model, ref execResult);
                    if (!execResult.result) return JsonConvert.SerializeObject(execResult);

                    model.UpdateUserId = bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    strSql = SqlHelper.GetUpdateSql<Tb_Emergency_Organization>(model);
                }

                // Both branches run through here. result is true when at least one row is
                // affected.
                execResult.result = (new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(strSql) > 0);
            }
            catch (Exception ex)
            {
                execResult.msg = "程序异常!";
                execResult.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(execResult);
        }
        #endregion
        #region 得到应急组织机构的内容
        public string GetTreeList(DataRow dr)
        {
            string strWhere = SqlHelper.GetSearchSql(dr,
                                                          new string[,]
                                                              {
                                                                  {"CommID", "="}
                                                              });
            strWhere += "  AND ISNULL(IsDelete,0)=0 ";
            // Loads the whole filtered set at once, and the tree is built from it in memory.
            string strSql = @"SELECT  * FROM " + TableView + " WHERE 1=1 " + strWhere;
            DataTable dtCode = new DbHelperSQLP(bp.LoginSQLConnStr).Query(strSql).Tables[0];
            if (dtCode.Rows.Count > 0)
            {
                string ParentIDList = "";
                // Joins the non-empty ParentID values with commas. For example, rows with ParentID
                // A, empty and B give A,B once the trailing comma is removed.
                for (int i = 0; i < dtCode.Rows.Count; i++)
                {
                    if (dtCode.Rows[i]["ParentID"].ToString() != "")
                    {
                        ParentIDList = ParentIDList + dtCode.Rows[i]["ParentID"].ToString() + ",";
                    }
                }
                if (ParentIDList.Length > 0)
                {
                    ParentIDList = ParentIDList.Substring(0, ParentIDList.Length - 1);
                }

                string strGetRootNodeCode = "";
                // Contains is a substring test on the joined text, so a SetID of 1 counts as
                // present when the list holds 12. Rows whose SetID is not found make up ListCode,
                // which supplies RowsCount.
                List<DataRow> ListCode = (from DataRow r in dtCode.AsEnumerable()
                                          where ParentIDList.Contains(r.Field<string>("SetID")) == false
                                          select r).ToList();//列出所有的根节点
                EasyUiTree easyUiTree = new EasyUiTree();
                string strCode = easyUiTree.GetTreeJsonByTable_EmergencyOrganization(dtCode, "SetID", "SetName", "ParentId", "");
                // LevelCount is always 0. RowsCount is the ListCode count, not the number of rows
                // loaded.
                string strCodeJson = "{\"LevelCount\":\"0\",\"RowsCount\":\"" + ListCode.Count.ToString() + "\",\"Data\":";
                // Wraps the EasyUiTree output as the children of a single fixed root entry.
                strCodeJson = strCodeJson + "[{\"value\": \"XxxxxXXxx-XXxxxxx\",\"name\": \"应急组织\",\"children\":" + strCode + "}]";
                strCodeJson += "}";
                return strCodeJson;
            }
            else
            {
                // An empty result keeps the same envelope, with zero counts and an empty Data
                // array.
                return "{\"LevelCount\":\"0\",\"RowsCount\":\"0\",\"Data\":[]}";
            }
        }
        #endregion
    }
}
