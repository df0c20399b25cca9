using System;
using System.Data;
using System.Data.Common;
using DradeLin.Common.Configuration;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Util.Db;

namespace DradeLin.Common.Db
{
    /// <summary>
    /// Opens a connection for a unit of work and closes it again. A caller's live connection is
    /// used as it is and left open.
    /// </summary>
    public class ConnectionManager : IDisposable
    {
        /// <summary>Logger.</summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(ConnectionManager).FullName);

        /// <summary>Whether Begin opened the connection (and Dispose closes it).</summary>
        private bool opened;

        /// <summary>Whether Begin created the connection (and Dispose takes it off the DbConnect again).</summary>
        private bool created;

        /// <summary>
        /// Manages the given connection; null uses the project's default connection.
        /// </summary>
        public ConnectionManager(DbConnect dbConnect)
        {
            if (dbConnect == null)
            {
                dbConnect = DbUtil.GetDbConnect(ProjectConfigManager.GetDefaultDbConnectionInfo().DbConnectId);
            }
            OuterConnectionFlg = dbConnect.Connection != null;
            // The connection is opened on the given DbConnect, so its holder works in this unit of
            // work; Dispose leaves it as it was given.
            DbConnect = dbConnect;
        }

        /// <summary>The managed connection; open after Begin.</summary>
        public DbConnect DbConnect { get; private set; }

        /// <summary>Name of the connection's use, for the log.</summary>
        public string InfoStr { get; set; }

        /// <summary>Whether the connection is the caller's.</summary>
        public bool OuterConnectionFlg { get; private set; }

        /// <summary>
        /// Opens the connection unless it is open.
        /// </summary>
        /// <exception cref="ListApplicationException">E40001 when the database refuses it</exception>
        public virtual void Begin()
        {
            if (DbConnect.Connection == null)
            {
                DbConnect.Connection = DbUtil.CreateConnection(DbConnect.DataProvider, DbConnect.ConnectionString);
                created = true;
            }
            if (DbConnect.Connection.State != ConnectionState.Open)
            {
                try
                {
                    DbConnect.Connection.Open();
                }
                catch (DbException ex)
                {
                    throw new ListApplicationException(ex, "E40001");
                }
                opened = true;
            }
            logger.Debug(InfoStr + " begin: " + DbConnect.DbConnectId);
        }

        /// <summary>
        /// Closes the connection if Begin opened it, and removes it if Begin created it.
        /// </summary>
        public virtual void Dispose()
        {
            if (opened)
            {
                DbConnect.Connection.Close();
                opened = false;
            }
            if (created)
            {
                DbConnect.Connection.Dispose();
                DbConnect.Connection = null;
                created = false;
            }
        }
    }
}
