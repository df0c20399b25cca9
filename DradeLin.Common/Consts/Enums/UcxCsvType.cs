namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Form of the UCX CSV.
    /// </summary>
    public enum UcxCsvType
    {
        /// <summary>Data rows only.</summary>
        Csv = 0,
        /// <summary>Data rows with blocks of print commands.</summary>
        Json = 1
    }
}
