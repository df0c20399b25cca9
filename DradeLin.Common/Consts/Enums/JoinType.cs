namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// How a query condition joins its tables.
    /// </summary>
    public enum JoinType
    {
        /// <summary>A WHERE condition.</summary>
        Where = 0,
        /// <summary>INNER JOIN.</summary>
        InnerJoin = 1,
        /// <summary>LEFT OUTER JOIN.</summary>
        LeftOuterJoin = 2,
        /// <summary>RIGHT OUTER JOIN.</summary>
        RightOuterJoin = 3
    }
}
