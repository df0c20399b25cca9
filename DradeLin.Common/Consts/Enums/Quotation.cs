namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Quoting of CSV fields.
    /// </summary>
    public enum Quotation
    {
        /// <summary>Fields are written as they are.</summary>
        None = 0,
        /// <summary>Every field is written in double quotes, inner quotes doubled.</summary>
        Double = 1
    }
}
