namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Kind of a query definition, and the form in which a generator writes it.
    /// Joined spellings: Select (Query, SQL: a plain SELECT), UpdateData (NormalQuery: the key
    /// columns that an UPDATE's condition selects).
    /// </summary>
    public enum QueryType
    {
        /// <summary>A SELECT generated from the definition.</summary>
        Select = 0,
        /// <summary>A stored procedure.</summary>
        Stored = 1,
        /// <summary>A query that a plug-in carries out.</summary>
        Custom = 2,
        /// <summary>The key columns for an UPDATE's condition.</summary>
        UpdateData = 3
    }
}
