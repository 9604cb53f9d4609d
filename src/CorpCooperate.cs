/*
 * Handles add, update, delete and search for cooperation entries belonging to the logged-in
 * corporation. The first request row supplies the IID and CooperateName values and is mapped into
 * a TbCorpCooperate entity whose CorpID is replaced by the login's corporation. Add and update
 * pass that entity to the business rule, and delete passes IID. Search pages Tb_Corp_Cooperate by
 * CorpID with an optional name match. Writes answer "true" or "false"; search answers EasyUI grid
 * JSON.
 */
using System;
using System.Linq;
using System.Text;
using DBComTables.Corp;
using System.Data;
using System.Web.Script.Serialization;

namespace Libraries
{
    public class CorpCooperate : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string Json = string.Empty;
            int intRecordCount, intPageCount;
            EasyUiTree easyTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // An empty request table throws here, before any branch.
            DataRow dr = Data.Rows[0];
            StringBuilder myStringBuilder = new StringBuilder();

            #region 局部变量
            string CooperateName = string.Empty;
            string IID = string.Empty;
            #endregion

            #region 填充实体
            if (Data.Columns.Contains("IID"))
            {
                IID = dr["IID"].ToString();
            }
            if (Data.Columns.Contains("CooperateName"))
            {
                CooperateName = dr["CooperateName"].ToString();
            }

            TbCorpCooperate tbCorpCooperate = new TbCorpCooperate();
            tbCorpCooperate = Libraries.BaseModel<TbCorpCooperate>.ToModel(Data.Rows[0]);
            // Forcing CorpID from the login means inserts, updates and the search scope all use
            // the caller's corporation, never one sent in the row.
            tbCorpCooperate.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            #endregion

            switch (OpType)
            {
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_Cooperate_Insert(ref tbCorpCooperate);
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_Cooperate_Update(ref tbCorpCooperate);
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        // IID is empty when the column is missing; it is converted with
                        // AppGlobal.StrToLong before the delete.
                        new BusinessRule.TWBusinRule().Corp_Cooperate_Delete(AppGlobal.StrToLong(IID));
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "search":

                    // The search scope uses the entity's CorpID, which was already set from the
                    // login above.
                    myStringBuilder.Append(string.Format(" AND CorpID = {0} ",tbCorpCooperate.CorpID));
                    // A blank or whitespace-only name adds no filter; otherwise the trimmed name
                    // is matched as a substring after AppGlobal.ChkStr.
                    if (CooperateName.Trim() != string.Empty)
                        myStringBuilder.Append(" AND CooperateName like '%" + AppGlobal.ChkStr(CooperateName.ToString().Trim()) + "%'");
                    tbCorpCooperate.SQLEx = myStringBuilder.ToString();

                    string tabname = "Tb_Corp_Cooperate";

                    // The "page" and "rows" columns must be present and numeric; results are
                    // sorted and keyed on IID.
                    ds = Libraries.BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out  intRecordCount, out  intPageCount, myStringBuilder.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, tabname, "IID");
                    Json = Libraries.JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            return Json;
        }
    }
}
