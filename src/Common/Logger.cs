/*
 * Appends timestamped lines to a daily file under the application's Log folder.
 */
using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// 文本日志: 站点目录下 Log\yyyyMMdd.log, 一条一行
    /// </summary>
    public class Logger
    {
        private static readonly object Sync = new object();

        public void WriteLog(string title, string content)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + title + "] " + content + Environment.NewLine;
            // The lock serialises writers within this process only; CreateDirectory does nothing
            // when the folder already exists.
            lock (Sync)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"), line);
            }
        }
    }
}
