using System;
using System.Data;
using DradeLin.Common.Configuration;
using DradeLin.Common.Db;
using DradeLin.Common.Log;
using DradeLin.Common.Util.Db;

namespace DradeLin.Runtime.Cybelor.Tests.Db
{
    /// <summary>
    /// Plain SQL on the project's default PostgreSQL connection, for setting up and checking rows.
    /// </summary>
    internal static class DbTestUtil
    {
        /// <summary>A unique ID for the rows of one test.</summary>
        public static string NewId(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>Runs a statement with @p0, @p1, ... on the connection; returns the first value.</summary>
        public static object Execute(DbConnect db, string sql, params object[] values)
        {
            using (IDbCommand cmd = db.Connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Transaction = db.Transaction;
                for (int i = 0; i < values.Length; i++)
                {
                    DbUtil.BindParameter(cmd, null, "p" + i, values[i], LoggerFactory.GetLogger(typeof(DbTestUtil).FullName));
                }
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Runs a statement in a session of its own on the default connection.</summary>
        public static object Execute(string sql, params object[] values)
        {
            using (var manager = new ConnectionManager(null))
            {
                manager.Begin();
                return Execute(manager.DbConnect, sql, values);
            }
        }

        /// <summary>Inserts a printer master row of the current project.</summary>
        public static void InsertPrinter(DbConnect db, string printerId, string reportId, int printDiv)
        {
            Execute(db, "INSERT INTO LB_PRINTER_MASTER (PROJECT_ID, PRINTER_ID, REPORT_ID, PRINT_DIV, PHYSICAL_PRINTER_NAME, HOST_NAME,"
                + " LOCAL_PRINT_PRINTER_DIALOG, OWF_PREVIEW, DELETE_FLG) VALUES (@p0, @p1, @p2, @p3, @p1 || '_PHYS', 'host1', '0', '0', '0')",
                ProjectConfigManager.ProjectId, printerId, reportId, printDiv);
        }

        /// <summary>Number of printer master rows with the ID, read in a session of its own.</summary>
        public static long CountPrinter(string printerId)
        {
            return (long)Execute("SELECT COUNT(*) FROM LB_PRINTER_MASTER WHERE PRINTER_ID = @p0", printerId);
        }

        /// <summary>Deletes the repository rows of the IDs in project SAMPLE.</summary>
        public static void DeleteRepository(params string[] ids)
        {
            foreach (string id in ids)
            {
                Execute("DELETE FROM LB_REPOSITORY_DATA WHERE PROJECT_ID = 'SAMPLE' AND REPO_ID = @p0", id);
            }
        }

        /// <summary>Deletes the printer master rows whose ID starts with the prefix.</summary>
        public static void DeletePrinters(string prefix)
        {
            Execute("DELETE FROM LB_PRINTER_MASTER WHERE PRINTER_ID LIKE @p0", prefix + "%");
        }
    }
}
