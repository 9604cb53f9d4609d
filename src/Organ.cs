/*
 * Answers organization and project (community) requests by operation name. Operate reads the first
 * row of the request table and hands the table to one handler, which returns a string, most often
 * JSON. Read handlers build SQL condition text by concatenation, with request values passed
 * through SqlText, and turn the resulting rows into EasyUI tree or grid JSON. Save handlers write
 * the main organ or community record first, then dependent rows keyed by its code or ID. Login
 * values on Bp set the default organ and project scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using HM.Model.HSPR;
using HM.BLL.HSPR;
using HM.Model;
using HM.DBUtility;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// Holds no fields, so every call to Operate works only from its DataTable argument, the
    /// current HTTP request and the Bp login values, and builds its own data-access helpers.
    /// </summary>
    public class Organ : PubInfo
    {
        /// <summary>
        /// The switch compares OpType exactly, so case matters. An operation name with no case
        /// leaves result as the empty string, and that empty string is what the caller receives.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            EasyUiTree easyUiTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Indexing the first row here means an empty Data table throws before any operation is
            // dispatched.
            DataRow Row = Data.Rows[0];

            switch (OpType)
            {
                case "GetOrganTree":
                    result = GetOrganTree(Data);
                    break;
                // The two spellings reach different handlers: GetOrganTreeByOragan returns the
                // whole organ table, while GetOrganTreeByOrgan narrows it for logins whose organ
                // code is not "01".
                case "GetOrganTreeByOragan":
                    result = GetOrganTreeByOragan(Data);
                    break;
                case "GetOrganTreeByOrgan":
                    result = GetOrganTreeByOrgan(Data);
                    break;
                case "GetOrganTree_New":
                    result = GetOrganTree_New(Data);
                    break;
                case "GetOrganTreeGridList":
                    result = GetOrganTreeGridList(Data);
                    break;
                case "GetOrganTreeGridListUser":
                    result = GetOrganTreeGridListUser(Data);
                    break;
                case "GetOrganTreeGridList2":
                    result = GetOrganTreeGridList2(Data);
                    break;
                case "SaveComm":
                    result = SaveComm(Data);
                    break;
                case "SaveCommVat":
                    result = SaveCommVat(Data);
                    break;
                case "SaveOrgan":
                    result = SaveOrgan(Data);
                    break;
                case "DeleteComm":
                    result = DeleteComm(Data);
                    break;
                case "DeleteOrgan":
                    result = DeleteOrgan(Data);
                    break;
                case "GetStreetList":
                    result = GetStreetList(Data);
                    break;
                case "GetCommunityList":
                    result = GetStreetList(Data);
                    break;
                case "GetOrgan":
                    result = GetOrgan(Data);
                    break;
                case "GetComm":
                    result = GetComm(Data);
                    break;
                case "GetCommByBasic":
                    result = GetCommByBasic(Data);
                    break;
                case "NoAuthorityOrganOrCommNode":
                    result = NoAuthorityOrganOrCommNode(Data);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Used wherever a request value is placed inside a quoted SQL literal. It returns an empty
        /// string for null and doubles every single quote, so a'b becomes a''b and stays inside the
        /// quotes. DBNull also comes out empty, because its ToString is empty.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Builds a condition fragment in which every clause begins with "and", then hands it to
        /// GetListJoin on the community BLL. Returns EasyUI grid JSON from the first table of the
        /// result.
        /// </summary>
        private string GetComm(DataTable Data)
        {
            StringBuilder strSql = new StringBuilder();
            DataRow Row = Data.Rows[0];
            string json = "";
            string strOrganCode = string.Empty;
            string strCommName = string.Empty;
            if (Data.Columns.Contains("hiSearchOrganCode"))
            {
                strOrganCode = Row["hiSearchOrganCode"].ToString();
            }

            if (Data.Columns.Contains("searchCommname"))
            {
                strCommName = Row["searchCommname"].ToString();
            }

            // Excludes soft-deleted projects. A NULL IsDelete counts as not deleted.
            strSql.Append(" and isnull(community.IsDelete,0)!=1");

            // Splitting an empty string yields one empty element, but the array is only read when
            // strOrganCode is non-empty.
            string[] arrOrganCode = strOrganCode.Split(',');
            //组织不等于""
            if (!string.IsNullOrEmpty(strOrganCode))
            {
                //01用户不存在
                if (!arrOrganCode.Contains("01"))
                {
                    // Produces one bracketed OR group of exact matches, so child organs are not
                    // included. For example, "0101,0102" appends: and (community.OrganCode =
                    // '0101' or community.OrganCode = '0102' ).
                    for (int i = 0; i < arrOrganCode.Length; i++)
                    {
                        if (i == 0)
                        {
                            strSql.Append(" and (community.OrganCode = '" + SqlText(arrOrganCode[i]) + "'");
                        }
                        else
                        {
                            strSql.Append(" or community.OrganCode = '" + SqlText(arrOrganCode[i]) + "'");
                        }
                    }

                    strSql.Append(" ) ");
                }
                else
                {
                    // When the requested list contains "01", the rest of the list is ignored. A
                    // login organ other than "01" is then held to exactly its own code, and a "01"
                    // login gets no organ filter at all.
                    if (Bp.LoginOrganCode != "01")
                    {
                        strSql.Append(" and community.OrganCode = '" + Bp.LoginOrganCode + "'");
                    }
                }
            }
            else
            {
                // With no organ requested, a login organ other than "01" is matched by prefix.
                // Login "0102" therefore also sees projects under "010203".
                if (Bp.LoginOrganCode != "01")
                {
                    strSql.Append(" and community.OrganCode LIKE '" + Bp.LoginOrganCode + "%'");
                }
            }

            if (!string.IsNullOrEmpty(strCommName))
            {
                // Substring match on the project name, because of the wildcards on both sides.
                strSql.Append(" and community.CommName like '%" + SqlText(strCommName) + "%' ");
            }

            //如果用户只有单项目权限
            if (Data.Columns.Contains("isCommID"))
            {
                // Only the value "1" in isCommID narrows the result to the login project. Even
                // then nothing is added when LoginCommID is "0".
                if (Row["isCommID"].ToString().Equals("1"))
                {
                    if (Bp.LoginCommID != "0")
                    {
                        strSql.Append(" and community.CommID = '" + Bp.LoginCommID + "' ");
                    }
                }
            }

            json = JSONHelper.DataTableToEasyUiJson(new Bll_Tb_HSPR_Community().GetListJoin(strSql.ToString()).Tables[0]);
            return json;
        }

        /// <summary>
        /// Uses the same organ and name rules as GetComm, plus five optional exact-match filters on
        /// the basic-info columns. A filter is skipped when its column is absent or its value is
        /// empty. Returns EasyUI grid JSON.
        /// </summary>
        private string GetCommByBasic(DataTable Data)
        {
            StringBuilder strSql = new StringBuilder();
            DataRow Row = Data.Rows[0];
            string json = "";
            string strOrganCode = string.Empty;
            string strCommName = string.Empty;
            string strDevelopmentSubject = string.Empty;
            string strPropertyForm = string.Empty;
            string strDevelopmentState = string.Empty;
            string strConventionalCharges = string.Empty;
            string strSalesFieldCharges = string.Empty;

            if (Data.Columns.Contains("hiSearchOrganCode"))
            {
                strOrganCode = Row["hiSearchOrganCode"].ToString();
            }

            if (Data.Columns.Contains("searchCommname"))
            {
                strCommName = Row["searchCommname"].ToString();
            }

            if (Data.Columns.Contains("DevelopmentSubject"))
            {
                strDevelopmentSubject = Row["DevelopmentSubject"].ToString();
            }

            if (Data.Columns.Contains("PropertyForm"))
            {
                strPropertyForm = Row["PropertyForm"].ToString();
            }

            if (Data.Columns.Contains("DevelopmentState"))
            {
                strDevelopmentState = Row["DevelopmentState"].ToString();
            }

            if (Data.Columns.Contains("ConventionalCharges"))
            {
                strConventionalCharges = Row["ConventionalCharges"].ToString();
            }

            if (Data.Columns.Contains("SalesFieldCharges"))
            {
                strSalesFieldCharges = Row["SalesFieldCharges"].ToString();
            }

            // basicInfo.IsDelete = 0 sits in the ON clause. A deleted basic-info row therefore
            // yields NULL columns rather than removing the project. Any basic-info filter added
            // below then drops those projects, since NULL never equals a value.
            string str = "SELECT community.*,organ.OrganName,\r\n                            \t   basicInfo.DevelopmentSubject,\r\n                            \t   basicInfo.PropertyForm,\r\n                            \t   basicInfo.DevelopmentState,\r\n                            \t   basicInfo.ConventionalCharges,\r\n                            \t   basicInfo.SalesFieldCharges\r\n                            FROM dbo.Tb_HSPR_Community AS community\r\n                            LEFT JOIN dbo.Tb_Sys_Organ AS organ ON community.OrganCode = organ.OrganCode\r\n                            LEFT JOIN dbo.Tb_HSPR_BasicInfo AS basicInfo ON community.CommID = basicInfo.CommID AND basicInfo.IsDelete = 0";
            strSql.Append(str);
            strSql.Append(" WHERE ISNULL(community.IsDelete,0)!=1");

            string[] arrOrganCode = strOrganCode.Split(',');
            //组织不等于""
            if (!string.IsNullOrEmpty(strOrganCode))
            {
                //01用户不存在
                if (!arrOrganCode.Contains("01"))
                {
                    for (int i = 0; i < arrOrganCode.Length; i++)
                    {
                        if (i == 0)
                        {
                            // Same exact-match OR group as in GetComm, in upper-case SQL.
                            strSql.Append(" AND (community.OrganCode = '" + SqlText(arrOrganCode[i]) + "'");
                        }
                        else
                        {
                            strSql.Append(" OR community.OrganCode = '" + SqlText(arrOrganCode[i]) + "'");
                        }
                    }

                    strSql.Append(" ) ");
                }
                else
                {
                    if (Bp.LoginOrganCode != "01")
                    {
                        strSql.Append(" AND community.OrganCode = '" + Bp.LoginOrganCode + "'");
                    }
                }
            }
            else
            {
                // Unlike GetComm, this branch uses equality rather than a prefix LIKE. Only
                // projects directly under the login organ are returned.
                if (Bp.LoginOrganCode != "01")
                {
                    strSql.Append(" AND community.OrganCode = '" + Bp.LoginOrganCode + "'");
                }
            }


            if (!string.IsNullOrEmpty(strCommName))
            {
                strSql.Append(" AND community.CommName like '%" + SqlText(strCommName) + "%' ");
            }

            if (!string.IsNullOrEmpty(strDevelopmentSubject))
            {
                // Each basic-info filter compares the whole value, with no wildcards.
                strSql.Append(" AND basicInfo.DevelopmentSubject = '" + SqlText(strDevelopmentSubject) + "'");
            }

            if (!string.IsNullOrEmpty(strPropertyForm))
            {
                strSql.Append(" AND basicInfo.PropertyForm = '" + SqlText(strPropertyForm) + "'");
            }

            if (!string.IsNullOrEmpty(strDevelopmentState))
            {
                strSql.Append(" AND basicInfo.DevelopmentState = '" + SqlText(strDevelopmentState) + "'");
            }

            if (!string.IsNullOrEmpty(strConventionalCharges))
            {
                strSql.Append(" AND basicInfo.ConventionalCharges = '" + SqlText(strConventionalCharges) + "'");
            }

            if (!string.IsNullOrEmpty(strSalesFieldCharges))
            {
                strSql.Append(" AND basicInfo.SalesFieldCharges = '" + SqlText(strSalesFieldCharges) + "'");
            }

            // Runs the complete statement on PubConstant.PrivateConnectionString through
            // DbHelperSQLP, not through the login connection.
            json = JSONHelper.DataTableToEasyUiJson(new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql.ToString()).Tables[0]);
            return json;
        }

        /// <summary>
        /// Reads organ rows through Sys_Organ_Base_Filter with an extra condition in SQLEx. For a
        /// "01" login SQLEx stays empty.
        /// </summary>
        private string GetOrganTreeByOrgan(DataTable Data)
        {
            string strSQLEx = string.Empty;

            DataRow Row = Data.Rows[0];

            DBComTables.Sys.TbSysOrgan tb_Sys = new DBComTables.Sys.TbSysOrgan();
            if (Bp.LoginOrganCode != "01")
            {
                //非总公司，不显示根节点
                strSQLEx = " and OrganCode = '01' or OrganCode = '" + Bp.LoginOrganCode + "'";
            }
            tb_Sys.SQLEx = strSQLEx;
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Filter(ref tb_Sys);

            EasyUiTree easyUiTree = new EasyUiTree();
            // The tree is built from OrganCode, OrganName and PrentOrganCode. The tree handlers in
            // this class differ mainly in the comma-separated column list passed last.
            string json = easyUiTree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,PrentOrganCode");

            return json;
        }

        /// <summary>
        /// Builds the entry-node tree for the logged-in user and organ. Its column list is the only
        /// one that also carries ParentOrganName along with IsComp.
        /// </summary>
        private string GetOrganTreeGridList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(Bp.LoginUserCode.ToString(), Bp.LoginOrganCode);
            EasyUiTree easyUiTree = new EasyUiTree();
            string json = easyUiTree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,ParentOrganName,InPopedom,PrentOrganCode,IsComp");
            return json;
        }

        /// <summary>
        /// Same tree as GetOrganTreeGridList, but the user and organ come from the request's
        /// UserCode and OrganCode columns. A missing column is passed on as an empty string.
        /// </summary>
        private string GetOrganTreeGridListUser(DataTable Data)
        {
             string UserCode="";
        string Organ ="";
            DataRow Row = Data.Rows[0];
            if (Data.Columns.Contains("UserCode"))
            {
                  UserCode = Row["UserCode"].ToString();
            }
            if (Data.Columns.Contains("OrganCode"))
            {
                 Organ = Row["OrganCode"].ToString();
            }
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(UserCode,Organ);
            EasyUiTree easyUiTree = new EasyUiTree();
            string json = easyUiTree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,InPopedom,PrentOrganCode");
            return json;
        }

        /// <summary>
        /// Same source rows as GetOrganTreeGridList, with IsComp but without ParentOrganName in the
        /// column list.
        /// </summary>
        private string GetOrganTreeGridList2(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
            EasyUiTree easyUiTree = new EasyUiTree();
            string json = easyUiTree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,InPopedom,PrentOrganCode,IsComp");

            return json;
        }

        /// <summary>
        /// 组织机构删除
        /// </summary>
        private string DeleteOrgan(DataTable Data)
        {
            // Returns the literal "true" on success. Otherwise it returns a refusal message
            // meaning deletion is not allowed.
            string result = "true";
            DataRow Row = Data.Rows[0];
            bool blnUse = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_CheckUse(Row["OrganCode"].ToString());

            // Sys_Organ_CheckUse returning true is what permits the delete. On false, nothing is
            // written.
            if (blnUse)
            {
                new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Delete(Row["OrganCode"].ToString());
            }
            else
            {
                result = "不允许删除";
            }

            return result;
        }

        /// <summary>
        /// 项目删除
        /// </summary>
        private string DeleteComm(DataTable Data)
        {
            // Returns "true" or the not-allowed message, with the same meaning of CheckUse as in
            // DeleteOrgan. CommID is parsed with StrToInt before both the check and the delete.
            string result = "true";
            DataRow Row = Data.Rows[0];
            bool blnUse = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_CheckUse(AppGlobal.StrToInt(Row["CommID"].ToString()));

            if (blnUse)
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_Base_Delete(AppGlobal.StrToInt(Row["CommID"].ToString()));
                //删除租后当年物管费差异设置信息
                Tb_HSPR_CommunityVATSetting model = new Tb_HSPR_CommunityVATSetting();
                Bll_Tb_HSPR_CommunityVATSetting bll = new Bll_Tb_HSPR_CommunityVATSetting();
                // The VAT setting to delete is identified by the VATCode mapped from the request
                // row, not looked up by CommID.
                model = BaseModel<Tb_HSPR_CommunityVATSetting>.ToModel(Row);
                bll.Delete(model.VATCode);
            }
            else
            {
                result = "不允许删除";
            }

            return result;
        }

        /// <summary>
        /// 组织机构保存
        /// </summary>
        private string SaveOrgan(DataTable Data)
        {
            string result = "true";
            DataRow Row = Data.Rows[0];
            // The requested IsComp survives only when Sys_Organ_CheckComp approves the code. For
            // example, IsComp "1" with a false check is stored as 0.
            bool blnCheckComp = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_CheckComp(Row["OrganCode"].ToString());
            int IsComp = AppGlobal.StrToInt(Row["IsComp"].ToString());
            if (!blnCheckComp)
            {
                IsComp = 0;
            }
            DBComTables.Sys.TbSysOrgan tb_Sys = new DBComTables.Sys.TbSysOrgan();
            tb_Sys.OrganCode = Row["OrganCode"].ToString();
            tb_Sys.OrganName = Row["OrganName"].ToString();
            tb_Sys.IsComp = IsComp;
            tb_Sys.Num = AppGlobal.StrToInt(Row["Num"].ToString());

            #region  权限配置
            string strSQl = string.Empty;
            string organCode = Row["OrganCode"].ToString();
            // IsOrganComp and IsArea are stored in Tb_Sys_OrganPartial, separately from the IsComp
            // on the organ record.
            string isComp = Row["IsOrganComp"].ToString();

            string isArea = Row["IsArea"].ToString();
            #endregion


            // ToLower lets "Edit" or "EDIT" also select the update path. Any other value inserts.
            if (Row["OpType"].ToString().ToLower() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Update(ref tb_Sys);

                // Upsert of the organ's core-index row. A count of 0 inserts, otherwise the three
                // rates and CityCompany are overwritten. Rates parsed by StrToDec are written
                // unquoted as numbers.
                string cmd = string.Format("select count(*) as count from Tb_HSPR_CoreIndex where OrganCode='{0}'", SqlText(Row["OrganCode"].ToString()));
                DataSet ds = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(cmd);
                if (Convert.ToInt32(ds.Tables[0].Rows[0]["count"]) == 0)
                {
                    InsertCoreIndexOrgan(Row, Row["OrganCode"].ToString());
                }
                else
                {
                    string sql = string.Format("update Tb_HSPR_CoreIndex set RecoveryRate={0},ChargeRate={1},ArrearsRecoveryRate={2},CityCompany='{3}' where OrganCode='{4}'", AppGlobal.StrToDec(Row["RecoveryRate"].ToString())
                        , AppGlobal.StrToDec(Row["ChargeRate"].ToString()), AppGlobal.StrToDec(Row["ArrearsRecoveryRate"].ToString()), SqlText(Row["CityCompany"].ToString()), SqlText(Row["OrganCode"].ToString()));
                    new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
                }

                #region 权限配置
                //先删除原有数据（需要将原有code为主键）
                string delete = "delete Tb_Sys_OrganPartial where OrganCode ='" + SqlText(Row["OrganCode"].ToString()) + "';";
                //插入
                strSQl = "  Insert into Tb_Sys_OrganPartial(OrganCode,IsOrganComp,IsArea) values('" + SqlText(organCode) + "','" + SqlText(isComp) + "','" + SqlText(isArea) + "')  ";
                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(delete + strSQl);
                #endregion
            }
            else
            {
                string strOrganCode = string.Empty;

                // The insert supplies the new organ code through its out parameter. organCode is
                // switched to it so the core-index and partial rows use the generated code.
                new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Insert(ref tb_Sys, out strOrganCode);
                organCode = strOrganCode;
                InsertCoreIndexOrgan(Row, strOrganCode);


                #region 权限配置
                //插入
                strSQl = " Insert into Tb_Sys_OrganPartial(OrganCode,IsOrganComp,IsArea) values('" + SqlText(organCode) + "','" + SqlText(isComp) + "','" + SqlText(isArea) + "')  ";
                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSQl);
                #endregion
            }

            // Looks the organ up again by tb_Sys.OrganCode. The rows found become the JSON
            // returned to the caller.
            tb_Sys.SQLEx = " AND OrganCode='" + SqlText(tb_Sys.OrganCode.ToString()) + "'";
            DataTable dtTable = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Filter(ref tb_Sys);
            result = JSONHelper.FromDataTable(dtTable);

            #region 盖章印章号段设置
            string strSql = "";
            // Upsert of the seal number row, keyed by the request's OrganCode and filled from
            // txtYz. A new row starts with SerialNumber '1', and an existing row keeps its serial
            // and only gets a new OrganNum.
            strSql = "SELECT Count(1) FROM Tb_Dictionary_SealRegistrationNumber WHERE OrganCode='" + SqlText(Row["OrganCode"].ToString()) + "';";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0]) > 0)
            {
                strSql = string.Format(@"UPDATE Tb_Dictionary_SealRegistrationNumber SET OrganNum = '{0}' WHERE OrganCode='{1}';", SqlText(Row["txtYz"]), SqlText(Row["OrganCode"]));
            }
            else
            {
                strSql = string.Format(@"INSERT INTO [Tb_Dictionary_SealRegistrationNumber] ( [OrganCode] , [OrganNum] , [SerialNumber] ) VALUES ( '{0}' , '{1}' , '1' );", SqlText(Row["OrganCode"]), SqlText(Row["txtYz"]));
            }
            new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql.ToString());
            #endregion

            #region 营业执照号段设置
            // Same upsert pattern for the licence number row, filled from txtZz and reusing the dt
            // variable.
            strSql = "SELECT Count(1) FROM Tb_Dictionary_LicenseNumber WHERE OrganCode='" + SqlText(Row["OrganCode"].ToString()) + "';";
            dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0]) > 0)
            {
                strSql = string.Format(@"UPDATE Tb_Dictionary_LicenseNumber SET OrganNum = '{0}' WHERE OrganCode='{1}';", SqlText(Row["txtZz"]), SqlText(Row["OrganCode"]));
            }
            else
            {
                strSql = string.Format(@"INSERT INTO [Tb_Dictionary_LicenseNumber] ( [OrganCode] , [OrganNum] , [SerialNumber] ) VALUES ( '{0}' , '{1}' , '1' );", SqlText(Row["OrganCode"]), SqlText(Row["txtZz"]));
            }
            new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql.ToString());
            #endregion

            return result;
        }
        /// <summary>
        /// 街道信息查询
        /// </summary>
        private string GetStreetList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            string strSQLEx = " and BoroughID = '" + SqlText(Row["Area"].ToString()) + "'";

            DBComTables.BackSys.TbSystemStreet tb_Sys = new DBComTables.BackSys.TbSystemStreet();
            tb_Sys.SQLEx = strSQLEx;
            DataTable dtTable = new TWBusinRule(3).System_Street_Base_Filter(ref tb_Sys);

            string result = JSONHelper.FromDataTable(dtTable);

            return result;
        }

        /// <summary>
        /// 社区信息查询
        /// </summary>
        private string GetCommunityList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            string strSQLEx = " and StreetID = '" + SqlText(Row["Street"].ToString()) + "'";

            DBComTables.BackSys.TbSystemCommunity tb_Sys = new DBComTables.BackSys.TbSystemCommunity();
            tb_Sys.SQLEx = strSQLEx;
            DataTable dtTable = new TWBusinRule(3).System_Community_Base_Filter(ref tb_Sys);

            string result = JSONHelper.FromDataTable(dtTable);

            return result;
        }

        /// <summary>
        /// 项目信息保存
        /// </summary>
        private string SaveComm(DataTable Data)
        {
            // Returns a "false" message when the quota check fails. Otherwise it returns JSON for
            // the saved project, read back by CommID.
            string result = "false";
            DataRow Row = Data.Rows[0];
            // The same corp and not-deleted condition is used twice: once to read the corp's
            // CommNum limit, once to count its existing projects.
            string SQLEx = "  and IsDelete = 0 and CorpID = " + Bp.LoginCorpID.ToString() + " ";
            int intCommNum = 0;
            int intCommCount = 0;

            DBComTables.Corp.TbSystemCorp tb_Corp = new DBComTables.Corp.TbSystemCorp();

            tb_Corp.SQLEx = SQLEx;
            DataTable dt = new TWBusinRule().System_Corp_Base_Filter(ref tb_Corp);

            if (dt.Rows.Count > 0)
            {
                intCommNum = AppGlobal.StrToInt(dt.Rows[0]["CommNum"].ToString());
            }
            dt.Dispose();

            DBComTables.Sys.TbHSPRCommunity tb_Comm = new DBComTables.Sys.TbHSPRCommunity();
            tb_Comm.SQLEx = SQLEx;
            DataTable dt1 = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_Base_Filter(ref tb_Comm);
            intCommCount = dt1.Rows.Count;
            dt1.Dispose();

            // The check runs before the edit or insert branch, so it also blocks edits once the
            // limit is reached. With CommNum 10 and 10 projects, any save is refused. If no corp
            // row is found the limit stays 0, so every save is refused.
            if (intCommCount >= intCommNum)
            {
                result = "false:项目数量超过限制";
                return result;
            }

            DBComTables.Sys.TbHSPRCommunity tb_Sys = new DBComTables.Sys.TbHSPRCommunity();
            // ToModel fills the model from matching row columns. The lines below then overwrite
            // the spelling, number, location and CRM fields from specific request columns.
            tb_Sys = BaseModel<DBComTables.Sys.TbHSPRCommunity>.ToModel(Row);
            tb_Sys.CommSpell = AppGlobal.getSpells(Row["CommName"].ToString().Trim());
            tb_Sys.Num = AppGlobal.StrToInt(Row["CommNum"].ToString());
            tb_Sys.Borough = Row["Area"].ToString();
            tb_Sys.Province = Row["ProvinceName"].ToString();//省
            tb_Sys.City = Row["CityName"].ToString();//市
            tb_Sys.Borough = Row["AreaName"].ToString();//区
            tb_Sys.CRMCode = Row["CRMCode"].ToString();


            if (Row["OpType"].ToString().ToLower() == "edit")
            {
                // On edit, the project name is also copied into PropertyProject of the live
                // basic-info row. The core-index row is then upserted by CommID, the same way
                // SaveOrgan does it by OrganCode.
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_Base_Update(ref tb_Sys);

                string cmd = string.Format("select count(*) as count from Tb_HSPR_CoreIndex where CommID='{0}'", SqlText(Row["CommID"].ToString()));
                DataSet ds = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(cmd);

                string cmd1 = string.Format("update Tb_HSPR_BasicInfo set PropertyProject='{0}' where CommID={1} and ISNULL(IsDelete,0)=0 ", SqlText(tb_Sys.CommName), tb_Sys.CommID);
                new DbHelperSQLP(Bp.LoginSQLConnStr).Query(cmd1);
                if (Convert.ToInt32(ds.Tables[0].Rows[0]["count"]) == 0)
                {
                    InsertCoreIndexComm(Row, Row["CommID"].ToString());
                }
                else
                {
                    string sql = string.Format("update Tb_HSPR_CoreIndex set RecoveryRate={0},ChargeRate={1},ArrearsRecoveryRate={2} where CommID='{3}'"
                        , AppGlobal.StrToDec(Row["RecoveryRate"].ToString()), AppGlobal.StrToDec(Row["ChargeRate"].ToString()), AppGlobal.StrToDec(Row["ArrearsRecoveryRate"].ToString()), SqlText(Row["CommID"].ToString()));
                    new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
                }
            }
            else
            {
                // A new project belongs to the login corp. The insert returns the new ID both in
                // tb_Sys.CommID and in the out parameter.
                tb_Sys.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID.ToString());
                int intCommID = 0;
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_Base_Insert(ref tb_Sys, out intCommID);
                int CommID = tb_Sys.CommID;
                //生成对应房屋性质
                string strCustTypeSql = string.Format(@"insert into Tb_HSPR_CustType
                            select(select isnull(max(custtypeid), {0}) from Tb_HSPR_CustType where commid = {1}) + ROW_NUMBER() over(order by DictionaryCode) ,
                            {2},DictionaryCode,DictionaryName
                            from Tb_Dictionary_CustomerType where DictionaryCode not in (
                            select CustTypeSign from Tb_HSPR_CustType where commid = {3})", CommID.ToString() + "00000000", CommID, CommID, CommID);
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strCustTypeSql).ToString();

                InsertCoreIndexComm(Row, intCommID.ToString());
            }

            //收费模板
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_ChargesMode_InsUpdate(tb_Sys.CommID, AppGlobal.StrToInt(Row["ChargesMode"].ToString()));
            //停车场模式维护
            if (Row["ParkingName"].ToString() != null && Row["ParkingURL"].ToString() != null)
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_ParkingMode_InsUpdate(tb_Sys.CommID, Row["ParkingName"].ToString(), Row["ParkingURL"].ToString());
            }
            // The project is read back by its ID, and that row set becomes the JSON result.
            tb_Sys.SQLEx = " AND CommID='" + tb_Sys.CommID.ToString() + "'";
            DataTable dtTable = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Community_Base_Filter(ref tb_Sys);
            result = JSONHelper.FromDataTable(dtTable);

            return result;
        }

        /// <summary>
        /// Inserts a project-level core-index row: OrganCode is left as an empty string and the
        /// three rates are written as unquoted decimals. A row without any of the rate columns
        /// throws.
        /// </summary>
        private void InsertCoreIndexComm(DataRow Row, string CommID)
        {
            string sql = string.Format("insert into Tb_HSPR_CoreIndex(OrganCode,CommID,RecoveryRate,ChargeRate,ArrearsRecoveryRate)  values ('','{0}',{1},{2},{3})", SqlText(CommID), AppGlobal.StrToDec(Row["RecoveryRate"].ToString())
                       , AppGlobal.StrToDec(Row["ChargeRate"].ToString()), AppGlobal.StrToDec(Row["ArrearsRecoveryRate"].ToString()));
            new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
        }
        /// <summary>
        /// The organ-level counterpart: CommID is left as an empty string, and CityCompany is
        /// stored alongside the three rates.
        /// </summary>
        private void InsertCoreIndexOrgan(DataRow Row, string Organ)
        {
            string sql = string.Format("insert into Tb_HSPR_CoreIndex(OrganCode,CommID,RecoveryRate,ChargeRate,ArrearsRecoveryRate,CityCompany)  values ('{0}','',{1},{2},{3},'{4}')", SqlText(Organ), AppGlobal.StrToDec(Row["RecoveryRate"].ToString())
                       , AppGlobal.StrToDec(Row["ChargeRate"].ToString()), AppGlobal.StrToDec(Row["ArrearsRecoveryRate"].ToString()), SqlText(Row["CityCompany"].ToString()));
            new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
        }

        /// <summary>
        /// Upserts the project's VAT setting by CommID. Returns "true" on success; any exception is
        /// swallowed and returned as "false".
        /// </summary>
        private string SaveCommVat(DataTable Data)
        {
            try
            {
                DataRow Row = Data.Rows[0];

                Tb_HSPR_CommunityVATSetting model = new Tb_HSPR_CommunityVATSetting();
                Bll_Tb_HSPR_CommunityVATSetting bll = new Bll_Tb_HSPR_CommunityVATSetting();

                model = BaseModel<Tb_HSPR_CommunityVATSetting>.ToModel(Row);

                model.CommID = AppGlobal.StrToInt(Row["CommID"].ToString());

                // The filter is built from an int, so it only ever contains digits.
                List<Tb_HSPR_CommunityVATSetting> list = bll.GetModelList(" CommID = " + model.CommID.ToString());

                if (list.Count > 0)
                {
                    // An existing setting is updated from the request row as mapped, including
                    // whatever VATCode the row carries.
                    bll.Update(model);
                }
                else
                {
                    // A new setting gets a fresh GUID as its VATCode and a VATType parsed from the
                    // request.
                    model.VATCode = Guid.NewGuid().ToString();
                    model.VATType = AppGlobal.StrToInt(Row["VATType"].ToString());

                    bll.Add(model);
                }

                return "true";
            }
            catch (Exception)
            {
                return "false";
            }
        }

        /// <summary>
        /// 查询组织机构树
        /// </summary>
        private string GetOrganTree(DataTable Data)
        {
            // Requests all nodes with empty arguments, so the result does not depend on the login
            // user or organ.
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetAllNodes("", "");
          
            EasyUiTree easyUiTree = new EasyUiTree();
            string json = easyUiTree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,InPopedom,PrentOrganCode");

            return json;
        }

        private string GetOrganTreeByOragan(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            DBComTables.Sys.TbSysOrgan tb_Sys = new DBComTables.Sys.TbSysOrgan();
            // A filter object with no SQLEx set, so no extra condition is applied to the organ
            // rows.
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Filter(ref tb_Sys);

            EasyUiTree easyUiTree = new EasyUiTree();
            string json = easyUiTree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,PrentOrganCode");

            return json;
        }
        private string GetOrganTree_New(DataTable Data)
        {
            // Reads its parameters from the HTTP request rather than from Data. Convert.ToInt32
            // turns a missing index into 0, while a missing BuildSNum, CommID or FloorSum makes
            // ToString on null throw.
            int index = Convert.ToInt32(HttpContext.Current.Request["index"]);

            string organcorp = Bp.LoginOrganCorp;//用户登陆组织

            string BuildSNum = HttpContext.Current.Request["BuildSNum"].ToString();
            string CommID = HttpContext.Current.Request["CommID"].ToString();
            string FloorSum = HttpContext.Current.Request["FloorSum"].ToString();

            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetAllNodes_New("", organcorp, index,BuildSNum,CommID,FloorSum);
            // Counts the rows whose PrentOrganCode is NULL or empty, that is the top-level nodes,
            // and passes that count to the tree builder.
            string fiter2 = string.Format("ISNULL({0},'')='{1}'", "PrentOrganCode", "");
            DataRow[] dr = dt.Select(fiter2);

            EasyUiTree easyUiTree = new EasyUiTree();
            // Index 5 adds RoomID to the columns carried into each node. Every other index uses
            // the shorter list.
            var sss = index == 5? "TrueCode,InPopedom,IsClick,HasComm,OrderCode,BuildSNum,InPopedom,indexselect,FloorSNum,RoomID":
                "TrueCode,InPopedom,IsClick,HasComm,OrderCode,BuildSNum,InPopedom,indexselect,FloorSNum";
            string json = easyUiTree.GetTreeJsonByTable_New(dt, dr.Length, "OrganCode", "OrganName", "PrentOrganCode", "",
                 sss);

            return json;
        }

        private string GetOrgan(DataTable Data)
        {
            // The organ code comes from the request's query or form values. If it is missing,
            // ToString on null throws.
            string strOrganCode = HttpContext.Current.Request["OrganCode"].ToString();

            string result = "";
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(Bp.LoginUserCode.ToString(), Bp.LoginOrganCode);
            // Returns the OrganName of the first entry node whose RoleOrgan equals the requested
            // code. If nothing matches, it returns an empty string.
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["RoleOrgan"].ToString() == strOrganCode)
                {
                    return dr["OrganName"].ToString();
                }
            }
            return result;
        }

        private string NoAuthorityOrganOrCommNode(DataTable dt)
        {
            // Each organ's parent code is its own code minus the last two characters, so "010203"
            // hangs under "0102". Two-character codes get an empty parent. Organ rows are typed
            // '0'.
            string sql = @"SELECT OrganCode id, ISNULL(CASE WHEN LEN(OrganCode) = 2 THEN NULL ELSE SUBSTRING(OrganCode, 1, LEN(OrganCode) - 2) END, '') AS PrentOrganCode, OrganName text, '0' type FROM Tb_Sys_Organ " +
                           " WHERE IsDelete=0 ";

            string strOrganCode = "";
            // Only Comm equal to "1" switches to the combined query. In it, project rows typed '1'
            // hang under their OrganCode, and their IDs are cast to text to share the id column.
            if (dt.Columns.Contains("Comm") && dt.Rows[0]["Comm"].ToString() == "1")
            {
                string strOrganCodeCondition = "";
                if(dt.Columns.Contains("OrganCode")&& !string.IsNullOrWhiteSpace(dt.Rows[0]["OrganCode"].ToString()))
                {
                    // The value is used in LIKE with no wildcard added, so it matches exactly
                    // unless the caller's value contains % or _. Only the organ half of the union
                    // is narrowed; project rows are not filtered by organ.
                    strOrganCodeCondition = " AND OrganCode LIKE '" + SqlText(dt.Rows[0]["OrganCode"].ToString()) + "'";
                    strOrganCode = dt.Rows[0]["OrganCode"].ToString();
                }

                sql = @"SELECT OrganCode id, ISNULL(CASE WHEN LEN(OrganCode) = 2 THEN NULL ELSE SUBSTRING(OrganCode, 1, LEN(OrganCode) - 2) END, '') AS PrentOrganCode, OrganName text, '0' type FROM Tb_Sys_Organ " +
                            " WHERE IsDelete=0 "+ strOrganCodeCondition + " " +
                            " union all " +
                            "SELECT CAST(CommID AS VARCHAR(36)) id, OrganCode PrentOrganCode, CommName text, '1' type FROM Tb_HSPR_Community " +
                            " WHERE IsDelete=0 ";
            }

            // The dt parameter is reused to hold the query result.
            dt = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(sql).Tables[0];
            EasyUiTree easyUiTree = new EasyUiTree();
            // strOrganCode is passed to the tree builder; it stays empty unless Comm is "1" and an
            // OrganCode was given. The type column is carried along so organ and project nodes can
            // be told apart.
            string json = easyUiTree.GetTreeJsonByTable(dt, "id", "text", "PrentOrganCode", strOrganCode, "type");

            return json;
        }
    }
}
