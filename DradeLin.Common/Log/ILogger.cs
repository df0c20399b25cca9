using System;

namespace DradeLin.Common.Log
{
    /// <summary>
    /// Writes the runtime's log lines.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Fatal(string message);

        void Fatal(Exception e, string message);

        /// <summary>Writes an SQL statement that is about to run.</summary>
        void Sql(string sql);
    }
}
