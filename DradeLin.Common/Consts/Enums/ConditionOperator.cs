namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// How a query condition joins the one before it.
    /// </summary>
    public enum ConditionOperator
    {
        /// <summary>AND.</summary>
        And = 0,
        /// <summary>OR.</summary>
        Or = 1
    }
}
