/*
 * Handles paper type records: single add, update and delete, a batch save of edited grid rows, and
 * an unfiltered paged listing. Operate reads the first row of Data, maps it to a TbCommonPaperType
 * for add and update, and dispatches on OpType to the matching TWBusinRule method. Writes answer
 * "true" or "false", search answers grid JSON, and any other OpType answers an empty string.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using Newtonsoft.Json;
using BusinessRule;
using DBComTables.Common;

namespace Libraries
{
    /// <summary>
    /// 通知公告类型处理
    /// </summary>
    public class PaperTypeManage : PubInfo
    {
        #region 实现基类操作函数
        /// <summary>
        /// Only Rows[0] of Data is read, so an empty table throws before any branch runs.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string rev = "";
            DataSet dsTemp = new DataSet();
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            int recordCount, pageCount;
            string nTypeCode = "";
            if (Data.Columns.Contains("TypeCode"))
            {
                nTypeCode = dr["TypeCode"].ToString();
            }
            TbCommonPaperType mTbCommonPaperType = new TbCommonPaperType();
            if(OpType == "add" || OpType == "update")
            {
                mTbCommonPaperType = (TbCommonPaperType)BaseModel<TbCommonPaperType>.ToModel(dr);
            }
            switch (OpType)
            {
                case "InsUpdate": //插入后更新
                    // changeRows holds a JSON array of edited rows; each is converted to a model
                    // and saved on its own, with a non-empty TypeCode meaning update and an empty
                    // one meaning insert.
                    DataTable paperType = JSONHelper.JsonToDataTable(dr["changeRows"].ToString());
                    foreach (DataRow row in paperType.Rows)
                    {
                        try
                        {
                            TbCommonPaperType mTbCommonPaperType1 = new TbCommonPaperType();
                            mTbCommonPaperType1 = (TbCommonPaperType)BaseModel<TbCommonPaperType>.ToModel(row);
                            if (mTbCommonPaperType1.TypeCode.AsString() != "")
                            {
                                new TWBusinRule(Bp.LoginSQLConnStr).Common_PaperType_Base_Update(ref mTbCommonPaperType1);
                            }
                            else
                            {
                                new TWBusinRule(Bp.LoginSQLConnStr).Common_PaperType_Base_Insert(ref mTbCommonPaperType1);
                            }
                            // rev is overwritten for each row, so an empty changeRows leaves it an
                            // empty string and a full pass leaves "true".
                            rev = "true";
                        }
                        catch
                        {
                            rev = "false";
                            // This break leaves the foreach, not the switch: rows after the
                            // failing one are skipped, rows already saved stay saved, and the
                            // answer is "false".
                            break;
                        }
                    }
                    break;
                #region 添加
                case "add":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_PaperType_Base_Insert(ref mTbCommonPaperType);
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                #endregion
                #region 修改
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_PaperType_Base_Update(ref mTbCommonPaperType);
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                #endregion
                #region 删除
                case "delete":
                    try
                    {
                        // Deletion is keyed on the TypeCode column, which is an empty string when
                        // that column was not sent.
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_PaperType_Base_Delete(nTypeCode);
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                #endregion
                #region 查询
                case "search":
                    string nOrganCode = Bp.LoginOrganCode;
                    if (nOrganCode == "")
                    {
                        nOrganCode = TypeRule.TWSysNodeCode.BlocCode;
                    }
                    string tableName = "Tb_Common_PaperType";
                    // strSql is empty here, so every type row is listed, paged by page and rows,
                    // and ordered and keyed on TypeCode.
                    dsTemp = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "TypeCode", 0, tableName, "TypeCode");
                    rev = JSONHelper.ToEasyUiGrid(dsTemp);
                    break;
                #endregion
            }
            return rev;
        }
        #endregion
    }
}
