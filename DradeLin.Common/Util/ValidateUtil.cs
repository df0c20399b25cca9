using System.IO;
using System.Linq;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Input checks; each returns true when the value passes.
    /// </summary>
    public static class ValidateUtil
    {
        /// <summary>The value is neither null nor empty.</summary>
        public static bool ValidateRequired(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>Every character is half-width: printable ASCII or half-width katakana.</summary>
        public static bool ValidateAllHankaku(string value)
        {
            return value == null || value.All(c => (c >= ' ' && c <= '~') || (c >= '\uFF61' && c <= '\uFF9F'));
        }

        /// <summary>The value has at most maxLength characters, or with countBytes Shift_JIS bytes.</summary>
        public static bool ValidateMaxLength(string value, int maxLength, bool countBytes)
        {
            if (value == null)
            {
                return true;
            }
            int length = countBytes ? StrUtil.GetEncoding(Consts.Enums.Encoding.ShiftJIS).GetByteCount(value) : value.Length;
            return length <= maxLength;
        }

        /// <summary>The value has no character that a file name cannot have.</summary>
        public static bool ValidateInvalidFilenameChars(string value)
        {
            return value == null || value.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>The value has no character that a path cannot have.</summary>
        public static bool ValidateInvalidFilePathChars(string value)
        {
            return value == null || value.IndexOfAny(Path.GetInvalidPathChars()) < 0;
        }
    }
}
