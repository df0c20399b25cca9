namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Database product of a project (ProjectInfo.Database).
    /// Joined spellings: Oracle (ORACLE), Symfoware (SYMFOWARE), PostgreSQL (PostgreSql).
    /// </summary>
    public enum Database
    {
        /// <summary>Microsoft SQL Server.</summary>
        SqlServer = 0,
        /// <summary>Oracle.</summary>
        Oracle = 1,
        /// <summary>Symfoware.</summary>
        Symfoware = 2,
        /// <summary>PostgreSQL.</summary>
        PostgreSQL = 3
    }
}
