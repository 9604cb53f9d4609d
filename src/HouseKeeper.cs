/*
 * Routes housekeeper requests by operation name to private handlers. The handlers either build
 * T-SQL from the first row of the request table and return grid or JSON text, or write and delete
 * housekeeper assignments for regions, buildings and rooms. The query handlers share one pattern:
 * each optional column that is present and non-empty appends an AND clause. A visibility clause
 * derived from LoginCommID and LoginOrganCode follows. Write handlers answer "true|message" or
 * "false|message", and a caught exception becomes a false answer. Data.Rows[0] is read before
 * dispatch, so callers must send at least one row.
 */
using ELBELIA.BLL.HSPR;
using ELBELIA.DBUtility;
using ELBELIA.Model;
using System;
using System.Data;
using System.Linq;
using System.Text;
using ELBELIA.Model.HSPR;
using ELBELIA.BLL.HSPR;
using System.Data.SqlClient;
using System.Transactions;
using BusinessRule;




namespace Libraries
{
    /// <summary>
    /// Holds no fields, so each Operate call depends only on its Data argument and the login values
    /// it reads.
    /// </summary>
    public class HouseKeeper : PubInfo
    {
        /// <summary>
        /// 物业管家管理
        /// </summary>
        /// <param name="OpType">请求操作类型</param>
        /// <param name="Data">从客户端传上来的参数</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {

            string strResult = "";
            EasyUiTree easyUiTree = new EasyUiTree();
            DataSet ds = new DataSet();
            //所有业务参数
            DataRow row = Data.Rows[0];
            StringBuilder strBuilder = new StringBuilder();


            // Operation names match case-sensitively; an unknown name falls to default and the
            // caller receives an empty string, not an error.
            switch (OpType)
            {
                case "Add"://设置管家
                    strResult = Add(Data);
                    break;
                case "Del"://删除管家
                    strResult = Del(Data);
                    break;
                case "AddBuild"://楼栋设置管家
                    strResult = AddBuild(Data);
                    break;
                case "DelBuild"://楼栋删除管家
                    strResult = DelBuild(Data);
                    break;
                case "AddRoom"://房屋关联管家
                    strResult = AddRoom(Data);
                    break;
                case "DelRoom"://房屋解除管家
                    strResult = DelRoom(Data);
                    break;
                case "HouseKeeperList": //物业管家列表
                    strResult = HouseKeeperList(Data);
                    break;
                case "HouseKeeperDetail": //管家评价列表
                    strResult = HouseKeeperDetail(Data);
                    break;
                case "EvaluationInfo": //管家评价信息
                    strResult = EvaluationInfo(Data);
                    break;
                case "KeeperInfo": //物业管家信息
                    strResult = KeeperInfo(Data);
                    break;
                default:
                    break;
            }
            return strResult;
        }
        /// <summary>
        /// 物业管家列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string HouseKeeperList(DataTable Data)
        {
            //所有业务参数
            DataRow row = Data.Rows[0];

            // sqlStr filters single evaluation rows inside the derived table built below. Score
            // conditions go into sqlStr2, which is passed to GetList beside that table rather than
            // inside it, so they test the averaged Score column the table exposes.
            string sqlStr = " AND ISNULL(IsDelete,0)=0";
            string sqlStr2 = " ";

            if (row.Table.Columns.Contains("KeeperCode") && !String.IsNullOrEmpty(row["KeeperCode"].ToString()))
            {
                // SqlSafe only doubles single quotes, so a code such as ab'c is sent as 'ab''c'
                // and stays one literal.
                sqlStr += " And KeeperCode = '" + SqlSafe(row["KeeperCode"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("KeeperName") && !String.IsNullOrEmpty(row["KeeperName"].ToString()))
            {
                // The % on both sides gives a substring match; % or _ typed by the user still act
                // as wildcards because SqlSafe leaves them alone.
                sqlStr += " And KeeperName like '%" + SqlSafe(row["KeeperName"].ToString().Trim()) + "%'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreBg") && !String.IsNullOrEmpty(row["EvaluationScoreBg"].ToString()))
            {
                // The bound is sent as a quoted string, and SQL Server converts it to Score's
                // numeric type before comparing.
                sqlStr2 += " And Score >= '" + SqlSafe(row["EvaluationScoreBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreEnd") && !String.IsNullOrEmpty(row["EvaluationScoreEnd"].ToString()))
            {
                sqlStr2 += " And Score <= '" + SqlSafe(row["EvaluationScoreEnd"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateBg") && !String.IsNullOrEmpty(row["EvaluationDateBg"].ToString()))
            {
                sqlStr += " And EvaluationDate >= '" + SqlSafe(row["EvaluationDateBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateEnd") && !String.IsNullOrEmpty(row["EvaluationDateEnd"].ToString()))
            {
                // The end date is parsed, moved one day on and cut to yyyy-MM-dd, so an end day D
                // becomes midnight of D+1 and evaluations at any time on D pass. Text that
                // DateTime.Parse cannot read throws, and this method has no catch.
                sqlStr += " And EvaluationDate <= '" + DateTime.Parse(row["EvaluationDateEnd"].ToString().Trim()).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }

            // sqlStr3 and sqlSrt4 repeat the community restrictions for the re and rb aliases of
            // the two subqueries that list region and building names, which cannot see the outer
            // sqlStr.
            string sqlStr3 = "", sqlSrt4 = "";
            //查看权限
            if (Bp.LoginCommID != "0")
            {
                // A LoginCommID other than "0" pins all three filters to that one community; it is
                // appended unquoted, so it has to be numeric text.
                sqlStr3 += " AND re.CommId =" + Bp.LoginCommID;
                sqlSrt4 += " AND rb.CommId =" + Bp.LoginCommID;
                sqlStr += " AND CommId =" + Bp.LoginCommID;
            }
            else
            {
                // With LoginCommID "0", an organ code other than BlocCode limits results to that
                // organ's non-deleted communities, while BlocCode adds no clause and all
                // communities are visible.
                if (Bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode)
                {
                    sqlStr3 += " AND re.CommID IN (SELECT CommID FROM dbo.Tb_HSPR_Community WHERE OrganCode='" + Bp.LoginOrganCode + "' AND ISNULL(IsDelete,0)=0)";
                    sqlSrt4 += " AND rb.CommID IN (SELECT CommID FROM dbo.Tb_HSPR_Community WHERE OrganCode='" + Bp.LoginOrganCode + "' AND ISNULL(IsDelete,0)=0)";
                    sqlStr += " AND CommID IN (SELECT CommID FROM dbo.Tb_HSPR_Community WHERE OrganCode='" + Bp.LoginOrganCode + "' AND ISNULL(IsDelete,0)=0)";
                }
            }
            if (row.Table.Columns.Contains("CommID") && !String.IsNullOrEmpty(row["CommID"].ToString()))
            {
                // Spaces are removed and the list is wrapped in commas, so "3, 12" becomes
                // ",3,12,". Community 12 is tested as ",12," and matches, while community 1 is
                // tested as ",1," and does not, so partial numbers never match.
                sqlStr += " And CHARINDEX(','+CONVERT(VARCHAR(10),CommId)+',','," + SqlSafe(row["CommID"].ToString().Replace(" ", "")) + ",')>0";
                sqlStr3 += " And CHARINDEX(','+CONVERT(VARCHAR(10),re.CommId)+',','," + SqlSafe(row["CommID"].ToString().Replace(" ", "")) + ",')>0";
                sqlSrt4 += " And CHARINDEX(','+CONVERT(VARCHAR(10),rb.CommId)+',','," + SqlSafe(row["CommID"].ToString().Replace(" ", "")) + ",')>0";
            }

            // Groups evaluations per KeeperCode, KeeperName and community, averaging Score to two
            // decimals and counting rows. FOR XML PATH('') concatenates the distinct region and
            // building names, and STUFF(...,1,1,'') drops the leading comma. Regions A and B with
            // building 1 give "A,B-1". If either subquery finds nothing it yields NULL, and under
            // SQL Server's default null concatenation the whole RegionBuildName is then NULL.
            string tableName = @"(SELECT CommId,CommName,KeeperName,STUFF((SELECT ',' + re.RegionName FROM View_Tb_HSPR_KeeperEvaluation re INNER JOIN View_Tb_HSPR_KeeperEvaluation li ON re.ID=li.ID where 1=1 AND re.KeeperCode=tk.KeeperCode " + sqlStr3 + " GROUP BY re.RegionName FOR XML PATH('')),1,1,'')+'-'+STUFF((SELECT ',' + rb.BuildName FROM View_Tb_HSPR_KeeperEvaluation rb INNER JOIN View_Tb_HSPR_KeeperEvaluation li ON rb.ID=li.ID where 1=1 AND rb.KeeperCode=tk.KeeperCode " + sqlSrt4 + " GROUP BY rb.BuildName FOR XML PATH('')),1,1,'') RegionBuildName,CONVERT(DECIMAL(10,2),AVG(Score)) Score,COUNT(1) EvaluationCount FROM View_Tb_HSPR_KeeperEvaluation tk where 1=1 " + sqlStr + " GROUP BY KeeperCode,KeeperName,CommId,CommName)_t";

            int numTotal;
            int pageTotal;
            // Page number and page size come from the page and rows columns, which must be present
            // and numeric or Convert throws. Rows are ordered by KeeperName.
            DataSet dsHouseKeeper = BaseGetData.GetList(Bp.LoginSQLConnStr, out numTotal, out pageTotal, sqlStr2, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "KeeperName", 0, tableName, "KeeperName");
            //单表分页查询
            string ActivityResult = JSONHelper.ToEasyUiGrid(dsHouseKeeper);

            return ActivityResult;
        }

        /// <summary>
        /// 物业管家详细信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string HouseKeeperDetail(DataTable Data)
        {
            //所有业务参数
            DataRow row = Data.Rows[0];

            // Lists individual evaluations, so every filter here, the score bounds included, tests
            // single rows rather than averages.
            string sqlStr = " AND ISNULL(IsDelete,0)=0";

            if (row.Table.Columns.Contains("KeeperCode") && !String.IsNullOrEmpty(row["KeeperCode"].ToString()))
            {
                sqlStr += " And KeeperCode = '" + SqlSafe(row["KeeperCode"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("KeeperName") && !String.IsNullOrEmpty(row["KeeperName"].ToString()))
            {
                sqlStr += " And KeeperName like '%" + SqlSafe(row["KeeperName"].ToString().Trim()) + "%'";
            }
            if (row.Table.Columns.Contains("EvaluationCustID") && !String.IsNullOrEmpty(row["EvaluationCustID"].ToString()))
            {
                // EvaluationCustID narrows the list to one evaluator, a filter the keeper list
                // above does not offer.
                sqlStr += " And EvaluationCustID = '" + SqlSafe(row["EvaluationCustID"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreBg") && !String.IsNullOrEmpty(row["EvaluationScoreBg"].ToString()))
            {
                sqlStr += " And Score >= '" + SqlSafe(row["EvaluationScoreBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreEnd") && !String.IsNullOrEmpty(row["EvaluationScoreEnd"].ToString()))
            {
                sqlStr += " And Score <= '" + SqlSafe(row["EvaluationScoreEnd"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateBg") && !String.IsNullOrEmpty(row["EvaluationDateBg"].ToString()))
            {
                sqlStr += " And EvaluationDate >= '" + SqlSafe(row["EvaluationDateBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateEnd") && !String.IsNullOrEmpty(row["EvaluationDateEnd"].ToString()))
            {
                // Same end-of-day widening as in HouseKeeperList: the end day D is sent as
                // midnight of D+1.
                sqlStr += " And EvaluationDate <= '" + DateTime.Parse(row["EvaluationDateEnd"].ToString().Trim()).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            if (row.Table.Columns.Contains("CommID") && !String.IsNullOrEmpty(row["CommID"].ToString()))
            {
                // Uses the same comma-wrapping CHARINDEX match as HouseKeeperList, so "3,12"
                // selects exactly communities 3 and 12.
                sqlStr += " And CHARINDEX(','+CONVERT(VARCHAR(10),CommId)+',','," + SqlSafe(row["CommID"].ToString().Replace(" ", "")) + ",')>0";
            }

            //查看权限
            if (Bp.LoginCommID != "0")
            {
                // Visibility rules match HouseKeeperList but apply to the view directly, with no
                // derived table.
                sqlStr += " AND CommId =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode)
                {
                    sqlStr += " AND CommID IN (SELECT CommID FROM dbo.Tb_HSPR_Community WHERE OrganCode='" + Bp.LoginOrganCode + "' AND ISNULL(IsDelete,0)=0)";
                }
            }

            int numTotal;
            int pageTotal;
            // Newest evaluations come first, and ID breaks ties between rows that share an
            // EvaluationDate.
            DataSet dsHouseKeeper = BaseGetData.GetList(Bp.LoginSQLConnStr, out numTotal, out pageTotal, sqlStr.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "EvaluationDate desc,ID", 0, "View_Tb_HSPR_KeeperEvaluation", "ID");
            //单表分页查询
            string ActivityResult = JSONHelper.ToEasyUiGrid(dsHouseKeeper);

            return ActivityResult;
        }
        /// <summary>
        /// 物业管家评价信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string EvaluationInfo(DataTable Data)
        {

            // Produces one summary row of average Score and evaluation count. ISNULL turns the
            // average of no rows into 0, and COUNT then gives 0, so an empty match still returns a
            // row.
            DataRow row = Data.Rows[0];
            //取得查询字段
            string sqlStr = "SELECT CONVERT(DECIMAL(10,2),ISNULL(AVG(Score),0)) Score,COUNT(1) EvaluationCount FROM View_Tb_HSPR_KeeperEvaluation WHERE 1=1 AND ISNULL(IsDelete,0)=0";

            string KeeperCode = row["EvaluationCustID"].ToString().Trim();
            if (row.Table.Columns.Contains("EvaluationCustID") && !String.IsNullOrEmpty(row["EvaluationCustID"].ToString()))
            {
                // Filtering on the evaluator makes the summary cover the evaluations that customer
                // has given.
                sqlStr += " And EvaluationCustID = '" + SqlSafe(row["EvaluationCustID"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreBg") && !String.IsNullOrEmpty(row["EvaluationScoreBg"].ToString()))
            {
                sqlStr += " And Score >= '" + SqlSafe(row["EvaluationScoreBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreEnd") && !String.IsNullOrEmpty(row["EvaluationScoreEnd"].ToString()))
            {
                sqlStr += " And Score <= '" + SqlSafe(row["EvaluationScoreEnd"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateBg") && !String.IsNullOrEmpty(row["EvaluationDateBg"].ToString()))
            {
                sqlStr += " And EvaluationDate >= '" + SqlSafe(row["EvaluationDateBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateEnd") && !String.IsNullOrEmpty(row["EvaluationDateEnd"].ToString()))
            {
                // The end day D is again sent as midnight of D+1 so the whole last day counts.
                sqlStr += " And EvaluationDate <= '" + DateTime.Parse(row["EvaluationDateEnd"].ToString().Trim()).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            //查看权限
            if (Bp.LoginCommID != "0")
            {
                sqlStr += " AND CommId =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode)
                {
                    sqlStr += " AND CommID IN (SELECT CommID FROM dbo.Tb_HSPR_Community WHERE OrganCode='" + Bp.LoginOrganCode + "' AND ISNULL(IsDelete,0)=0)";
                }
            }

            // Runs against PubConstant.PrivateConnectionString and serializes the first result
            // table.
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlStr).Tables[0];
            string strData = JSONHelper.DataTableToEasyUiJson(dt);
            return strData;
        }
        /// <summary>
        /// 物业管家信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string KeeperInfo(DataTable Data)
        {
            // Returns the same kind of summary as EvaluationInfo, filtered by KeeperCode, with a
            // third column Url that is later filled with the keeper's head image.
            DataRow row = Data.Rows[0];
            //取得查询字段
            string sqlStr = "SELECT CONVERT(DECIMAL(10,2),ISNULL(AVG(Score),0)) Score,COUNT(1) EvaluationCount,'' Url FROM View_Tb_HSPR_KeeperEvaluation WHERE 1=1 AND ISNULL(IsDelete,0)=0";

            // The trimmed KeeperCode is kept for the user lookup below; reading it here requires
            // the KeeperCode column to exist.
            string KeeperCode = row["KeeperCode"].ToString().Trim();
            if (row.Table.Columns.Contains("KeeperCode") && !String.IsNullOrEmpty(row["KeeperCode"].ToString()))
            {
                sqlStr += " And KeeperCode = '" + SqlSafe(row["KeeperCode"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreBg") && !String.IsNullOrEmpty(row["EvaluationScoreBg"].ToString()))
            {
                sqlStr += " And Score >= '" + SqlSafe(row["EvaluationScoreBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationScoreEnd") && !String.IsNullOrEmpty(row["EvaluationScoreEnd"].ToString()))
            {
                sqlStr += " And Score <= '" + SqlSafe(row["EvaluationScoreEnd"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateBg") && !String.IsNullOrEmpty(row["EvaluationDateBg"].ToString()))
            {
                sqlStr += " And EvaluationDate >= '" + SqlSafe(row["EvaluationDateBg"].ToString().Trim()) + "'";
            }
            if (row.Table.Columns.Contains("EvaluationDateEnd") && !String.IsNullOrEmpty(row["EvaluationDateEnd"].ToString()))
            {
                sqlStr += " And EvaluationDate <= '" + DateTime.Parse(row["EvaluationDateEnd"].ToString().Trim()).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            //查看权限
            if (Bp.LoginCommID != "0")
            {
                sqlStr += " AND CommId =" + Bp.LoginCommID;
            }
            else
            {
                if (Bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode)
                {
                    sqlStr += " AND CommID IN (SELECT CommID FROM dbo.Tb_HSPR_Community WHERE OrganCode='" + Bp.LoginOrganCode + "' AND ISNULL(IsDelete,0)=0)";
                }
            }

            // The aggregate query always returns exactly one row, which the assignment to Rows[0]
            // below relies on.
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlStr).Tables[0];

            // UNION ALL with an empty HeadImg row guarantees at least one row, so Rows[0][0] can
            // be read even when no matching user exists. The code takes whichever row comes first.
            sqlStr = "SELECT TOP 1 HeadImg FROM dbo.Tb_Sys_User WHERE UserCode='" + SqlSafe(KeeperCode) + "' AND ISNULL(IsDelete,0)=0 UNION ALL SELECT '' HeadImg";
            string HeadImg = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlStr).Tables[0].Rows[0][0].ToString();

            // Column index 2 is the Url column declared in the summary query, so its position
            // there must not change.
            dt.Rows[0][2] = HeadImg;

            string strData = JSONHelper.DataTableToEasyUiJson(dt);
            return strData;
        }
        /// <summary>
        /// 设置管家(区域)
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Add(DataTable Data)
        {
            // Writes one Tb_HSPR_RegionHousekeeper row for each role code and region pair.
            // RoleCodes "R1,R2" with RegionID "5,7" give four rows. Empty items from doubled or
            // trailing commas are skipped.
            try
            {
                DataRow row = Data.Rows[0];
                // A missing RoleCodes or RegionID column throws, and the catch turns that into
                // "false|设置失败".
                if (row["RoleCodes"] != null && row["RoleCodes"].AsString() != "")
                {
                    string v_RoleCodes = row["RoleCodes"].ToString();
                    Array aryRole = v_RoleCodes.Split(',');
                    foreach (string v_i in aryRole)
                    {
                        if (v_i != "")
                        {
                            //设置该管家関联的区域
                            if (row["RegionID"] != null && row["RegionID"].AsString() != "")
                            {
                                string v_Region = row["RegionID"].ToString();
                                Array aryRegion = v_Region.Split(',');
                                foreach (string v_j in aryRegion)
                                {
                                    if (v_j != "")
                                    {
                                        Tb_HSPR_RegionHousekeeper _Model = new Tb_HSPR_RegionHousekeeper();
                                        _Model.IID = Guid.NewGuid();
                                        // CommID comes from LoginCommID and UserCode from the
                                        // logged-in user, not from the request row.
                                        _Model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                        _Model.RoleCode = v_i;
                                        _Model.UserCode = Bp.LoginUserCode;
                                        _Model.RegionID = AppGlobal.StrToLong(v_j);
                                        // Each row is inserted on its own with no transaction. If
                                        // an insert fails partway, earlier rows stay and the
                                        // answer is false.
                                        Bll_Tb_HSPR_RegionHousekeeper dal = new Bll_Tb_HSPR_RegionHousekeeper();
                                        dal.Add(_Model);
                                    }
                                }
                            }
                        }
                    }
                    // Success is reported even when RegionID was empty and no row was written.
                    return "true|设置管家成功";
                }
                else
                {
                    return "false|没有要设置的管家";
                }
            }
            catch
            {
                return "false|设置失败";
            }
        }

        /// <summary>
        /// 设置管家(楼栋)
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AddBuild(DataTable Data)
        {
            // Writes one Tb_HSPR_BuildHousekeeper row per building number. The whole RoleCodes
            // string is stored as RoleCode and is not split.
            try
            {
                DataRow row = Data.Rows[0];
                if (row["RoleCodes"] != null && row["RoleCodes"].AsString() != "")
                {
                    string v_RoleCodes = row["RoleCodes"].ToString();
                    if (v_RoleCodes != "")
                    {
                        if (row["BuildSNum"] != null && row["BuildSNum"].AsString() != "")
                        {
                            // Trim(',') strips outer commas, so ",3,4," becomes "3" and "4". Inner
                            // empty items are skipped by the check below.
                            string[] aryRole = row["BuildSNum"].ToString().Trim(',').Split(',');
                            foreach (string v_i in aryRole)
                            {
                                if (v_i != "")
                                {
                                    Tb_HSPR_BuildHousekeeper _Model = new Tb_HSPR_BuildHousekeeper();
                                    _Model.IID = Guid.NewGuid();
                                    _Model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                    _Model.RoleCode = v_RoleCodes;
                                    _Model.BuildSNum = AppGlobal.StrToInt(v_i);
                                    // Tel and UserCode are taken from the request; if either
                                    // column is missing the lookup throws and the catch answers
                                    // false.
                                    _Model.Tel = row["Tel"].ToString();
                                    _Model.UserCode = row["UserCode"].ToString();
                                    Bll_Tb_HSPR_BuildHousekeeper dal = new Bll_Tb_HSPR_BuildHousekeeper();
                                    dal.Add(_Model);
                                }
                            }
                        }
                    }
                    // Success is reported even when BuildSNum was empty and nothing was written.
                    return "true|设置管家成功";
                }
                else
                {
                    return "false|没有要设置的管家";
                }
            }
            catch
            {
                return "false|设置失败";
            }
        }

        /// <summary>
        /// 解除管家(区域)
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            // IID is read before the try, so a missing IID column throws out of the method instead
            // of giving a false answer.
            DataRow row = Data.Rows[0];
            string strIID = row["IID"].ToString();
            try
            {
                Bll_Tb_HSPR_RegionHousekeeper _DalUser = new Bll_Tb_HSPR_RegionHousekeeper();

                if (!string.IsNullOrWhiteSpace(strIID))
                {
                    // Each item must be GUID text. An empty item, for example from a trailing
                    // comma, makes new Guid throw; deletes already done stay and the answer is
                    // false.
                    string[] Arry = strIID.Split(',');
                    foreach (string a in Arry)
                    {
                        _DalUser.Delete(new Guid(a));
                    }
                }
                // Blank IID deletes nothing and still reports success.
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }

        /// <summary>
        /// 解除管家（楼栋）
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelBuild(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            string strIID = row["IID"].ToString();
            try
            {
                Bll_Tb_HSPR_BuildHousekeeper _DalUser = new Bll_Tb_HSPR_BuildHousekeeper();
                // A blank IID skips both checks and reports success, like Del.
                if (strIID != "")
                {
                    if (!string.IsNullOrWhiteSpace(strIID))
                    {
                        string[] Arry = strIID.Split(',');
                        foreach (string a in Arry)
                        {
                            // As in Del, the first item that is not GUID text stops the loop,
                            // keeps earlier deletes and yields the false answer.
                            _DalUser.Delete(new Guid(a));
                        }
                    }
                }
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }

        /// <summary>
        /// 设置管家(单户)
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AddRoom(DataTable Data)
        {
            try
            {
                DataRow row = Data.Rows[0];

                if (Data.Columns.Contains("RoomIDs") && !String.IsNullOrEmpty(row["RoomIDs"].ToString()))
                {
                    // Sets UserCode on every room whose RoomID appears in the comma-wrapped list,
                    // using the same CHARINDEX match as the queries, with VARCHAR(50) room ids.
                    string sqlText = "UPDATE TB_HSPR_Room SET UserCode='" + SqlSafe(row["UserCode"].ToString()) + "'" + " " + @" WHERE CHARINDEX(','+CONVERT(VARCHAR(50),RoomID)+',','," + SqlSafe(row["RoomIDs"].ToString().Replace(" ", "")) + ",')>0";

                    // Runs against the login connection string in LoginSQLConnStr.
                    int n = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sqlText);
                    // n is the number of rows updated; 0 means no listed id matched, and the room
                    // housekeeper step is skipped.
                    if (n == 0)
                    {
                        return "false|设置失败!";
                    }

                    // Only when MobileTel is sent: each listed room loses its existing
                    // Tb_HSPR_RoomHousekeeper rows and gets one new row for this user and phone,
                    // so a room ends with a single assignment.
                    if (Data.Columns.Contains("MobileTel"))
                    {
                        string[] RoomIdsArr = row["RoomIDs"].ToString().Split(',');
                        for (int i = 0; i < RoomIdsArr.Length; i++)
                        {
                            if (RoomIdsArr[i] != "")
                            {
                                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql("DELETE Tb_HSPR_RoomHousekeeper WHERE RoomID='" + SqlSafe(RoomIdsArr[i].ToString()) + "'");
                                string sqlText2 = "INSERT INTO [Tb_HSPR_RoomHousekeeper]([RoomHousekeeperID],[RoomID],[UserCode],[Tel])values(newid(),'" + SqlSafe(RoomIdsArr[i].ToString()) + "','" + SqlSafe(row["UserCode"].ToString()) + "','" + SqlSafe(row["MobileTel"].ToString()) + "')";
                                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sqlText2);
                            }
                        }
                    }

                    return "true|设置成功!";
                }
                return "false|设置失败,请先选择房屋!";
            }
            catch (Exception)
            {
                return "false|设置失败!";
            }
        }

        /// <summary>
        /// 解除管家(单户)
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelRoom(DataTable Data)
        {
            try
            {
                DataRow row = Data.Rows[0];

                if (Data.Columns.Contains("RoomIDs") && !String.IsNullOrEmpty(row["RoomIDs"].ToString()))
                {
                    // Clears UserCode to an empty string on the listed rooms.
                    // Tb_HSPR_RoomHousekeeper rows are left as they are.
                    string sqlText = "UPDATE TB_HSPR_Room SET UserCode=''" + " " + @" WHERE CHARINDEX(','+CONVERT(VARCHAR(50),RoomID)+',','," + SqlSafe(row["RoomIDs"].ToString().Replace(" ", "")) + ",')>0";
                    // Runs against PubConstant.PrivateConnectionString, while AddRoom uses the
                    // login connection.
                    int n = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sqlText);
                    // Zero updated rows means none of the listed ids matched a room.
                    if (n == 0)
                    {
                        return "false|删除失败!";
                    }
                    return "true|删除成功!";
                }
                return "false|删除失败,请先选择房屋!";
            }
            catch
            {
                return "false|删除失败!";
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlSafe(string value)
        {
            // Doubles each single quote so the text can sit inside a T-SQL string literal, so a'b
            // becomes a''b. A null input returns null, which string concatenation then treats as
            // empty.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
