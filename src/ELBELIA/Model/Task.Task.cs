/*
 * Tracks per-user background task progress in Tb_Task, keyed by UserCode plus TaskName. StartTask
 * inserts a row the first time and resets progress on later starts. TakeTaskProgress returns the
 * same lookup as JSON, and both go through Find.
 */
using System.Data;
using System.Data.SqlClient;
using ELBELIA.BLL;
using ELBELIA.DBUtility;

namespace ELBELIA.Model.Task
{
    /// <summary>后台任务进度（表 Tb_Task，每个用户每个任务名一行）</summary>
    public static class Task
    {
        /// <summary>
        /// A shared static table object bound to Tb_Task with key column Id, used only for the
        /// insert.
        /// </summary>
        private static readonly BllTable<Tb_Task> Tasks = new BllTable<Tb_Task>("Tb_Task", "Id");

        /// <summary>开始任务：没有该用户该任务的行时插入 task，有则把进度清零</summary>
        public static string StartTask(Tb_Task task)
        {
            DataTable dt = Find(task);
            // On a repeat start, only the first matching row is reset; Amount, PipeCode and the
            // other columns keep their stored values.
            if (dt.Rows.Count == 0)
                Tasks.Add(task);
            else
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql("UPDATE Tb_Task SET Curr=0,IsComplete=0,MessageInfo=@MessageInfo,StartDate=@StartDate WHERE Id=@Id",
                    new SqlParameter("@MessageInfo", (object)task.MessageInfo ?? System.DBNull.Value), new SqlParameter("@StartDate", task.StartDate), new SqlParameter("@Id", dt.Rows[0]["Id"]));
            return "true";
        }

        /// <summary>该用户该任务的进度行（JSON）</summary>
        public static string TakeTaskProgress(Tb_Task task)
        {
            return Libraries.JSONHelper.FromDataTable(Find(task));
        }

        private static DataTable Find(Tb_Task task)
        {
            // Null UserCode or TaskName is sent as DBNull.Value, because a SqlParameter whose
            // value is plain null is not sent at all.
            return new DbHelperSQLP(PubConstant.PrivateConnectionString).Query("SELECT * FROM Tb_Task WHERE UserCode=@UserCode AND TaskName=@TaskName",
                new SqlParameter("@UserCode", (object)task.UserCode ?? System.DBNull.Value), new SqlParameter("@TaskName", (object)task.TaskName ?? System.DBNull.Value)).Tables[0];
        }
    }
}
