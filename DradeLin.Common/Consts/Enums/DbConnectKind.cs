namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Which connection of a run a call acts on.
    /// Joined spellings: Repository (Resp, REPOSITORY, CtlgDb), Data (DATA, ApplDb, Report: the
    /// data side that the asynchronous run opens), All (ALL, Both, LIST: both sides, as
    /// QueryController ends a query run).
    /// </summary>
    public enum DbConnectKind
    {
        /// <summary>Not specified: Commit, Rollback and Dispose act on both sides.</summary>
        None,
        /// <summary>The report repository connection.</summary>
        Repository,
        /// <summary>The connection that reads and updates the data sources.</summary>
        Data,
        /// <summary>Both connections.</summary>
        All
    }
}
