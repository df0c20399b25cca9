using System.Data;
using System.Text;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Common.Log;
using DradeLin.Common.Util.Db;

namespace DradeLin.Common.Dao
{
    /// <summary>
    /// Base of the DAO classes: the connection, the database's bind prefix and lock clauses, and
    /// command set-up.
    /// </summary>
    public abstract class BaseDao
    {
        /// <summary>Database product.</summary>
        protected Database database;

        /// <summary>Logger of the bindings; a subclass may point it at its own.</summary>
        protected ILogger baseLogger;

        /// <summary>Prefix of a named bind parameter in SQL text.</summary>
        protected string bindChar;

        /// <summary>
        /// DAO on the given database and connection.
        /// </summary>
        protected BaseDao(Database database, DbConnect dbConnect)
        {
            this.database = database;
            DbConnect = dbConnect;
            bindChar = DbUtil.GetBindChar(database);
            baseLogger = LoggerFactory.GetLogger(GetType().FullName);
        }

        /// <summary>The open connection the DAO works on.</summary>
        public DbConnect DbConnect { get; private set; }

        /// <summary>
        /// Sets the SQL, the running transaction, the timeout and binding by name on a command.
        /// </summary>
        protected void InitDbCommand(IDbCommand cmd, string sql, ILogger logger)
        {
            cmd.CommandText = sql;
            cmd.Transaction = DbConnect.Transaction;
            cmd.CommandTimeout = ServerLibConfig.Database.CommandTimeout;
            DbUtil.SetBindMethod(cmd, DbConnect);
            logger.Sql(sql);
        }

        /// <summary>
        /// Adds a named parameter (null becomes DBNull).
        /// </summary>
        protected internal void BindParameter(IDbCommand cmd, string name, object value)
        {
            DbUtil.BindParameter(cmd, null, name, value, baseLogger);
        }

        /// <summary>
        /// Appends the table hint that locks the selected rows (SQL Server).
        /// </summary>
        protected void AddWith(StringBuilder buf)
        {
            if (database == Database.SqlServer)
            {
                buf.Append("WITH (UPDLOCK, ROWLOCK, NOWAIT) ");
            }
        }

        /// <summary>
        /// Appends the FOR UPDATE clause (all but SQL Server); Symfoware and PostgreSQL callers
        /// append their OF ... NOWAIT part.
        /// </summary>
        protected void AddForUpdate(StringBuilder buf)
        {
            if (database == Database.Oracle)
            {
                buf.Append("FOR UPDATE NOWAIT ");
            }
            else if (database != Database.SqlServer)
            {
                buf.Append("FOR UPDATE ");
            }
        }
    }
}
