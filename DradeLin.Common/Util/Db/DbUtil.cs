using System;
using System.Data;
using System.Data.Common;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using Microsoft.Data.SqlClient;
using Npgsql;
using NpgsqlTypes;
using Oracle.ManagedDataAccess.Client;

namespace DradeLin.Common.Util.Db
{
    /// <summary>
    /// Database helpers: connections from the project settings, provider names, SQL dialect
    /// pieces, parameter binding and reader values.
    /// </summary>
    public static class DbUtil
    {
        static DbUtil()
        {
            // The served providers are registered under the names GetProviderName gives.
            DbProviderFactories.RegisterFactory(GetProviderName(DataProvider.Npgsql), NpgsqlFactory.Instance);
            DbProviderFactories.RegisterFactory(GetProviderName(DataProvider.SqlServer), SqlClientFactory.Instance);
            DbProviderFactories.RegisterFactory(GetProviderName(DataProvider.Oracle), OracleClientFactory.Instance);
        }

        #region Connection

        /// <summary>
        /// Connection information of the project settings' DbConnectInfo row with that ID (not open).
        /// </summary>
        public static DbConnect GetDbConnect(string dbConnectId)
        {
            foreach (ProjectConfig.DbConnectInfoRow row in ProjectConfigManager.GetProjectConfig().DbConnectInfo)
            {
                if (row.DbConnectId == dbConnectId)
                {
                    DataProvider provider = (DataProvider)Enum.Parse(typeof(DataProvider), row.DataProvider);
                    return new DbConnect(provider, row.ConnectionString) { DbConnectId = dbConnectId };
                }
            }
            throw new ListSystemException("E90071", Word.Connection, dbConnectId);
        }

        /// <summary>
        /// Connection information for a run, from the project settings' DbConnectInfo row (not open).
        /// </summary>
        public static DbConnect GetDbConnectForRuntime(string dbConnectId)
        {
            return GetDbConnect(dbConnectId);
        }

        /// <summary>
        /// Creates a (closed) connection through the provider's registered factory.
        /// </summary>
        internal static IDbConnection CreateConnection(DataProvider provider, string connectionString)
        {
            DbProviderFactory factory;
            if (!DbProviderFactories.TryGetFactory(GetProviderName(provider), out factory))
            {
                throw new ListSystemException("E40002", GetProviderName(provider));
            }
            IDbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        /// <summary>
        /// Invariant name of the provider for DbProviderFactories.
        /// </summary>
        public static string GetProviderName(DataProvider provider)
        {
            switch (provider)
            {
                case DataProvider.SqlServer: return "Microsoft.Data.SqlClient";
                case DataProvider.Oracle: return "Oracle.ManagedDataAccess.Client";
                case DataProvider.Npgsql: return "Npgsql";
                default: return "Symfoware.Data.SymfowareClient";
            }
        }

        /// <summary>
        /// Whether one connection can hold several open readers at once (SQL Server: MARS).
        /// </summary>
        public static bool IsMultiCursor(string connectionString, DataProvider provider)
        {
            switch (provider)
            {
                case DataProvider.SqlServer: return new SqlConnectionStringBuilder(connectionString).MultipleActiveResultSets;
                case DataProvider.Npgsql: return false;
                default: return true;
            }
        }

        #endregion

        #region SQL dialect

        /// <summary>
        /// Prefix of a named bind parameter in SQL text.
        /// </summary>
        public static string GetBindChar(Database database)
        {
            return database == Database.Oracle || database == Database.Symfoware ? ":" : "@";
        }

        /// <summary>
        /// String concatenation operator.
        /// </summary>
        public static string GetCombineStr(Database database)
        {
            return database == Database.SqlServer ? "+" : "||";
        }

        #endregion

        #region Parameter

        /// <summary>
        /// A string parameter value: null or empty becomes DBNull.
        /// </summary>
        public static object Param(string value)
        {
            return string.IsNullOrEmpty(value) ? (object)DBNull.Value : value;
        }

        /// <summary>
        /// Adds a named input parameter (null becomes DBNull); the type is set when given.
        /// </summary>
        public static void BindParameter(IDbCommand command, DbType? type, string name, object value, ILogger logger)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            if (type.HasValue)
            {
                parameter.DbType = type.Value;
            }
            command.Parameters.Add(parameter);
            logger.Sql(name + "=" + value);
        }

        /// <summary>
        /// Adds the output ref cursor parameter of a stored procedure (Oracle, PostgreSQL).
        /// </summary>
        public static void BindRefCursorParameter(IDbCommand command, string cursorName, ILogger logger)
        {
            IDbDataParameter parameter = command is OracleCommand
                ? new OracleParameter(cursorName, OracleDbType.RefCursor)
                : (IDbDataParameter)new NpgsqlParameter(cursorName, NpgsqlDbType.Refcursor);
            parameter.Direction = ParameterDirection.Output;
            command.Parameters.Add(parameter);
            logger.Sql(cursorName + "=(ref cursor)");
        }

        /// <summary>
        /// Makes the command bind parameters by name (Oracle binds by position otherwise).
        /// </summary>
        public static void SetBindMethod(IDbCommand command, DbConnect dbConnect)
        {
            if (dbConnect.DataProvider == DataProvider.Oracle)
            {
                ((OracleCommand)command).BindByName = true;
            }
        }

        #endregion

        #region Reader

        /// <summary>Column value as read (DBNull stays DBNull).</summary>
        public static object GetValue(IDataReader reader, int i)
        {
            return reader.GetValue(i);
        }

        /// <summary>Column value as a string; null for DBNull.</summary>
        public static string GetString(IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i));
        }

        /// <summary>Column value as a decimal; 0 for DBNull.</summary>
        public static decimal GetDecimal(IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? 0 : Convert.ToDecimal(reader.GetValue(i));
        }

        /// <summary>Column value as a flag: true for a boolean true or "1"; false for DBNull.</summary>
        public static bool GetBoolean(IDataReader reader, int i)
        {
            object value = reader.GetValue(i);
            return value is bool ? (bool)value : Convert.ToString(value) == "1";
        }

        #endregion

        #region Error

        /// <summary>Detail text of a database error: its SQL state (or error code) and message.</summary>
        public static string GetDetailMessage(DbException e)
        {
            return "[" + (e.SqlState ?? e.ErrorCode.ToString()) + "] " + e.Message;
        }

        /// <summary>Oracle error number (e.g. 54 for ORA-00054); 0 for other errors.</summary>
        public static int GetOracleErrorCode(IDbCommand command, DbException e)
        {
            OracleException oracle = e as OracleException;
            return oracle == null ? 0 : oracle.Number;
        }

        /// <summary>SQL state of a Symfoware error.</summary>
        public static string GetSymfowareSQLState(DbException e)
        {
            return e.SqlState;
        }

        #endregion
    }
}
