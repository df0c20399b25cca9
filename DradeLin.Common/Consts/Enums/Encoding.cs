namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Character encoding of a CSV file.
    /// </summary>
    public enum Encoding
    {
        /// <summary>UTF-8 without a byte order mark.</summary>
        UTF8 = 0,
        /// <summary>Shift_JIS.</summary>
        ShiftJIS = 1
    }
}
