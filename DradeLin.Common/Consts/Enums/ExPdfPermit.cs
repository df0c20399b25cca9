using System;

namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Permissions of a PDF made from a workbook; values combine.
    /// </summary>
    [Flags]
    public enum ExPdfPermit
    {
        /// <summary>Nothing is permitted.</summary>
        None = 0,
        /// <summary>Printing.</summary>
        Print = 1,
        /// <summary>Changing.</summary>
        Modify = 2,
        /// <summary>Copying.</summary>
        Copy = 4
    }
}
