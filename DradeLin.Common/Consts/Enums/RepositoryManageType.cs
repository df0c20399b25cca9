namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Where a project keeps its report repository.
    /// Joined spellings: Db (DB), File (FILE).
    /// </summary>
    public enum RepositoryManageType
    {
        /// <summary>In the database (LB_REPOSITORY_DATA).</summary>
        Db,
        /// <summary>In the project folder's files.</summary>
        File,
        /// <summary>In shared files; no repository connection is opened for a run.</summary>
        Shared
    }
}
