/*
 * Numbering, state changes and updates for incident receptions and tasks, all on the login
 * database. Command builds parameterised SQL from name and value pairs; Execute runs it, and
 * FirstValue reads back the first cell. Every state change is one conditional UPDATE. The number
 * of rows changed, returned by SELECT @@ROWCOUNT, tells whether the task or reception was in an
 * allowed state.
 */
using System.Data;
using KernelDev.DataAccess;

namespace Libraries
{
    // 报事接待: 编号、任务提交与作废、撤销接待、口头派工、责任级别
    public partial class Reception
    {
        // 一条 SQL 及其参数 (依次为 名, 值, 名, 值 ...)
        private static DbParamters Command(string Sql, params object[] NameValues)
        {
            DbParamters Dpar = new DbParamters();
            Dpar.CommandText = Sql;
            // Names and values are read in pairs. An odd trailing name has no value and is
            // dropped; for example ("A", 1, "B") adds only A.
            for (int i = 0; i + 1 < NameValues.Length; i += 2)
                Dpar.Add((string)NameValues[i], NameValues[i + 1]);
            return Dpar;
        }

        // 结果首行首列, 没有时为空串
        private string FirstValue(DbParamters Dpar)
        {
            DataTable dt = new DataAccess(Bp.LoginSQLConnStr).DataTable(Dpar);
            // Gives an empty string when there is no row or no column, so callers parse that as 0
            // or as no number.
            return dt.Rows.Count == 0 || dt.Columns.Count == 0 ? "" : dt.Rows[0][0].ToString();
        }

        private void Execute(string Sql, params object[] NameValues)
        {
            new DataAccess(Bp.LoginSQLConnStr).Excute(Command(Sql, NameValues));
        }

        /// <summary>
        /// 取小区的下一个编号: SignType 0001 接待单, 0002 任务, 0003 赔偿单, 0004 快速处理任务
        /// </summary>
        public string GetReceptionSign(string SignType, int CommID)
        {
            DbParamters Dpar = new DbParamters();
            Dpar.CommandText = "Proc_Incident_GetReceptionSign";
            Dpar.CommandType = CommandType.StoredProcedure;
            Dpar.ProcParamters = "@SignType,@CommID";
            // The sign type goes in with size 4, matching codes such as "0001".
            Dpar.Add("SignType", SignType, 4);
            Dpar.Add("CommID", CommID);
            return FirstValue(Dpar);
        }

        /// <summary>
        /// 删除赔偿单关联的任务 (重新关联前)
        /// </summary>
        public void CompensateDelete(string CompensateCode)
        {
            Execute("DELETE FROM Tb_Incident_CompensateTask WHERE CompensateCode=@CompensateCode", "CompensateCode", CompensateCode);
        }

        // 把任务从 From 中的状态改为 To; 改了时为 true
        private bool TaskStateChange(string TaskCode, IncidentState To, params IncidentState[] From)
        {
            // The command text is set after the loop, because the IN list depends on how many From
            // states there are.
            DbParamters Dpar = Command("", "To", To.ToString(), "TaskCode", TaskCode);
            string names = "";
            for (int i = 0; i < From.Length; i++)
            {
                // For two From states this builds "@From0,@From1", with one parameter per state.
                names += (i == 0 ? "@From" : ",@From") + i;
                Dpar.Add("From" + i, From[i].ToString());
            }
            // The update changes the task only while it is in one of the From states, and
            // @@ROWCOUNT reports 1 or 0.
            Dpar.CommandText = "UPDATE Tb_Incident_Task SET TaskState=@To WHERE TaskCode=@TaskCode AND TaskState IN (" + names + ");SELECT @@ROWCOUNT";
            return AppGlobal.StrToInt(FirstValue(Dpar)) > 0;
        }

        /// <summary>
        /// 接待人提交任务给分派人: 已登记未提交 → 已提交未分派
        /// </summary>
        public string TaskSubmit(string TaskCode)
        {
            // Returns the string "true", or an "error:" message that the caller shows.
            return TaskStateChange(TaskCode, IncidentState.已提交未分派, IncidentState.已登记未提交)
                ? "true" : "error:任务不是已登记未提交状态，无法提交";
        }

        /// <summary>
        /// 作废未分派的任务 (已登记未提交或已提交未分派) → 已撤销
        /// </summary>
        public string TaskCancel(string TaskCode)
        {
            return TaskStateChange(TaskCode, IncidentState.已撤销, IncidentState.已登记未提交, IncidentState.已提交未分派)
                ? "true" : "error:任务已分派或已完成，无法作废";
        }

        /// <summary>
        /// 撤销接待: 其任务都未提交 (或已撤销) 时, 接待与任务都改为已撤销; 返回 "1", 不能撤销时 "0"
        /// </summary>
        public string CancelReception(string ReceCode)
        {
            // One batch. The reception is cancelled only when none of its tasks is outside 已登记未提交
            // or 已撤销; a reception with no tasks qualifies too. @n keeps that row count before the
            // second UPDATE overwrites @@ROWCOUNT. The tasks are cancelled only when @n is above
            // 0.
            string n = FirstValue(Command("DECLARE @n INT;"
                + "UPDATE Tb_Incident_Reception SET ReceState=@ReceState WHERE ReceCode=@ReceCode AND NOT EXISTS"
                + " (SELECT 1 FROM Tb_Incident_Task WHERE ReceCode=@ReceCode AND TaskState NOT IN (@Registered,@Cancelled));"
                + "SET @n=@@ROWCOUNT;"
                + "IF @n>0 UPDATE Tb_Incident_Task SET TaskState=@Cancelled WHERE ReceCode=@ReceCode;"
                + "SELECT @n",
                "ReceState", IncidentReceptionState.已撤销.ToString(), "ReceCode", ReceCode,
                "Registered", IncidentState.已登记未提交.ToString(), "Cancelled", IncidentState.已撤销.ToString()));
            // "1" means the reception was cancelled. "0" covers both a task that blocked it and a
            // ReceCode that matched no row.
            return AppGlobal.StrToInt(n) > 0 ? "1" : "0";
        }

        /// <summary>
        /// 口头派工: SignType 0001 通知 (IsNotice 记 State), 0002 完结 (IsComplete 记 State, 任务完结, 记责任人)
        /// </summary>
        public void OralAssignSign(string SignType, string TaskCode, string State, string DealSituation, string LiableUserCode)
        {
            // Only "0002" completes the task and sets its state, liable user and completion date.
            // Any other SignType, not only "0001", sets IsNotice.
            string set = SignType == "0002"
                ? "IsComplete=@State,LiableUser=@LiableUser,TaskState=@Done,CompleteDate=GETDATE()"
                : "IsNotice=@State";
            // LiableUser and Done are bound even for the notice update, where the SQL does not use
            // them.
            Execute("UPDATE Tb_Incident_Task SET " + set + ",DealSituation=@DealSituation,DealDate=GETDATE() WHERE TaskCode=@TaskCode",
                "State", State, "LiableUser", LiableUserCode, "Done", IncidentState.已完结.ToString(),
                "DealSituation", DealSituation, "TaskCode", TaskCode);
        }

        /// <summary>
        /// 协商升级后, 任务的责任级别改为所升的级别
        /// </summary>
        public void TaskLevelDirectUpdate(string TaskCode, string TaskLevelCode)
        {
            // Changes only the level. State and process records are left as they are.
            Execute("UPDATE Tb_Incident_Task SET TaskLevelCode=@TaskLevelCode WHERE TaskCode=@TaskCode",
                "TaskLevelCode", TaskLevelCode, "TaskCode", TaskCode);
        }
    }
}
