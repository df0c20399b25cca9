using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Text of enum settings.
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// Returns the separator of a delimiter setting.
        /// </summary>
        public static string GetFileSeparater(Delimiter delimiter)
        {
            return delimiter == Delimiter.Tab ? "\t" : ",";
        }
    }
}
