/*
 * Searches, adds, updates and deletes company introduction records by OpType. search pages
 * view_Common_CommonInfo_Filter, filtered by organ code, type code and title, and returns EasyUI
 * grid JSON. add, update and delete return only "true" or "false".
 */
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 公司简介类
    /// </summary>
    public class CorpIntroductionBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string S = "";
            DataSet DS = new DataSet();
            DataRow DR = Data.Rows[0];
            System.Text.StringBuilder SQL_Str = new System.Text.StringBuilder();
            int RowCount, TatalPage;
            //'检索条件=====================================

            string InfoID = "";
            string Title = "";
            if ((Data.Columns.Contains("InfoID")))
            {
                InfoID = DR["InfoID"].ToString();
            }

            //'公司简介数据类型实例化

            DBComTables.Corp.TbCorpIntroduction _TbCorpIntroduction = new DBComTables.Corp.TbCorpIntroduction();

            // For add and update, InfoContent is taken from the row's xxgg column over whatever
            // the mapping set, and CorpID comes from Bp.LoginCorpID.
            if (OpType == "add" | OpType == "update")
            {
                _TbCorpIntroduction = BaseModel<DBComTables.Corp.TbCorpIntroduction>.ToModel(DR);
                _TbCorpIntroduction.InfoContent = DR["xxgg"].ToString();
                _TbCorpIntroduction.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            }

            switch (OpType)
            {
                case "search":
                    string OrganCode = Bp.LoginOrganCode;
                    // An empty login organ code falls back to BlocCode, so a search is always
                    // limited to a single organ code.
                    if (OrganCode == "") OrganCode = TypeRule.TWSysNodeCode.BlocCode;
                    SQL_Str.Append(" and OrganCode = '" + OrganCode + "' ");
                    if (DR.Table.Columns.Contains("TypeCode") && DR["TypeCode"].ToString() != "")
                    {
                        SQL_Str.Append(" And TypeCode = '" + AppGlobal.ChkStr(DR["TypeCode"].ToString()) + "' ");
                    }
                    // The title filter is skipped when the column is absent or empty, and
                    // otherwise matches any title containing the text.
                    if ((DR.Table.Columns.Contains("Title")))
                    {
                        if (DR["Title"].ToString() != "")
                        {
                            SQL_Str.Append(" And Title like '%" + AppGlobal.ChkStr(DR["Title"].ToString()) + "%'");
                        }
                    }
                    // OrderByStr holds the view name and is passed in GetList's view position.
                    // Results sort on IssueDate with IID as the key, passing 0 where the community
                    // lists pass 1.
                    string OrderByStr = "view_Common_CommonInfo_Filter";
                    DS = BLL.Common.BaseGetData.GetList(Bp.LoginSQLConnStr, out RowCount, out TatalPage, SQL_Str.ToString(), System.Convert.ToInt32(DR["page"]), System.Convert.ToInt32(DR["rows"].ToString()), "IssueDate", 0, OrderByStr, "IID");
                    S = JSONHelper.ToEasyUiGrid(DS);
                    break;
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_Introduction_Base_Insert(ref _TbCorpIntroduction);
                        S = "true";
                    }
                    catch
                    {
                        S = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_Introduction_Base_Update(ref _TbCorpIntroduction);
                        S = "true";
                    }
                    catch
                    {
                        S = "false";
                    }

                    break;
                case "delete":
                    try
                    {
                        // Deletes by InfoID converted with StrToLong, and any failure returns
                        // "false" without detail.
                        new BusinessRule.TWBusinRule().Corp_Introduction_Base_Delete(AppGlobal.StrToLong(InfoID));
                        S = "true";
                    }
                    catch
                    {
                        S = "false";
                    }


                    break;


            }
            // An OpType other than search, add, update or delete returns an empty string.
            return S;
        }
    }
}
