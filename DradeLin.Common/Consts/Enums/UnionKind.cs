namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// How a union query is joined.
    /// </summary>
    public enum UnionKind
    {
        /// <summary>UNION.</summary>
        Union = 0,
        /// <summary>UNION ALL.</summary>
        UnionAll = 1
    }
}
