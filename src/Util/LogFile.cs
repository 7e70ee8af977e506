/*
 * Appends timestamped lines to a per-day file under the program's Log folder, with errors going to
 * a separate file, for example yyyyMMdd_error.log. One lock serializes writes across threads. Any
 * I/O failure is swallowed, so logging never throws to callers.
 */
using System;
using System.IO;
using System.Text;

namespace Util
{
    /// <summary>
    /// 日志：按日期写入程序目录下 Log 文件夹
    /// </summary>
    public static class LogFile
    {
        private static readonly object locker = new object();

        public static void WriteLogMessage(string message)
        {
            Write("", message);
        }

        public static void WriteErrorLogMessage(string message)
        {
            Write("_error", message);
        }

        private static void Write(string suffix, string message)
        {
            try
            {
                lock (locker)
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + suffix + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch
            {
            }
        }
    }
}
