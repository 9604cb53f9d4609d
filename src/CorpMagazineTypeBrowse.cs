/*
 * Adds, updates, deletes and searches magazine types for the logged-in company through one Operate
 * method. For "add" and "update" the first row is mapped to TbCorpMagazineType and its CorpID is
 * overwritten from Bp.LoginCorpID before TWBusinRule is called. "delete" uses the TypeCode column,
 * and "search" pages Tb_Corp_MagazineType into grid JSON. Outcomes are "true", "false", or an
 * empty string for an unknown OpType.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using DBComTables.Corp;
using BusinessRule;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 杂志分类
    /// </summary>
    public class CorpMagazineTypeBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string ReturnDate = "";
            DataSet ds = new DataSet();
            DataRow dr_Read = Data.Rows[0];
            StringBuilder strWhere = new StringBuilder();
            int count, recordCount;
            string TypeCode = "";

            // TypeCode is read only when the column exists; otherwise delete receives an empty
            // string.
            if (Data.Columns.Contains("TypeCode"))
            {
                TypeCode = dr_Read["TypeCode"].ToString();
            }

            TbCorpMagazineType TbCorpMagazineType = new TbCorpMagazineType();
            if (OpType == "add" || OpType == "update")
            {
                // Mapping happens only for add and update, so delete and search never depend on
                // the model's columns.
                TbCorpMagazineType = BaseModel<TbCorpMagazineType>.ToModel(dr_Read);
                // Any CorpID posted in the row is replaced by the login's company.
                TbCorpMagazineType.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            }

            switch (OpType)
            {
                case "add":
                    // Cleared so that a TypeCode posted with the row is not passed to the insert.
                    TbCorpMagazineType.TypeCode = null;
                    try
                    {
                        TWBusinRule TwRule = new TWBusinRule();
                        TwRule.Corp_MagazineType_Base_Insert(ref TbCorpMagazineType);
                        ReturnDate = "true";
                    }
                    catch
                    {
                        ReturnDate = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        TWBusinRule TwRule = new TWBusinRule();
                        TwRule.Corp_MagazineType_Base_Update(ref TbCorpMagazineType);
                        ReturnDate = "true";
                    }
                    catch
                    {
                        ReturnDate = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        TWBusinRule TwRule = new TWBusinRule();
                        TwRule.Corp_MagazineType_Base_Delete(TypeCode);
                        ReturnDate = "true";
                    }
                    catch
                    {
                        ReturnDate = "false";
                    }
                    break;
                case "search":
                    strWhere.Append(" And CorpID = " + AppGlobal.StrToInt(Bp.LoginCorpID));
                    // Columns.Contains guards the lookup, so a request without TypeName still
                    // searches, and an empty name adds no condition.
                    if (dr_Read.Table.Columns.Contains("TypeName") && dr_Read["TypeName"].ToString() != "")
                    {
                        strWhere.Append(" And TypeName like '%" + AppGlobal.ChkStr(dr_Read["TypeName"].ToString()) + "%'");
                    }
                    string Table = "Tb_Corp_MagazineType";
                    // Sorted and keyed on TypeCode; this call passes 0 where the other list
                    // handlers pass 1.
                    ds = BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out count, out recordCount, strWhere.ToString(), Convert.ToInt32(dr_Read["page"]), Convert.ToInt32(dr_Read["rows"].ToString()), "TypeCode", 0, Table, "TypeCode");
                    ReturnDate = JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            return ReturnDate;
        }
    }
}
