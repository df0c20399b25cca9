namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Comparison of a query condition.
    /// </summary>
    public enum CompareOperator
    {
        /// <summary>=</summary>
        EQ = 0,
        /// <summary>&lt;&gt;</summary>
        NE = 1,
        /// <summary>&gt;</summary>
        GT = 2,
        /// <summary>&gt;=</summary>
        GE = 3,
        /// <summary>&lt;</summary>
        LT = 4,
        /// <summary>&lt;=</summary>
        LE = 5,
        /// <summary>IS NULL</summary>
        IS_NULL = 6,
        /// <summary>IS NOT NULL</summary>
        IS_NOT_NULL = 7,
        /// <summary>LIKE, matching the start.</summary>
        LIKE_FRONT = 8,
        /// <summary>LIKE, matching the end.</summary>
        LIKE_REAR = 9,
        /// <summary>LIKE, matching any part.</summary>
        LIKE_PART = 10,
        /// <summary>IN</summary>
        IN = 11,
        /// <summary>NOT IN</summary>
        NOT_IN = 12,
        /// <summary>BETWEEN</summary>
        BETWEEN = 13,
        /// <summary>NOT BETWEEN</summary>
        NOT_BETWEEN = 14
    }
}
