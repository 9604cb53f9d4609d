/*
 * Serves the incident-reason and reply-time settings screens. Operate takes an operation name and
 * a one-row DataTable of request fields, then passes control to a private handler. Each handler
 * reads those fields, builds a table object or a filter clause, and calls TWBusinRule, TWIncident
 * or BaseGetData with Bp.LoginSQLConnStr. Read handlers return grid or tree JSON built by
 * JSONHelper or AppGlobal. Most write handlers return a "true|message" or "false|exception text"
 * string. Saving a general reason writes its role lists through SaveReasonRole before the reason
 * row, and both use the same ReasonCode.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBComTables.Incident;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 报事原因设置
    /// </summary>
    public class IncidentReasonSet : PubInfo
    {

        /// <summary>
        /// 按功能操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // Unknown OpType values match no case, so the caller gets this empty string back.
            string ret = "";
            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();
            // Reading the first row here means every operation needs at least one row, including
            // GetReasonDetailsBrowerTree, which ignores Data. An empty table throws before the
            // switch, and nothing at this level catches it.
            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();

            // Each case hands the whole table to one handler. The handlers read row 0 again
            // themselves and test Data.Columns.Contains for optional fields, so an absent column
            // becomes an empty string rather than an error.
            switch (OpType)
            {
                //获取报事原因通用设置数据
                case "GetReasonGeneralBrowerData":
                    // Paged grid of reasons, filtered by the optional search fields.
                    ret = GetReasonGeneralBrowerData(Data); break;
                //保存报事原因通用设置的编辑
                case "SaveReasonGeneralBrowerData":
                    ret = SaveReasonGeneralBrowerData(Data); break;
                //删除报事原因通用设置
                case "DeleteReasonGeneralBrowerData":
                    ret = DeleteReasonGeneralBrowerData(Data); break;
                //删除报事原因升降级
                case "DeleteTaskLevelMainBrowerData":
                    ret = DeleteTaskLevelMainBrowerData(Data); break;
                case "GetIncidentReplyBrowerData":
                    ret = GetIncidentReplyBrowerData(Data); break;
                case "SaveIncidentReplyBrowerData":
                    ret = SaveIncidentReplyBrowerData(Data); break;
                case "DeleteIncidentReplyBrowerData":
                    ret = DeleteIncidentReplyBrowerData(Data); break;
                //获取报事原因明细设置的树
                case "GetReasonDetailsBrowerTree":
                    // Needs no input and returns every reason row for the tree.
                    ret = GetReasonDetailsBrowerTree(); break;
                case "GetReasonDetailsBrowerTreeItem":
                    ret = GetReasonDetailsBrowerTreeItem(Data); break;
                case "SaveReasonDetailsBrower":
                    // Unlike the other save operations, this one returns tree JSON rather than a
                    // status string.
                    ret = SaveReasonDetailsBrower(Data); break;

            }
            return ret;
        }

        /// <summary>
        /// 获取报事原因通用设置数据
        /// </summary>
        /// <returns></returns>
        private string GetReasonGeneralBrowerData(DataTable Data)
       {
           // Each optional search field defaults to an empty string when its column is absent, and
           // empty means no filter on that field. The page and rows columns read further down are
           // not optional.
           DataRow dr = Data.Rows[0];
            //原因内容
            string SeaInfoContent = "";
            if (Data.Columns.Contains("SeaInfoContent"))
            {
                SeaInfoContent = dr["SeaInfoContent"].ToString();
            }
            //适用范围
            string SeaScope = "";
            if (Data.Columns.Contains("SeaScope"))
            {
                SeaScope = dr["SeaScope"].ToString();
            }
            //是否急事
            string SeaIsFastDeal = "";
            if (Data.Columns.Contains("SeaIsFastDeal"))
            {
                SeaIsFastDeal = dr["SeaIsFastDeal"].ToString();
            }
            //是否投诉
            string SeaIsComplaint = "";
            if (Data.Columns.Contains("SeaIsComplaint"))
            {
                SeaIsComplaint = dr["SeaIsComplaint"].ToString();
            }

            // The base clause keeps only rows whose ReasonSortCode is four characters long. Each
            // non-empty search field appends one more " and" condition, so the criteria combine
            // with AND.
            string swhere=" and Len(ReasonSortCode)=4";
            //报事内容
            if (!string.IsNullOrEmpty(SeaInfoContent)) { swhere += " and InfoContent like '%" + SeaInfoContent.Replace("'", "''") + "%'"; }
            //是否投诉
            if (!string.IsNullOrEmpty(SeaIsComplaint)) { swhere += " and IsComplaint ='" + SeaIsComplaint.Replace("'", "''") + "' "; }
            //是否急事
            if (!string.IsNullOrEmpty(SeaIsFastDeal)) { swhere += " and IsFastDeal = '" + SeaIsFastDeal.Replace("'", "''") + "' "; }
            //适用范围
            if (!string.IsNullOrEmpty(SeaScope)) { swhere += " and Scope='" + SeaScope.Replace("'", "''") + "'"; }

            int totalrow;
            int totalpage;
            string Viewname = "View_Incident_Reason_Filter";
            // Queries View_Incident_Reason_Filter with the built clause, the requested page number
            // and page size, and the column names Scope and ReasonCode. totalrow and totalpage
            // come back through out parameters, but only the DataSet is passed on. Convert.ToInt32
            // throws if page or rows is missing or not numeric, and nothing here catches it.
            DataSet resultds = BaseGetData.GetList(Bp.LoginSQLConnStr ,out totalrow ,out totalpage, swhere.ToString(),
                               Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "Scope", 1, Viewname, "ReasonCode");

            // Turns the result DataSet into the grid JSON shape used by the EasyUI grid.
            return JSONHelper.ToEasyUiGrid(resultds);           
        }

        /// <summary>
        /// 保存报事原因通用设置的编辑
        /// </summary>
        /// <returns></returns>
        private string SaveReasonGeneralBrowerData(DataTable Data)
        {
            // The result is "true|..." on success or "false|" plus the full exception text. The
            // message switches to the insert wording when no code is supplied.
            string ret = "true|编辑成功";
            try
            {
                DataRow dr = Data.Rows[0];
                //报事原因编码
                string strRC = "";
                if (Data.Columns.Contains("ReasonCode"))
                {
                    strRC = dr["ReasonCode"].ToString();
                }
                //编码为空则新增
                string strST = "edite";
                // An empty or missing ReasonCode marks a new record. The fresh GUID becomes its
                // code and is used for both the role rows and the reason row, which keeps them
                // linked.
                if (string.IsNullOrEmpty(strRC))
                {
                    strST = "insert";
                    strRC = Guid.NewGuid().ToString();
                    ret = "true|新增成功";
                }
                //是否投诉
                string strIC = "";
                if (Data.Columns.Contains("IsComplaint"))
                {
                    strIC = dr["IsComplaint"].ToString();
                }
                //是否急事
                string strIFD = "";
                if (Data.Columns.Contains("IsFastDeal"))
                {
                    strIFD = dr["IsFastDeal"].ToString();
                }
                //作用域
                string strSC = "";
                if (Data.Columns.Contains("Scope"))
                {
                    strSC = dr["Scope"].ToString();
                }
                //备注
                string strM = "";
                if (Data.Columns.Contains("Memo"))
                {
                    strM = dr["Memo"].ToString();
                }
                //原因内容
                string strIC1 = "";
                if (Data.Columns.Contains("InfoContent"))
                {
                    strIC1 = dr["InfoContent"].ToString();
                }
                //顺序码
                string strSort = "";
                if (Data.Columns.Contains("Sort"))
                {
                    strSort = dr["Sort"].ToString();
                }
                //判断处理是否有值，有则删除当前报事原因对应的派单角色,
                //并新加用户填的处理人角色
                //接单角色
                string strAJDRole = "";
                // Each role field holds a comma-separated list of role codes. An empty list leaves
                // that category unwritten by SaveReasonRole.
                if (Data.Columns.Contains("AjiedanRoleCodeList"))
                {
                    strAJDRole = dr["AjiedanRoleCodeList"].ToString();
                }
                //员工接单角色
                string strBJDRole = "";
                if (Data.Columns.Contains("BjiedanRoleCodeList"))
                {
                    strBJDRole = dr["BjiedanRoleCodeList"].ToString();
                }
                //派单角色
                string strAFPRole = "";
                if (Data.Columns.Contains("AfenpaiRoleCodeList"))
                {
                    strAFPRole = dr["AfenpaiRoleCodeList"].ToString();
                }
                //员工派单角色
                string strBFPRole = "";
                if (Data.Columns.Contains("BfenpaiRoleCodeList"))
                {
                    strBFPRole = dr["BfenpaiRoleCodeList"].ToString();
                }
                //处理角色
                string strACLRole = "";
                if (Data.Columns.Contains("AchuliRoleCodeList"))
                {
                    strACLRole = dr["AchuliRoleCodeList"].ToString();
                }
                //员工处理角色
                string strBCLRole = "";
                if (Data.Columns.Contains("BchuliRoleCodeList"))
                {
                    strBCLRole = dr["BchuliRoleCodeList"].ToString();
                }
                //非合同接单范围角色
                string strNPRole = "";
                if (Data.Columns.Contains("NoPayRoleCodeList"))
                {
                    strNPRole = dr["NoPayRoleCodeList"].ToString();
                }
                //合同接单范围角色
                string strYPRole = "";
                if (Data.Columns.Contains("YesPayRoleCodeList"))
                {
                    strYPRole = dr["YesPayRoleCodeList"].ToString();
                }

                //保存报事原因角色
                SaveReasonRole(strAJDRole, strBJDRole, strAFPRole, strBFPRole, strACLRole, strBCLRole, strNPRole, strYPRole, strRC, strST);
                
                //保存报事原因
                DBComTables.Incident.TbIncidentReason tir = new DBComTables.Incident.TbIncidentReason();
                tir.ReasonCode = strRC;
                tir.IsComplaint = strIC;
                tir.IsFastDeal = strIFD;
                tir.Scope = strSC;
                tir.Memo = strM;
                tir.InfoContent = strIC1;
                // Sort arrives as text and is converted by AppGlobal.StrToInt. IsDelete is set to
                // 0 on both new and edited rows.
                tir.Sort = AppGlobal.StrToInt(strSort);
                tir.IsDelete = 0;

                // strST can only be "insert" or "edite", both set above, so exactly one branch
                // runs.
                switch (strST)
                {
                    case "insert":
                        TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);
                        tr.Incident_Reason_Insert(ref tir); break;
                    case "edite":
                        TWBusinRule tr1 = new TWBusinRule(Bp.LoginSQLConnStr);
                        tr1.Incident_Reason_Update(ref tir); break;
                }

            }
            catch (Exception e)
            {
                ret = "false|" + e.ToString();
            }
            return ret;
        }

        /// <summary>
        /// 删除报事原因通用设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DeleteReasonGeneralBrowerData(DataTable Data)
        {

            string ret = "true|删除成功";
            try
            {
                DataRow dr = Data.Rows[0];
                //报事原因编码
                string strRC = "";
                if (Data.Columns.Contains("ReasonCode"))
                {
                    strRC = dr["ReasonCode"].ToString();
                }


                //检查报事任务表是否使用该报事原因的编码
                TbIncidentTask iit = new TbIncidentTask();
                // Looks for any incident task whose BigReasonCode equals this reason code, with
                // single quotes in the code doubled.
                iit.SQLEx = " and BigReasonCode='" + strRC.Replace("'", "''") + "'";
                TWIncident twi = new TWIncident(Bp.LoginSQLConnStr);
                DataTable dt = twi.TaskFilter(ref iit);
                // The delete goes ahead only when no task refers to the reason.
                if (dt.Rows.Count == 0)
                {
                    //可删除
                    TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);
                    tr.Incident_Reason_Delete(strRC);
                }
                else
                {
                    // When tasks still reference the reason, nothing is deleted, yet the prefix
                    // stays "true". Only the message tells the caller that the reason was kept.
                    ret = "true|报事原因已在报事中使用，无法删除!";
                }

            }
            catch (Exception e)
            {
                ret = "false|" + e.ToString();
            }
            return ret;


        }

        /// <summary>
        /// 删除报事原因升降级
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DeleteTaskLevelMainBrowerData(DataTable Data)
        {
            string ret = "true|删除成功";
            try
            {
                DataRow dr = Data.Rows[0];
                //报事原因编码
                string strRC = "";
                if (Data.Columns.Contains("ReasonCode"))
                {
                    strRC = dr["ReasonCode"].ToString();
                }

                // Deletes by reason code directly, with no usage check like the one in
                // DeleteReasonGeneralBrowerData. Any error comes back as "false|" plus the
                // exception text.
                TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);
                tr.Incident_TaskLevelReason_Delete(strRC);

            }
            catch (Exception e)
            {
                ret = "false|" + e.ToString();
            }
            return ret;

        }

        /// <summary>
        /// 保存报事原因角色
        /// </summary>
        /// <param name="strAJDRole"></param>
        /// <param name="strBJDRole"></param>
        /// <param name="strAFPRole"></param>
        /// <param name="strBFPRole"></param>
        /// <param name="strACLRole"></param>
        /// <param name="strBCLRole"></param>
        /// <param name="strNPRole"></param>
        /// <param name="strYPRole"></param>
        /// <param name="strRC"></param>
        /// <param name="type"></param>
        private void SaveReasonRole(string strAJDRole, string strBJDRole, string strAFPRole, string strBFPRole, string strACLRole, string strBCLRole, string strNPRole, string strYPRole, string strRC, string type)
        {
            //如果界面上设置了角色，则先删除该报事原因对应的全部角色设置:
            bool isdeleteall = false;
            // isdeleteall becomes true when at least one of the eight lists has content.
            if (strAJDRole != "" || strBJDRole != "" || strAFPRole != "" || strBFPRole != "" || strACLRole != "" || strBCLRole != "" || strNPRole != "" || strYPRole != "")
            {
                isdeleteall = true;
            }
            //编辑和全部删除
            if (type == "edite" && isdeleteall)
            {
                TWBusinRule tr1 = new TWBusinRule(Bp.LoginSQLConnStr);
                tr1.Incident_ReasonRole_DeleteAll(strRC);
            }

            //接单角色
            if (!string.IsNullOrEmpty(strAJDRole))
            {
                // "A,B" splits into two entries and gives two rows with type code aj. Each row
                // gets its own new GUID DealCode and shares the same ReasonCode.
                string[] vas = strAJDRole.Split(',');
                for (int i = 0; i < vas.Length; i++)
                {
                    DBComTables.Incident.TbIncidentReasonRole dbi = new DBComTables.Incident.TbIncidentReasonRole();
                    dbi.DealCode = Guid.NewGuid().ToString();
                    dbi.ReasonCode = strRC;
                    dbi.TypeCode = "aj";
                    dbi.RoleCode = vas[i];
                    dbi.IsDelete = 0;
                    if (strAJDRole != "") { TWBusinRule ti = new TWBusinRule(Bp.LoginSQLConnStr); ti.Incident_ReasonRole_Insert(ref dbi); }
                }

            }

            //员工接单角色
            if (!string.IsNullOrEmpty(strBJDRole))
            {
                // Same pattern for the staff accept list, written with type code bj.
                string[] vbs = strBJDRole.Split(',');
                for (int i = 0; i < vbs.Length; i++)
                {
                    DBComTables.Incident.TbIncidentReasonRole dbib = new DBComTables.Incident.TbIncidentReasonRole();
                    dbib.DealCode = Guid.NewGuid().ToString();
                    dbib.ReasonCode = strRC;
                    dbib.TypeCode = "bj";
                    dbib.RoleCode = vbs[i];
                    dbib.IsDelete = 0;
                    if (strBJDRole != "") { TWBusinRule tib = new TWBusinRule(Bp.LoginSQLConnStr); tib.Incident_ReasonRole_Insert(ref dbib); }
                }
            }

            //派单角色
            if (!string.IsNullOrEmpty(strAFPRole))
            {
                // Same pattern for the dispatch list, written with type code af.
                string[] vcs = strAFPRole.Split(',');
                for (int i = 0; i < vcs.Length; i++)
                {
                    DBComTables.Incident.TbIncidentReasonRole dbic = new DBComTables.Incident.TbIncidentReasonRole();
                    dbic.DealCode = Guid.NewGuid().ToString();
                    dbic.ReasonCode = strRC;
                    dbic.TypeCode = "af";
                    dbic.RoleCode = vcs[i];
                    dbic.IsDelete = 0;
                    if (strAFPRole != "") { TWBusinRule tic = new TWBusinRule(Bp.LoginSQLConnStr); tic.Incident_ReasonRole_Insert(ref dbic); }
                }
            }

            //员工派单角色
            if (!string.IsNullOrEmpty(strBFPRole))
            {
                // Same pattern for the staff dispatch list, written with type code bf.
                string[] vds = strBFPRole.Split(',');
                for (int i = 0; i < vds.Length; i++)
                {
                    DBComTables.Incident.TbIncidentReasonRole dbid = new DBComTables.Incident.TbIncidentReasonRole();
                    dbid.DealCode = Guid.NewGuid().ToString();
                    dbid.ReasonCode = strRC;
                    dbid.TypeCode = "bf";
                    dbid.RoleCode = vds[i];
                    dbid.IsDelete = 0;
                    if (strBFPRole != "") { TWBusinRule tid = new TWBusinRule(Bp.LoginSQLConnStr); tid.Incident_ReasonRole_Insert(ref dbid); }
                }
            }

            //处理角色
            if (!string.IsNullOrEmpty(strACLRole))
            {
                // Same pattern for the handling list, written with type code ac.
                string[] ves = strACLRole.Split(',');
                for (int i = 0; i < ves.Length; i++)
                {
                    DBComTables.Incident.TbIncidentReasonRole dbie = new DBComTables.Incident.TbIncidentReasonRole();
                    dbie.DealCode = Guid.NewGuid().ToString();
                    dbie.ReasonCode = strRC;
                    dbie.TypeCode = "ac";
                    dbie.RoleCode = ves[i];
                    dbie.IsDelete = 0;
                    if (strACLRole != "") { TWBusinRule tie = new TWBusinRule(Bp.LoginSQLConnStr); tie.Incident_ReasonRole_Insert(ref dbie); }
                }
            }

            //员工处理角色
            if (!string.IsNullOrEmpty(strBCLRole))
            {
                // Same pattern for the staff handling list, written with type code bc.
                string[] vfs = strBCLRole.Split(',');
                for (int i = 0; i < vfs.Length; i++)
                {

                    DBComTables.Incident.TbIncidentReasonRole dbif = new DBComTables.Incident.TbIncidentReasonRole();
                    dbif.DealCode = Guid.NewGuid().ToString();
                    dbif.ReasonCode = strRC;
                    dbif.TypeCode = "bc";
                    dbif.RoleCode = vfs[i];
                    dbif.IsDelete = 0;
                    if (strBCLRole != "") { TWBusinRule tif = new TWBusinRule(Bp.LoginSQLConnStr); tif.Incident_ReasonRole_Insert(ref dbif); }
                }
            }

            //非合同接单范围角色
            if (!string.IsNullOrEmpty(strNPRole))
            {
                // Same pattern for the non-contract scope list, written with type code noht.
                string[] vgs = strNPRole.Split(',');
                for (int i = 0; i < vgs.Length; i++)
                {
                    DBComTables.Incident.TbIncidentReasonRole dbig = new DBComTables.Incident.TbIncidentReasonRole();
                    dbig.DealCode = Guid.NewGuid().ToString();
                    dbig.ReasonCode = strRC;
                    dbig.TypeCode = "noht";
                    dbig.RoleCode = vgs[i];
                    dbig.IsDelete = 0;
                    if (strNPRole != "") { TWBusinRule tig = new TWBusinRule(Bp.LoginSQLConnStr); tig.Incident_ReasonRole_Insert(ref dbig); }
                }
            }

            //合同接单范围角色
            if (!string.IsNullOrEmpty(strYPRole))
            {
                // Same pattern for the contract scope list, written with type code yesht, the last
                // of the eight categories.
                string[] vhs = strYPRole.Split(',');
                for (int i = 0; i < vhs.Length; i++)
                {
                    DBComTables.Incident.TbIncidentReasonRole dbih = new DBComTables.Incident.TbIncidentReasonRole();
                    dbih.DealCode = Guid.NewGuid().ToString();
                    dbih.ReasonCode = strRC;
                    dbih.TypeCode = "yesht";
                    dbih.RoleCode = vhs[i];
                    dbih.IsDelete = 0;
                    if (strYPRole != "") { TWBusinRule tih = new TWBusinRule(Bp.LoginSQLConnStr); tih.Incident_ReasonRole_Insert(ref dbih); }
                }
            }
        }

        /// <summary>
        /// 获取回复时间设置表一览数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetIncidentReplyBrowerData(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // A single space applies no filter, so every reply-time row is paged.
            string swhere = " ";

            int totalrow;
            int totalpage;
             // Page number and size come from the request row. Convert.ToInt32 throws if either is
             // missing or not numeric, and nothing here catches it.
             DataTable dt1 = new TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskReply_CutPage(out totalrow, out totalpage, swhere.ToString(),
                               Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()));

            // Only totalpage is passed along with the page of rows; totalrow is not used.
            return JSONHelper.DataTableToEasyUiJson(totalpage, dt1);
        
        }

        /// <summary>
        /// 保存回复时间设置表一览数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveIncidentReplyBrowerData(DataTable Data)
        {
            // Uses the same insert-or-edit choice as SaveReasonGeneralBrowerData: an empty ReplyID
            // means an insert under a new GUID.
            string ret = "true|编辑成功";
            try
            {
                DataRow dr = Data.Rows[0];
                //回复编号
                string strRI = "";
                if(Data.Columns.Contains("ReplyID")) strRI = dr["ReplyID"].ToString();
                
                string strST="edite";
                if (string.IsNullOrEmpty(strRI))
                {
                    strST="insert";
                    strRI = Guid.NewGuid().ToString();
                    ret = "true|新增成功";
                }
         
                //回复时间
                string strDay = "";
                if (Data.Columns.Contains("ReplyCount"))
                {
                    strDay = dr["ReplyCount"].ToString();
                }
                //回复小时
                string strHour = "";
                if (Data.Columns.Contains("ReplyHours"))
                {
                    strHour = dr["ReplyHours"].ToString();
                }

                DBComTables.Incident.TbIncidentTaskReply itm = new DBComTables.Incident.TbIncidentTaskReply();
                itm.ReplyID = strRI;
                // ReplyCount and ReplyHours arrive as text and are stored as integers through
                // AppGlobal.StrToInt.
                itm.ReplyCount = AppGlobal.StrToInt(strDay);
                itm.ReplyHours =AppGlobal.StrToInt(strHour);

                switch (strST)
                {
                    case "insert":
                        TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);
                        tr.Incident_TaskReply_Insert(ref itm); break;
                    case "edite":
                        TWBusinRule tr1 = new TWBusinRule(Bp.LoginSQLConnStr);
                        tr1.Incident_TaskReply_Update(ref itm); break;
                }

            }
            catch (Exception e)
            {
                ret = "false|" + e.ToString();
            }
            return ret;
        }

        /// <summary>
        /// 删除回复时间设置表一览数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DeleteIncidentReplyBrowerData(DataTable Data)
        {

            string ret = "true|删除成功";
            try
            {
                DataRow dr = Data.Rows[0];
                //回复编码
                string strRI = "";
                if (Data.Columns.Contains("ReplyID"))
                {
                    strRI = dr["ReplyID"].ToString();
                }
                // Deletes by ReplyID without any reference check, and errors come back with the
                // "false|" prefix.
                TWBusinRule tr1 = new TWBusinRule(Bp.LoginSQLConnStr);
                tr1.Incident_TaskReply_Delete(strRI);

            }
            catch (Exception e)
            {
                ret = "false|" + e.ToString();
            }
            return ret;


        }

        /// <summary>
        /// 获取报事原因明细设置的树
        /// </summary>
        /// <returns></returns>
        private string GetReasonDetailsBrowerTree()
        {
            TbIncidentReason tir = new TbIncidentReason();
            // SQLEx holds a bare ORDER BY clause here rather than an " and" condition. All reasons
            // are returned, sorted by Sort and then Scope.
            tir.SQLEx = " Order by Sort ASC,Scope ASC";
            TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);
            DataTable dt = tr.Incident_Reason_Filter(ref tir);
            // Serialized through AppGlobal.FromDataTable with a null second argument.
            string retData = AppGlobal.FromDataTable(dt, null);
            return retData;
        }

        /// <summary>
        /// 报事原因明细设置树的根据选择返回获取具体的记录
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetReasonDetailsBrowerTreeItem(DataTable Data)
        {
            // Stays at this "Result False" JSON when no sort code is given or no reason matches.
            string ret = "{\"Result\":\"False\"}";
            try
            {
                DataRow dr = Data.Rows[0];

                // Indexing a column that is absent from the table throws, which lands in the catch
                // below. DBNull converts to an empty string, so it counts as no selection.
                object selectid = dr["ReasonSortCode"];
                if (selectid != null && !string.IsNullOrEmpty(selectid.ToString()))
                {
                    TbIncidentReason tir = new TbIncidentReason();
                    tir.SQLEx = " and ReasonSortCode='" + selectid.ToString().Replace("'", "''") + "'";
                    TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);
                    DataTable dt = tr.Incident_Reason_Filter(ref tir);
                    if (dt.Rows.Count > 0)
                    {
                        // Every matching row goes out in the JSON, not only the first.
                        ret = JSONHelper.FromDataTableJson(dt);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors return the bare exception text, with neither the JSON shape nor the
                // "false|" prefix used by the other handlers.
                ret = e.ToString();
            }
            return ret;
        }

        /// <summary>
        /// 保存报事原因明细设置数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveReasonDetailsBrower(DataTable Data)
        {
            // This method has no try/catch. Any exception, including one from the database calls,
            // reaches Operate's caller.
            DataRow dr = Data.Rows[0];
            //备注
            string strM = "";
            if (Data.Columns.Contains("Memo"))
            {
                strM = dr["Memo"].ToString();
            }
            //内容
            string strIC = "";
            if (Data.Columns.Contains("InfoContent"))
            {
                strIC = dr["InfoContent"].ToString();
            }
            //排序键-分配号
            string strRSC = "";
            if (Data.Columns.Contains("ReasonSortCode"))
            {
                strRSC = dr["ReasonSortCode"].ToString();
            }
            //是否口头通知施工
            string strIOA = "";
            if (Data.Columns.Contains("IsOralAssign"))
            {
                strIOA = dr["IsOralAssign"].ToString();
            }
            //派单处理时效
            string strDH = "";
            if (Data.Columns.Contains("DealHours"))
            {
                strDH = dr["DealHours"].ToString();
            }
            //公司服务期限
            string strCWP = "";
            if (Data.Columns.Contains("CompanyWarrantyPeriod"))
            {
                strCWP = dr["CompanyWarrantyPeriod"].ToString();
            }
            //报事原因编码 
            string strRC = "";
            if (Data.Columns.Contains("ReasonCode"))
            {
                strRC = dr["ReasonCode"].ToString();
            }
            //行业服务期限 
            string strIWP = "";
            if (Data.Columns.Contains("IndustryWarrantyPeriod"))
            {
                strIWP = dr["IndustryWarrantyPeriod"].ToString();
            }
            //公司维修周期
            string strCRP = "";
            if (Data.Columns.Contains("CompanyRepairPeriod"))
            {
                strCRP = dr["CompanyRepairPeriod"].ToString();
            }
            //行业维修周期 
            string strIRP = "";
            if (Data.Columns.Contains("IndustryRepairPeriod"))
            {
                strIRP = dr["IndustryRepairPeriod"].ToString();
            }
            //报事的等级
            string strLevelCounts = "";
            // The Sort column feeds tir.Sort, which GetReasonDetailsBrowerTree orders by first.
            if (Data.Columns.Contains("Sort"))
            {
                strLevelCounts = dr["Sort"].ToString();
            }

            // OPtype from the request chooses the write. This differs from the general save, which
            // decides by whether ReasonCode is empty.
            string strST = "";
            if (Data.Columns.Contains("OPtype"))
            {
                strST = dr["OPtype"].ToString();
            }


            DBComTables.Incident.TbIncidentReason tir = new DBComTables.Incident.TbIncidentReason();
            tir.Memo = strM;
            tir.InfoContent = strIC;
            tir.ReasonSortCode = strRSC;
            tir.IsOralAssign = strIOA;
            tir.DealHours = AppGlobal.StrToInt(strDH);
            tir.CompanyWarrantyPeriod = AppGlobal.StrToInt(strCWP);
            tir.ReasonCode = strRC;
            tir.IndustryWarrantyPeriod = AppGlobal.StrToInt(strIWP);
            tir.CompanyRepairPeriod = AppGlobal.StrToInt(strCRP);
            tir.IndustryRepairPeriod = AppGlobal.StrToInt(strIRP);
            tir.Sort = AppGlobal.StrToInt(strLevelCounts);

            // Only the exact strings "insert" and "edit" write anything. Any other OPtype,
            // including a missing one, skips the write and still returns the tree.
            switch (strST)
            {
                case "insert":
                    // An insert ignores any submitted ReasonCode and takes a new GUID.
                    tir.ReasonCode = Guid.NewGuid().ToString();
                    TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);
                    tr.Incident_Reason_Insert(ref tir); break;
                case "edit":
                    TWBusinRule tr2 = new TWBusinRule(Bp.LoginSQLConnStr);
                    tr2.Incident_Reason_Update(ref tir); break;
            }
            // Returns the full reason tree, reloaded after the write, so the client can redraw it
            // in one round trip.
            return GetReasonDetailsBrowerTree();

        }

    }
}
