namespace Libraries
{
    /// <summary>
    /// Both members take the task ID as a string and return a string, so callers must parse any
    /// structured reply themselves.
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// Procedure 存储过程入口
        /// </summary>
        /// <param name="Id">任务ID</param>
        /// <returns></returns>
        string TakeTaskProgress(string Id);
        /// <summary>
        /// 开始抢单 只用于抢单状态，抢单成功返回STARTTAKETASK否则返回OTHER
        /// </summary>
        /// <param name="Id">任务ID</param>
        /// <returns>{BackStat:RECEIVING,TempID:90300000508,BackString:抢单中}</returns>
        string StartTask(string Id);
    }
}
