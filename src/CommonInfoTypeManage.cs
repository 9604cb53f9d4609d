/*
 * Maintains common information type records for the login organisation, choosing the branch from
 * OpType over the first request row. InsUpdate takes a JSON array of edited grid rows and, for
 * each one, updates it when TypeCode is set or inserts it otherwise. Add, update and delete act on
 * a single record, and search pages a filter view ordered by TypeCode. For inserts, updates and
 * search, the organisation is the login organisation, or TWSysNodeCode.BlocCode when that is
 * empty.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using TypeRule;
using DBComTables.Common;
using BusinessRule;

namespace Libraries
{

    public class CommonInfoTypeManage : PubInfo
    {
        #region 重载接口
        public override string Operate(string OpType, DataTable Data)
        {
            string _ret = "";
            DataSet _ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            int PageCount, Counts;
            string TypeCode = ""; string sType = "";
            if (Data.Columns.Contains("TypeCode"))
            {
                TypeCode = dr["TypeCode"].ToString();
            }
            if (Data.Columns.Contains("sType"))
            {
                sType = dr["sType"].ToString();
            }
            TbCommonCommonInfoType model = new TbCommonCommonInfoType();
            if (OpType == "add" || OpType == "update")
            {
                model = BaseModel<TbCommonCommonInfoType>.ToModel(dr);
                // Picks the organisation the same way as the batch and search branches, so records
                // written here show up in search.
                model.OrganCode = Bp.LoginOrganCode == "" ? TWSysNodeCode.BlocCode : Bp.LoginOrganCode;
                model.TypeName = dr["TypeName"].ToString();
                model.Type = dr["Type"].ToString();
            }
            switch (OpType)
            {
                case "InsUpdate":
                    // changeRows holds the edited grid rows as JSON, and each row is mapped to its
                    // own model.
                    DataTable dt = JSONHelper.JsonToDataTable(dr["changeRows"].ToString());
                    // When changeRows has no rows, the result stays an empty string. The first
                    // failing row ends the loop with false, and rows saved before it stay saved.
                    foreach (DataRow item in dt.Rows)
                    {
                        try
                        {
                            TbCommonCommonInfoType _model = new TbCommonCommonInfoType();
                            _model = BaseModel<TbCommonCommonInfoType>.ToModel(item);
                            string _loginOrganCode1 = Bp.LoginOrganCode;
                            if (_loginOrganCode1 == "")
                            {
                                _loginOrganCode1 = TWSysNodeCode.BlocCode;
                            }
                            _model.OrganCode = _loginOrganCode1;
                            // Type comes from the outer request row rather than from each changed
                            // row, so every row in one batch gets the same Type.
                            _model.Type = dr["Type"].ToString();
                            // An empty TypeCode marks a new row: a row with TypeCode 03 is
                            // updated, and a row without one is inserted. The batch insert passes
                            // true as the second argument, while single add passes false.
                            if (_model.TypeCode.AsString() != "")
                            {
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfoType_Base_Update(ref _model);
                            }
                            else
                            {
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfoType_Base_Insert(ref _model, true);
                            }
                            _ret = "true";
                        }
                        catch
                        {
                            _ret = "false";
                            break;
                        }
                    }

                    break;
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfoType_Base_Insert(ref model, false);
                        _ret = "true";
                    }
                    catch
                    {
                        _ret = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfoType_Base_Update(ref model);
                        _ret = "true";
                    }
                    catch
                    {
                        _ret = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        // Deletes by TypeCode and sType, both read at the top and empty when their
                        // columns are absent.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfoType_Base_Delete(TypeCode, sType);
                        _ret = "true";
                    }
                    catch
                    {
                        _ret = "false";
                    }
                    break;
                case "search":
                    string _loginOrganCode = Bp.LoginOrganCode;
                    if (_loginOrganCode == "")
                    {
                        _loginOrganCode = TWSysNodeCode.BlocCode;
                    }
                    strSql.Append(" and OrganCode = '" + _loginOrganCode + "' ");
                    // Both filters are always applied, so a request without a Type column throws
                    // here.
                    strSql.Append(" and Type = '" + AppGlobal.ChkStr(dr["Type"].ToString()) + "' ");
                    string strView = @"view_Common_CommonInfoType_Filter";
                    // Sorts with flag 0, unlike the flag 1 used by the other grids here, and uses
                    // TypeCode as both the sort field and the key.
                    _ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "TypeCode", 0, strView, "TypeCode");
                    _ret = JSONHelper.ToEasyUiGrid(_ds);
                    break;
                default:
                    break;
            }
            return _ret;
        }
        #endregion 重载接口
    }
}
