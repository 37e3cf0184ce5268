using System;
using System.IO;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 日志: 程序目录 log 下, 每类一个文件
    /// </summary>
    public static class Logger
    {
        private static readonly object locker = new object();

        public static void Write(string message, string type, string name = "")
        {
            var dir = AppPath.CombinePath("log");
            var file = Path.Combine(dir, type + (string.IsNullOrEmpty(name) ? "" : "_" + name) + ".log");
            // The lock serialises writers within this process only. The folder is created on every
            // write, so deleting it while the program runs is harmless.
            lock (locker)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }

        public static void WriteException(string type, object exception)
        {
            // A null exception still writes a line holding only the timestamp.
            Write(exception?.ToString(), type);
        }
    }
}
