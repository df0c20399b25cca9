using System.Data;
using DradeLin.Common.Consts.Enums;
using Microsoft.Data.SqlClient;
using Npgsql;
using Oracle.ManagedDataAccess.Client;

namespace DradeLin.Common.Db
{
    /// <summary>
    /// A database connection: either connection information (provider and connection string, opened
    /// by a ConnectionManager) or a caller's live connection with its transaction.
    /// </summary>
    public class DbConnect
    {
        /// <summary>
        /// Connection information that a ConnectionManager opens.
        /// </summary>
        public DbConnect(DataProvider dataProvider, string connectionString)
        {
            DataProvider = dataProvider;
            ConnectionString = connectionString;
        }

        /// <summary>
        /// A caller's connection and its transaction (may be null). The provider follows the
        /// connection's type; a connection of none of the served providers is taken as Symfoware's.
        /// </summary>
        public DbConnect(IDbTransaction transaction, IDbConnection connection)
        {
            Transaction = transaction;
            Connection = connection;
            ConnectionString = connection.ConnectionString;
            DataProvider = connection is NpgsqlConnection ? DataProvider.Npgsql
                : connection is SqlConnection ? DataProvider.SqlServer
                : connection is OracleConnection ? DataProvider.Oracle : DataProvider.Symfoware;
        }

        /// <summary>ID of the project settings' DbConnectInfo row this connection comes from.</summary>
        public string DbConnectId { get; set; }

        /// <summary>Provider of the connection.</summary>
        public DataProvider DataProvider { get; private set; }

        /// <summary>Connection string.</summary>
        public string ConnectionString { get; private set; }

        /// <summary>The live connection; null until a ConnectionManager opens it.</summary>
        public IDbConnection Connection { get; internal set; }

        /// <summary>The running transaction, or null.</summary>
        public IDbTransaction Transaction { get; internal set; }

        /// <summary>
        /// A copy of the connection information without the live connection, for a new session.
        /// </summary>
        public DbConnect NoConnectDbConnect
        {
            get { return new DbConnect(DataProvider, ConnectionString) { DbConnectId = DbConnectId }; }
        }
    }
}
