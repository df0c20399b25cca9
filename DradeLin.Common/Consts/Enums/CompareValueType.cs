namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// What the right side of a query condition compares with.
    /// </summary>
    public enum CompareValueType
    {
        /// <summary>A parameter value of the input.</summary>
        ParameterValue = 0,
        /// <summary>A fixed value of the definition.</summary>
        FixedValue = 1,
        /// <summary>A column of another table (a join).</summary>
        JoinValue = 2,
        /// <summary>A sub-query.</summary>
        SubQuery = 3
    }
}
