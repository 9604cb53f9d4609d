/*
 * Manages community surveys through Operate. List pages one community's surveys from
 * view_HSPR_Survey_Filter as EasyUI grid JSON, sorted and keyed on SurveyID. Save routes to Edit
 * or Insert by the row's own OpType, and Del and IsShow pass the SurveyID to the business rule.
 * Edit and Insert map the row straight to TbHSPRSurvey with no login fields stamped.
 */
using DBComTables.HSPR;
using DBUtility;
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 社区调查
    /// </summary>
    public class CommSurvey : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string Rtn_Str = string.Empty;
            switch (OpType)
            {
                // The IsShow key runs Shield, and an unknown OpType returns an empty string.
                case "List": Rtn_Str = List(Data); break;
                case "Save": Rtn_Str = Save(Data); break;
                case "Del": Rtn_Str = Del(Data); break;
                case "IsShow": Rtn_Str = Shield(Data); break;
                default: break;
            }
            return Rtn_Str;
        }
        /// <summary>
        /// 社区调查列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow DR = Data.Rows[0];

            //'检索条件=====================================
            string SQL_Str = " ";

            // CommID is required, and an empty value returns the literal "false" instead of grid
            // JSON. Every clause below adds its own AND after the leading space.
            if (DR["CommID"].ToString() == "")
                return ("false");

            
            SQL_Str += " AND CommID='" + AppGlobal.ChkStr(DR["CommID"].ToString()) + "'";
            //调查主题
            if (DR["SurveyHeading"] != null && DR["SurveyHeading"].ToString() != "") 
                SQL_Str += " AND SurveyHeading like '%" + AppGlobal.ChkStr(DR["SurveyHeading"].ToString()) + "%'";

            //发布开始时间
            string IssueDate = "";
            if (DR["IssueDate"] != null && DR["IssueDate"].ToString() != "")
            {
                IssueDate = AppGlobal.ChkStr(DR["IssueDate"].ToString());
                // The issue date is wrapped in convert(datetime, ...), so the text is converted in
                // the database.
                IssueDate = string.Format("convert(datetime, '{0}')", IssueDate);
                SQL_Str += " AND IssueDate >= " + IssueDate;
            }
            //'显示检索
            if (DR["IsShow"] != null && DR["IsShow"].ToString() != "-1")
            {
                // The IssueDate local is reused here for the IsShow value. "-1" skips the filter
                // and "1" also counts NULL as shown. Any other value, including the empty text of
                // a DBNull cell, selects IsShow=0 only, the reverse of the NULL handling in the
                // audit filters.
                IssueDate = AppGlobal.ChkStr(DR["IsShow"].ToString());
                if (IssueDate == "1")
                {
                    SQL_Str += " AND (IsShow=1 or IsShow is null)";
                }
                else
                {
                    SQL_Str += " And IsShow=0";
                }

            }

            //'查询出所需要的数据

            DataSet DS = BLL.Common.BaseGetData.GetList(Bp.LoginSQLConnStr, out int Rc, out int Tp, SQL_Str.ToString(), System.Convert.ToInt32(DR["page"]), //'用户是以第多少页作为单位的
                System.Convert.ToInt32(DR["rows"].ToString()), "SurveyID", 1, "view_HSPR_Survey_Filter", "SurveyID");


            //'输出结果，现在用Jquery的Easyui的数据表格组件的标准格式，其他的框架可以自己调整
            string S = JSONHelper.ToEasyUiGrid(DS);

            return S;
        }
        /// <summary>
        /// 保存调查
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            string S = string.Empty;
            if (DR["OpType"] != null)
            {
                // Only lower-case "edit" and "insert" match, and other values return an empty
                // string.
                switch (DR["OpType"].ToString())
                {
                    case "edit":
                        S = Edit(Data);
                        break;
                    case "insert":
                        S = Insert(Data);
                        break;
                }
            }
            return S;

        }
        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Edit(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            TbHSPRSurvey c = new TbHSPRSurvey();
            c = BaseModel<TbHSPRSurvey>.ToModel(DR);
            try
            {
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunitySurvey_Update(ref c);
                return ("true");
            }
            catch (Exception )
            {
                // Any failure returns a fixed message and the exception text is dropped, as in
                // Insert.
                return ("false:保存调查内容失败");

            }
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Insert(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            TbHSPRSurvey c = new TbHSPRSurvey();
            c = BaseModel<TbHSPRSurvey>.ToModel(DR);
            try
            {
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunitySurvey_Insert(ref c);
                return ("true");
            }
            catch (Exception )
            {
                return ("false:新增调查内容失败");

            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            // Del and Shield return "true" without a catch, so business-rule exceptions reach the
            // caller of Operate.
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunitySurvey_Delete(DR["SurveyID"].ToString());
            return ("true");


        }
        /// <summary>
        /// 是否屏蔽
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Shield(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            // SurveyID must be numeric here, since Convert.ToInt64 throws on empty or non-numeric
            // text, while Del passes the ID as a string.
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunitySurvey_Shield(System.Convert.ToInt64(DR["SurveyID"].ToString()));
            return ("true");


        }
    }
}
