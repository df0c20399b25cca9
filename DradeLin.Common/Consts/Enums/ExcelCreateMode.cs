namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// How an Excel workbook is built.
    /// </summary>
    public enum ExcelCreateMode
    {
        /// <summary>Standard.</summary>
        Standard = 0,
        /// <summary>In memory.</summary>
        Memory = 1
    }
}
