/*
 * Maintains knowledge-base entries. For add and update, Operate maps the row onto a TbSysKnowledge
 * model and overwrites fields from named columns, with UserCode taken from Bp.LoginUserCode.
 * Delete removes by KnowID, and search pages view_Sys_Knowledge_Filter with optional name,
 * type-code prefix and numeric type filters into EasyUI grid JSON. Write branches return "true" or
 * "false" text with exceptions swallowed, and an unknown OpType returns an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing.Imaging;
using KernelDev;  //调用核心服务
using BusinessRule;
using System.Web.Script.Serialization;

namespace Libraries
{
    public class KnowledgeBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            EasyUiTree etTree = new EasyUiTree();
            DataSet objDS = new DataSet();
            // An empty Data table throws here, before any branch runs.
            DataRow DR = Data.Rows[0];

            StringBuilder FilterStr = new StringBuilder();
            int intRows;
            int intPage;

            string strReturn = "";
            string strKnowID = "";
            string strTitle = "";

            if (Data.Columns.Contains("KnowID"))
            {
                strKnowID = DR["KnowID"].ToString();
            }

            //传递数据参数
            DBComTables.Sys.TbSysKnowledge TbSys_Knowledge = new DBComTables.Sys.TbSysKnowledge();
            if (OpType == "add" || OpType == "update")
            {
                // The assignments after ToModel read OrganCode, KnowDate, CommID, KnowName and
                // xxgg without presence checks and outside the try, so a missing column throws out
                // of Operate. CommID goes through StrToInt, and the body text comes from xxgg.
                TbSys_Knowledge = BaseModel<DBComTables.Sys.TbSysKnowledge>.ToModel(DR);
                TbSys_Knowledge.OrganCode = DR["OrganCode"].ToString();
                TbSys_Knowledge.KnowDate = DR["KnowDate"].ToString();
                TbSys_Knowledge.CommID = AppGlobal.StrToInt(DR["CommID"].ToString());
                TbSys_Knowledge.KnowName = DR["KnowName"].ToString();
                TbSys_Knowledge.KnowContent = DR["xxgg"].ToString();
                TbSys_Knowledge.UserCode = Bp.LoginUserCode;
                TbSys_Knowledge.KnowDate = DR["KnowDate"].ToString();
            }
            //进行操作
            switch (OpType)
            {
                case "add":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Sys_Knowledge_Base_Insert(ref TbSys_Knowledge);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Sys_Knowledge_Base_Update(ref TbSys_Knowledge);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }

                    break;
                case "delete":
                    //获取相关的值

                    try
                    {
                        // KnowID is read only when the column exists; otherwise the empty text is
                        // handed to StrToLong.
                        new TWBusinRule(Bp.LoginSQLConnStr).Sys_Knowledge_Base_Delete(AppGlobal.StrToLong(strKnowID));
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;
                case "search":
                    //查询类型格式处理
                    string AreaCode = Bp.LoginOrganCode;
                    if (AreaCode == "")
                    {
                        AreaCode = TypeRule.TWSysNodeCode.BlocCode;
                    }
                    if (DR.Table.Columns.Contains("KnowName") && DR["KnowName"].ToString() != "")
                    {
                        // KnowName matches as a substring, while KnowTypeCode below gets only a
                        // trailing %, so it acts as a prefix match: "01" also finds "0101".
                        FilterStr.Append(" And KnowName like '%" + AppGlobal.ChkStr(DR["KnowName"].ToString()) + "%'");
                    }
                    if (DR.Table.Columns.Contains("KnowTypeCode") && DR["KnowTypeCode"].ToString() != "")
                    {
                        FilterStr.Append(" And KnowTypeCode like '" + AppGlobal.ChkStr(DR["KnowTypeCode"].ToString()) + "%'");
                    }
                    if (DR.Table.Columns.Contains("TypeCode") && DR["TypeCode"].ToString() != "")
                    {
                        // TypeCode is converted to a number rather than quoted, and null TypeCode
                        // values count as 0; "5" appends " And Isnull(TypeCode,0)= 5".
                        FilterStr.Append(" And Isnull(TypeCode,0)= " + AppGlobal.StrToLong(DR["TypeCode"].ToString()));
                    }
                    //进行查询，内部自动判断Json的page和rows是否是null，并自动进行对应赋值
                    string TbName = "view_Sys_Knowledge_Filter";
                    // The order string lists KnowTypeCode ascending and then KnowDate, and KnowID
                    // is passed as the key; page and rows must be columns of the row.
                    objDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out intRows, out intPage, FilterStr.ToString(), Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "KnowTypeCode ASC,KnowDate ", 1, TbName, "KnowID");

                    //返回查询结果集
                    strReturn = JSONHelper.ToEasyUiGrid(objDS);
                    break;
            }
            return strReturn;

        }
    }
}
