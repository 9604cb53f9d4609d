/*
 * Handles survey records from a single request row. It reads SurveyID and SurveyHeading when
 * present, maps the first row onto a TbCorpSurvey model and stamps CorpID from Bp.LoginCorpID,
 * then dispatches on OpType. Add, update and delete call TWBusinRule and report "true" or "false"
 * as text, swallowing any exception. Search builds a filter scoped to that CorpID and returns a
 * paged EasyUI grid JSON string, and any other OpType returns an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing.Imaging;
using System.Web.Script.Serialization;
using KernelDev;  //调用核心服务
using BusinessRule;

namespace Libraries
{
    public class CorpSurvey : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            EasyUiTree etTree = new EasyUiTree();
            DataSet objDS = new DataSet();
            // Data must hold at least one row; an empty table throws here before any branch runs.
            DataRow DR = Data.Rows[0];

            StringBuilder FilterStr = new StringBuilder();

            string strReturn = string.Empty;
            string strSurveyHeading = string.Empty;
            string strSurveyID = string.Empty;
            int intPage = 0;
            int intRows = 0;

            if (Data.Columns.Contains("SurveyID"))
            {
                strSurveyID = DR["SurveyID"].ToString();
            }

            if (Data.Columns.Contains("SurveyHeading"))
            {
                strSurveyHeading = DR["SurveyHeading"].ToString();
            }

            //传递数据参数
            DBComTables.HSPR.TbCorpSurvey pubSurvey = new DBComTables.HSPR.TbCorpSurvey();

            // The model is built for every OpType, search and delete included, and any CorpID
            // carried in the row is replaced on the next line.
            pubSurvey = BaseModel<DBComTables.HSPR.TbCorpSurvey>.ToModel(Data.Rows[0]);
            pubSurvey.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
   
            //进行操作
            switch (OpType)
            {
                case "add":
                    try
                    {
                        new TWBusinRule().Corp_Survey_Insert(ref pubSurvey);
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
                        new TWBusinRule().Corp_Survey_Update(ref pubSurvey);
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
                        // Delete passes the raw SurveyID text, which is an empty string when the
                        // column is absent.
                        new TWBusinRule().Corp_Survey_Delete(strSurveyID);
                        strReturn = "true";
                    }
                    catch {
                        strReturn = "false";
                    }
                    break;

                case "search":
                    // Every search excludes SurveyID 0 and is limited to the stamped CorpID; with
                    // CorpID 12 the filter begins " and SurveyID <> 0 AND CorpID = 12 ".
                    FilterStr.Append(string.Format(" and SurveyID <> 0 AND CorpID = {0} ",pubSurvey.CorpID));

                    // A heading that is empty or only whitespace adds no title filter, so all
                    // surveys of the CorpID are paged.
                    if (strSurveyHeading.Trim() != string.Empty)
                    {
                        FilterStr.Append(" AND SurveyHeading like '%" + AppGlobal.ChkStr(strSurveyHeading.ToString().Trim()) + "%'");
                    }

                    //查询类型格式处理
                    pubSurvey.SQLEx = FilterStr.ToString();

                    string tbName = "Tb_Corp_Survey";   //表格、视图名
                                                        //进行查询，内部自动判断Json的page和rows是否是null，并自动进行对应赋值
                    objDS = BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out intRows, out intPage, FilterStr.ToString(), Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "SurveyID", 1, tbName, "SurveyID");

                    //返回查询结果集
                    strReturn = JSONHelper.ToEasyUiGrid(objDS);
                    break;
            }
            return strReturn;
        }
    }
}
