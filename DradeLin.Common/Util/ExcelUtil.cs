using System;
using System.IO;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Excel file helpers.
    /// </summary>
    public static class ExcelUtil
    {
        /// <summary>
        /// Whether the file name ends in .xls or .xlsx (any case).
        /// </summary>
        public static bool IsExcelExtension(string path)
        {
            string extension = Path.GetExtension(path);
            return extension.Equals(".xls", StringComparison.OrdinalIgnoreCase)
                || extension.Equals(".xlsx", StringComparison.OrdinalIgnoreCase);
        }
    }
}
