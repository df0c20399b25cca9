namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// ADO.NET provider of a database connection (DbConnectInfo.DataProvider holds the member name).
    /// </summary>
    public enum DataProvider
    {
        /// <summary>Microsoft SQL Server (Microsoft.Data.SqlClient).</summary>
        SqlServer,
        /// <summary>Oracle (Oracle.ManagedDataAccess).</summary>
        Oracle,
        /// <summary>Symfoware (no provider is served; its factory must be registered by the host).</summary>
        Symfoware,
        /// <summary>PostgreSQL (Npgsql).</summary>
        Npgsql
    }
}
