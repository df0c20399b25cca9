using System;
using System.IO;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Util;

namespace DradeLin.Common.Log
{
    /// <summary>
    /// Creates loggers that append plain lines ("time level [name] message") to the file that the
    /// LOG_FILE app setting names. Without that setting nothing is written.
    /// </summary>
    public static class LoggerFactory
    {
        private static readonly object lockObject = new object();

        public static ILogger GetLogger(string name)
        {
            return GetLogger(name, false);
        }

        /// <param name="name">logger name, usually the class's full name</param>
        /// <param name="debugTrace">write debug lines even when the default logger's debug trace is off</param>
        public static ILogger GetLogger(string name, bool debugTrace)
        {
            return new FileLogger(name, debugTrace);
        }

        internal static void Write(string level, string name, string message)
        {
            // The setting is looked up on every write rather than held by the logger.
            string logFile = AppSettingsUtil.GetValue(AppSettingsKey.LOG_FILE);
            // With no log file set, messages are dropped, not buffered, so nothing from this
            // period can be recovered later.
            if (string.IsNullOrEmpty(logFile))
            {
                return;
            }
            // One lock shared by all loggers keeps lines from different threads in this process
            // from interleaving; other processes are not coordinated.
            lock (lockObject)
            {
                // The level is left-aligned in five characters, so "INFO" and "SQL" are padded to
                // line up with "DEBUG". I/O failures reach the caller.
                File.AppendAllText(logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-5} [{2}] {3}{4}",
                    DateTime.Now, level, name, message, Environment.NewLine));
            }
        }

        private class FileLogger : ILogger
        {
            private readonly string name;

            private readonly bool debugTrace;

            public FileLogger(string name, bool debugTrace)
            {
                this.name = name;
                this.debugTrace = debugTrace;
            }

            public void Debug(string message)
            {
                // Either this logger's own flag or the global setting turns debug lines on; the
                // global one is read on each call.
                if (debugTrace || SystemConfig.LogConfig.DefaultLoggerDebugTrace)
                {
                    Write("DEBUG", name, message);
                }
            }

            public void Info(string message)
            {
                Write("INFO", name, message);
            }

            public void Warn(string message)
            {
                Write("WARN", name, message);
            }

            public void Error(string message)
            {
                Write("ERROR", name, message);
            }

            public void Fatal(string message)
            {
                Write("FATAL", name, message);
            }

            public void Fatal(Exception e, string message)
            {
                // The exception text goes on the line after the message.
                Write("FATAL", name, message + Environment.NewLine + e);
            }

            public void Sql(string sql)
            {
                Write("SQL", name, sql);
            }
        }
    }
}
