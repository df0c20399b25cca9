namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Field separator of a CSV file.
    /// </summary>
    public enum Delimiter
    {
        /// <summary>Comma.</summary>
        Comma = 0,
        /// <summary>Tab.</summary>
        Tab = 1
    }
}
