/*
 * Wraps database calls for compensation and incident handling: a paged query over the compensation
 * view through a generic paging procedure, stored procedures that submit or cancel a compensation
 * record and save a visit reply, a typed column reader, a visit-return step that updates a task
 * and logs a process record, and an HTML option list of eligible users. Every call takes its
 * connection string from Bp.LoginSQLConnStr. The paged query first sets the static DbHelperSQL
 * connection string and then runs the procedure. The stored-procedure calls each replace the
 * shared DAccess field with a fresh instance.
 */
using System;
using System.Linq;
using System.Data;
using KernelDev.DataAccess;
using BusinessRule;
using System.Data.SqlClient;
using DBComTables.Incident;
using DBComTables.Sys;

namespace Libraries
{
    public partial class Reception : PubInfo
    {
        /// <summary>
        /// PaySubmit, PayCancel and ReplayContent each assign a new instance before using it, so
        /// the field only ever holds the one from the latest of those calls.
        /// </summary>
        private KernelDev.DataAccess.DataAccess DAccess;

        #region 分页查询
        /// <summary>
        /// 多表关联查询表
        /// </summary>
        /// <param name="PageSize">页面大小</param>
        /// <param name="PageIndex">页面编号</param>
        /// <param name="StrCondition">筛选条件</param>
        /// <param name="Fields">需要返回的列</param>
        /// <param name="PageCount">返回的总页数</param>
        /// <param name="Counts">返回的总行数</param>
        /// <param name="SortField">排序字段（带上排序方向);e.g:DepID asc</param>
        /// <param name="Sort">排序方向 0：升序，1：倒序</param>
        public DataSet Compensate_CutPage(out int PageCount, out int Counts, string StrCondition
        , int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            // ConnectionString is set through the type name, so it is a static value shared by
            // every DbHelperSQL caller in the process, and it must be set before RunProcedure.
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            // Values are assigned by array index below, so this order must stay fixed; indexes 7
            // and 8 are the output parameters read after the call.
            SqlParameter[] parameters = {
					new SqlParameter("@FldName", SqlDbType.VarChar,255),
					new SqlParameter("@PageSize", SqlDbType.Int),
					new SqlParameter("@PageIndex", SqlDbType.Int),
                    new SqlParameter("@FldSort", SqlDbType.VarChar,1000),
					new SqlParameter("@Sort", SqlDbType.Int),
					new SqlParameter("@StrCondition", SqlDbType.VarChar,8000),
                    new SqlParameter("@Id", SqlDbType.VarChar,50),
					new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null),
                    new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null)
                    };

            // The real column list travels inside the SELECT text at index 5, while this slot gets
            // "*".
            parameters[0].Value = "*";
            parameters[1].Value = @PageSize;
            parameters[2].Value = @PageIndex;
            parameters[3].Value = @SortField;
            parameters[4].Value = @Sort;
            // "WHERE 1=1" lets StrCondition start with " and ..."; e.g. Fields "A,B" with
            // StrCondition " and X='1'" gives "SELECT A,B FROM View_Incident_Compensate_Filter
            // WHERE 1=1  and X='1'", which must fit the 8000-character parameter.
            parameters[5].Value = @"SELECT " + Fields + @" FROM View_Incident_Compensate_Filter WHERE 1=1 " + StrCondition;
            // The value is the key column name for the paging procedure, not a record id.
            parameters[6].Value = "CompensateCode";
            DataSet ds;
            ds = BusinessRule.DbHelperSQL.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            // Output values exist only after the procedure ran; Convert.ToInt32 turns null into 0
            // but throws on DBNull.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            return ds;
        }
        #endregion

        /// <summary>
        /// 提交到支付中心支付
        /// </summary>
        /// <param name="CompensateCode">赔付单号</param>
        public void PaySubmit(string CompensateCode)
        {
            DAccess = new KernelDev.DataAccess.DataAccess(Bp.LoginSQLConnStr);
            KernelDev.DataAccess.DbParamters Dpar = new KernelDev.DataAccess.DbParamters();
            Dpar.CommandText = "Proc_Incident_CompensateSubmit";
            Dpar.CommandType = System.Data.CommandType.StoredProcedure;
            Dpar.ProcParamters = "@CompensateCode";
            // The name has no '@' here; 36 is the length of a Guid string such as those created
            // with Guid.NewGuid elsewhere in this class.
            Dpar.Add("CompensateCode", CompensateCode, 36);
            DAccess.Excute(Dpar);
        }

        /// <summary>
        /// 撤销提交到支付中心支付
        /// </summary>
        /// <param name="CompensateCode">赔付单号</param>
        public void PayCancel(string CompensateCode)
        {
            // Same steps as PaySubmit, differing only in the procedure name.
            DAccess = new KernelDev.DataAccess.DataAccess(Bp.LoginSQLConnStr);
            KernelDev.DataAccess.DbParamters Dpar = new KernelDev.DataAccess.DbParamters();
            Dpar.CommandText = "Proc_Incident_CompensateCancel";
            Dpar.CommandType = System.Data.CommandType.StoredProcedure;
            Dpar.ProcParamters = "@CompensateCode";
            Dpar.Add("CompensateCode", CompensateCode, 36);
            DAccess.Excute(Dpar);
        }

        /// <summary>
        /// 回访信息
        /// </summary>
        /// <param name="ProcessCode">回访主键</param>
        /// <param name="ReplayContent">回访信息</param>
        public void ReplayContent(string ProcessCode, string ReplayContent)
        {
            DAccess = new KernelDev.DataAccess.DataAccess(Bp.LoginSQLConnStr);
            KernelDev.DataAccess.DbParamters Dpar = new KernelDev.DataAccess.DbParamters();
            Dpar.CommandText = "Proc_Incident_ReplayContent";
            Dpar.CommandType = System.Data.CommandType.StoredProcedure;
            // The names listed here are in the same order as the Add calls that follow.
            Dpar.ProcParamters = "@ProcessCode,@ReplayContent";
            Dpar.Add("ProcessCode", ProcessCode, 36);
            Dpar.Add("ReplayContent", ReplayContent, 3999);
            DAccess.Excute(Dpar);
        }


        /// <summary>
        /// 通用取数据库值的方法，将结果转换为指定类型，若不存在该列则返回默认值
        /// </summary>
        /// <param name="dRow">包含数据的数据行DataRow</param>
        /// <param name="key">key值</param>
        public T getFormData<T>(DataRow dRow, string key)
        {
            // A missing column yields default(T), e.g. null for string or 0 for int; a present
            // DBNull becomes "" for string but throws for value types such as int.
            if (dRow.Table.Columns.Contains(key))
            {
                return (T)Convert.ChangeType(dRow[key], typeof(T));
            }
            else
            {
                return default(T);
            }
        }

        public string getFormData(DataRow dRow, string key)
        {
            return this.getFormData<string>(dRow, key);
        }


        /// <summary>
        /// 回访退回
        /// </summary>
        /// <param name="Data"></param>
        private void ReturnVisitReturnLast(DataTable Data)
        {
            // Only the first row is read, so an empty table throws; ExitContent and
            // ExitVisiteExitType use the indexer and throw if those columns are absent, unlike
            // TaskCode.
            DataRow Parameter = Data.Rows[0];
            TbIncidentTaskProcess TaskProcess = new TbIncidentTaskProcess();
            TbIncidentTask Task = new TbIncidentTask();
            string taskcode = getFormData(Parameter, "TaskCode");
            TbIncidentTask TaskFilter = new TbIncidentTask();
            // Quotes are doubled before the value is embedded in the SQL fragment; a null code
            // becomes ''.
            TaskFilter.SQLEx = " and TaskCode='" + (taskcode ?? "").Replace("'", "''") + "'";
            DataTable dTask = new TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref TaskFilter);
            Task.TaskCode = taskcode;
            string BussType = "";
            string sinfotype = "";
            // If no task matches, BussType and sinfotype stay empty and TaskState stays unset, yet
            // the update and the insert below still run.
            if (dTask.Rows.Count > 0)
            {
                BussType = ProcessState.回访人退回分派人;
                Task.TaskState = IncidentState.已完成未完结.ToString();
                sinfotype = sinfotype + "【" + Bp.LoginUserName + "】退回任务到【" + dTask.Rows[0]["AssignUserName"].ToString() + "】";
            }
          
            Task.AssignExitReason = sinfotype;
            new TWIncident(Bp.LoginSQLConnStr).TaskUpdateBack(ref Task);

            TaskProcess.TaskCode = taskcode;
            TaskProcess.InfoType = sinfotype;
            // Each process record gets a new Guid string, 36 characters long.
            TaskProcess.ProcessCode = System.Guid.NewGuid().ToString();
            TaskProcess.BussType = BussType;
            TaskProcess.ProcessContent = sinfotype.ToString() + "【回退说明】：" + Parameter["ExitContent"].ToString();
            // The date is stored as text in the current culture's format, and VisitDate copies the
            // same string.
            TaskProcess.ProcessDate = System.DateTime.Now.ToString();
            TaskProcess.VisitDate = TaskProcess.ProcessDate;
            TaskProcess.VisitedUser = Bp.LoginUserName;
            TaskProcess.ProcessUser = Bp.LoginUserName;
            TaskProcess.VisiteExitType = Parameter["ExitVisiteExitType"].ToString();
            TaskProcess.VisiteMemo = "回访退回";

            new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref TaskProcess);
        }

        private string getChuliPerson(string TBigReasonCode,string PayStateName,string sCommID)
        {
            string retOptions = "";
            string sWs = "";

            // Any other pay state name, including null, falls to TypeCode 'ac'.
            if (PayStateName == "已交付")
            {
              sWs="   TypeCode='bc'";
            }
            else{
                sWs="  TypeCode='ac'";
            }
             // The quoted community literal is reused in both SQL fragments below.
             string sCommIDSql = "'" + (sCommID ?? "").Replace("'", "''") + "'";
             TbSysUser Vuser = new TbSysUser();
                // Selects users whose role data covers this community and whose role is listed in
                // Tb_Incident_ReasonRole for the chosen type code.
                Vuser.SQLEx=" and UserCode in (select B.UserCode from view_Sys_User_RoleData_Filter AS A inner join view_Sys_UserRole_Filter2 AS B ON A.UserCode=B.UserCode where IsNull(Isdelete,0)=0 and A.CommID=" + sCommIDSql + " and b.sysRolecode in (select RoleCode from Tb_Incident_ReasonRole where " +sWs+ "))";
                // Also requires the community to be reachable through the user's own roles,
                // correlated on view_Sys_User_Filter.UserCode, with rows sorted by DepName.
                Vuser.SQLEx+=" AND "+sCommIDSql+" IN (SELECT CommID FROM Tb_Sys_RoleData where RoleCode in (select RoleCode from Tb_Sys_UserRole where UserCode=view_Sys_User_Filter.UserCode)) Order By DepName" ;
                DataTable Fuser = new TWBusinRule(Bp.LoginSQLConnStr).Sys_User_Base_Filter(ref Vuser);
                foreach (DataRow VRow in Fuser.Rows)
                {
                    // Both the value and the text are HTML-encoded before they go into the markup.
                    retOptions = retOptions + "<option value='" + System.Net.WebUtility.HtmlEncode(VRow["UserCode"].ToString()) + "'>" + System.Net.WebUtility.HtmlEncode(VRow["UserName"].ToString()) + "</option>";
                }
                // A blank option leads the list, so no matching users gives just
                // "<option></option>".
                retOptions = "<option></option>" + retOptions;
                Fuser.Dispose();
                return retOptions;

        }
    }
}
