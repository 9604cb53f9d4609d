/*
 * Tracks the progress of a long-running batch job per person in two stores: a count table holding
 * the current and total step numbers, and a timing table holding the start time, elapsed seconds
 * and the name of the running step. SetProcess must run first, since it replaces any earlier rows
 * for the person with fresh ones. UpdateProcess then reads those rows back and rewrites them.
 * GetProcess reads both stores into a one-row table with percent done, seconds taken and step
 * name, and falls back to defaults when no rows exist.
 */
using System;
using System.Data;

namespace Libraries
{
    public class BaseRunProcProcess
    {
        /// <summary>
        /// Lock object for the first creation of the shared instance.
        /// </summary>
        private static object syncRoot = new object();
        /// <summary>
        /// The single shared instance, created on first access to Current.
        /// </summary>
        private static BaseRunProcProcess baseRunProcProcess;

        /// <summary>
        ///  单例
        /// </summary>
        public static BaseRunProcProcess Current
        {
            get
            {
                // Checked again inside the lock so two threads racing past the outer check still
                // create only one instance.
                if (baseRunProcProcess == null)
                {
                    lock (syncRoot)
                    {
                        if (baseRunProcProcess == null)
                            baseRunProcProcess = new BaseRunProcProcess();
                    }
                }
                return baseRunProcProcess;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted literal of the filter
        /// strings built below; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 设置开始读秒
        /// </summary>
        /// <param name="PersonId"></param>
        /// <returns></returns>
        public void SetProcess(string PersonId, int NowCount, int TotalCount, int CorpID, int CommID)
        {
            HM.BLL.Pm.Bll_Tb_Pm_BuildProgressCount BLLPm = new HM.BLL.Pm.Bll_Tb_Pm_BuildProgressCount();
            HM.Model.Pm.Tb_Pm_BuildProgressCount modelPm = new HM.Model.Pm.Tb_Pm_BuildProgressCount();
            // Deleting by person before adding keeps at most one count row per person.
            BLLPm.Delete(PersonId);

            modelPm.Id = Guid.NewGuid().ToString();
            modelPm.NowCount = NowCount;
            modelPm.TotalCount = TotalCount;
            modelPm.PersonId = PersonId;
            BLLPm.Add(modelPm);

            RenvoRa.BLL.HSPR.Bll_Tb_Sys_StaticProgress BLLStaticProgress = new RenvoRa.BLL.HSPR.Bll_Tb_Sys_StaticProgress();
            RenvoRa.Model.HSPR.Tb_Sys_StaticProgress modelStaticProgress = new RenvoRa.Model.HSPR.Tb_Sys_StaticProgress();
            //先删除再操作（根据登录标识）
            string UserCode = PersonId;
            BLLStaticProgress.Delete(UserCode);

            modelStaticProgress.IID = Guid.NewGuid().ToString();
            modelStaticProgress.CommID = CommID;
            modelStaticProgress.CorpID = CorpID;
            // BeginTime and EndTime start equal and TimeConsuming at 0; UpdateProcess measures
            // elapsed time from this BeginTime.
            modelStaticProgress.BeginTime = DateTime.Now;
            modelStaticProgress.EndTime = DateTime.Now;
            modelStaticProgress.ProcName = "";
            modelStaticProgress.Remark = "";
            modelStaticProgress.UserCode = UserCode;
            modelStaticProgress.TimeConsuming = 0;
            modelStaticProgress.IsDelete = 0;

            BLLStaticProgress.Add(modelStaticProgress);
        }

        /// <summary>
        /// 运行时时显示
        /// </summary>
        /// <param name="PersonId"></param>
        /// <returns></returns>
        public void UpdateProcess(string PersonId, int NowCount, int TotalCount, string ProceName)
        {
            HM.BLL.Pm.Bll_Tb_Pm_BuildProgressCount BLLPm = new HM.BLL.Pm.Bll_Tb_Pm_BuildProgressCount();
            // Indexing [0] requires the row SetProcess added; with no row for the person this
            // throws.
            HM.Model.Pm.Tb_Pm_BuildProgressCount modelPm = BLLPm.GetModelList("PersonId = '" + SqlText(PersonId) + "' ")[0];
            modelPm.NowCount = NowCount;
            modelPm.TotalCount = TotalCount;
            BLLPm.Update(modelPm);

            RenvoRa.BLL.HSPR.Bll_Tb_Sys_StaticProgress BLLStaticProgress = new RenvoRa.BLL.HSPR.Bll_Tb_Sys_StaticProgress();
            RenvoRa.Model.HSPR.Tb_Sys_StaticProgress modelStaticProgress = BLLStaticProgress.GetModelList("UserCode = '" + SqlText(PersonId) + "' ")[0];
            modelStaticProgress.EndTime = DateTime.Now;

            TimeSpan ts = Convert.ToDateTime(modelStaticProgress.EndTime.ToString()) - Convert.ToDateTime(modelStaticProgress.BeginTime);
            // Elapsed seconds are built from the hours, minutes and seconds parts of the span,
            // e.g. 1:02:05 gives 3600 + 120 + 5 = 3725.
            modelStaticProgress.TimeConsuming = ts.Hours * 60 * 60 + ts.Minutes * 60 + ts.Seconds;
            modelStaticProgress.ProcName = ProceName;

            BLLStaticProgress.Update(modelStaticProgress);
        }


        public DataTable GetProcess(string UserCode)
        {
            DataTable SResult = new DataTable();

            HM.Model.Pm.Tb_Pm_BuildProgressCount modelPm = new HM.Model.Pm.Tb_Pm_BuildProgressCount();
            RenvoRa.Model.HSPR.Tb_Sys_StaticProgress modelStatic = new RenvoRa.Model.HSPR.Tb_Sys_StaticProgress();

            HM.BLL.Pm.Bll_Tb_Pm_BuildProgressCount BLLPm = new HM.BLL.Pm.Bll_Tb_Pm_BuildProgressCount();
            if (BLLPm.GetModelList("PersonId = '" + SqlText(UserCode) + "' ").Count > 0)
            {
                modelPm = BLLPm.GetModelList("PersonId = '" + SqlText(UserCode) + "' ")[0];
            }
            else
            {
                // With no count row, 1 of 1 makes the percentage read as 100.
                modelPm.NowCount = 1;
                modelPm.TotalCount = 1;
            }

            RenvoRa.BLL.HSPR.Bll_Tb_Sys_StaticProgress BLLStaticProgress = new RenvoRa.BLL.HSPR.Bll_Tb_Sys_StaticProgress();
            if (BLLStaticProgress.GetModelList("UserCode = '" + SqlText(UserCode) + "' ").Count > 0)
            {
                modelStatic = BLLStaticProgress.GetModelList("UserCode = '" + SqlText(UserCode) + "' ")[0];
            }
            else
            {
                // With no timing row, Times reads 1 and RunProcName comes from an empty model.
                modelStatic.TimeConsuming = 1;
            }

            SResult.Columns.Add("Process", typeof(string));
            SResult.Columns.Add("Times", typeof(string));
            SResult.Columns.Add("RunProcName", typeof(string));
            // Example: NowCount 1, TotalCount 3 gives 0.3333, then 33.33 after scaling and
            // rounding. A TotalCount of 0 gives a double division, so the result is infinity or
            // NaN rather than an exception.
            Double ProcessDobule = Convert.ToDouble(modelPm.NowCount) / Convert.ToDouble(modelPm.TotalCount);
            ProcessDobule = Math.Round(ProcessDobule * 100, 2);
            DataRow ProcessRow = SResult.NewRow();
            // The text is the rounded double's own ToString, e.g. "33.33", or "100" for 1 of 1.
            ProcessRow["Process"] = string.Format("{0:N2}", ProcessDobule.ToString());
            ProcessRow["Times"] = modelStatic.TimeConsuming.ToString();
            ProcessRow["RunProcName"] = modelStatic.ProcName;
            SResult.Rows.Add(ProcessRow);

            return SResult;
        }
    }
}
