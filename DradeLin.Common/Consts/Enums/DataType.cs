namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Data type of a CSV or object item.
    /// Joined spellings: Number (NUMBER), Int (INT, Integer), Varchar (STR), Date (DATE),
    /// DateTime (DATETIME).
    /// </summary>
    public enum DataType
    {
        /// <summary>A string.</summary>
        Varchar = 0,
        /// <summary>A national-character string.</summary>
        NVarchar = 1,
        /// <summary>A decimal number.</summary>
        Number = 2,
        /// <summary>An integer.</summary>
        Int = 3,
        /// <summary>A date, kept as text.</summary>
        Date = 4,
        /// <summary>A date and time, kept as text.</summary>
        DateTime = 5
    }
}
