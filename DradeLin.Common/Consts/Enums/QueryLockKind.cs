namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Row lock taken by a query.
    /// Joined spellings: SelectiveTable (Enabled, Critical: only the tables flagged LockFlg).
    /// </summary>
    public enum QueryLockKind
    {
        /// <summary>No lock.</summary>
        NoLock = 0,
        /// <summary>Lock every table of the query.</summary>
        Descendant = 1,
        /// <summary>Lock only the tables flagged LockFlg.</summary>
        SelectiveTable = 2
    }
}
