/*
 * Row class for Tb_Task. Task.StartTask inserts it whole or, on a repeat start, resets Curr and
 * IsComplete to 0.
 */
using System;

namespace ELBELIA.Model.Task
{
    /// <summary>表 Tb_Task 的行</summary>
    public class Tb_Task
    {
        public int Amount { get; set; }
        public int Curr { get; set; }
        public string Id { get; set; }
        public int IsComplete { get; set; }
        public int IsDelete { get; set; }
        public string MessageInfo { get; set; }
        public int PipeCode { get; set; }
        public string SqlEx { get; set; }
        /// <summary>
        /// StartDate is non-nullable, so an unset task passes 0001-01-01 to the reset update.
        /// </summary>
        public DateTime StartDate { get; set; }
        public string TaskName { get; set; }
        public string UserCode { get; set; }
    }
}
