namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Kind of a repository definition (REPO_KIND of LB_REPOSITORY_DATA).
    /// </summary>
    public enum RepoKind
    {
        /// <summary>A report definition.</summary>
        Excel = 0,
        /// <summary>A query definition.</summary>
        Query = 1,
        /// <summary>A CSV definition.</summary>
        Csv = 2,
        /// <summary>An object definition.</summary>
        Object = 3,
        /// <summary>The common parameter definition.</summary>
        Parameter = 4
    }
}
