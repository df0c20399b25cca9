using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Appends a named value as "[Name=value]" for ToString methods. With skipEmpty (the
    /// default) a null or empty value is left out; without it the pair is always written.
    /// </summary>
    public static class ToStrUtil
    {
        public static StringBuilder ForStr(this StringBuilder sb, string value, string name, bool skipEmpty = true)
        {
            return Append(sb, value, name, skipEmpty);
        }

        public static StringBuilder ForObject(this StringBuilder sb, object value, string name, bool skipEmpty = true)
        {
            return Append(sb, value == null ? null : value.ToString(), name, skipEmpty);
        }

        public static StringBuilder ForBool(this StringBuilder sb, bool? value, string name, bool skipEmpty = true)
        {
            return Append(sb, value == null ? null : value.ToString(), name, skipEmpty);
        }

        /// <summary>Appends "[Name=a,b]".</summary>
        public static StringBuilder ForList(this StringBuilder sb, List<string> value, string name, bool skipEmpty = true)
        {
            return Append(sb, value == null ? null : string.Join(",", value), name, skipEmpty);
        }

        /// <summary>Appends "[Name=a,b]" with each item's ToString.</summary>
        public static StringBuilder ForObList<T>(this StringBuilder sb, List<T> value, string name, bool skipEmpty = true)
        {
            return Append(sb, value == null ? null : string.Join(",", value), name, skipEmpty);
        }

        /// <summary>Appends "[Name=key1:value1,key2:value2]".</summary>
        public static StringBuilder ForDic<K, V>(this StringBuilder sb, Dictionary<K, V> value, string name, bool skipEmpty = true)
        {
            return Append(sb, value == null ? null : string.Join(",", value.Select(p => p.Key + ":" + p.Value)), name, skipEmpty);
        }

        private static StringBuilder Append(StringBuilder sb, string value, string name, bool skipEmpty)
        {
            if (skipEmpty && string.IsNullOrEmpty(value))
            {
                return sb;
            }
            return sb.Append('[').Append(name).Append('=').Append(value).Append(']');
        }
    }
}
